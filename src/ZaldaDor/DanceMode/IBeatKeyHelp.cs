/*
 * Lets an equipped prop improve a judge result. A MISS becomes HIT when prop 0x2711 is used
 * successfully, and a COOL becomes PERFECT when prop 0x2712 is. Every other result, and every
 * result in introduce mode, is returned unchanged.
 */
namespace ZaldaDor.DanceMode
{
    using ZaldaDor.Framework.Movie;
    using ZaldaDor.Logic;

    public static class IBeatKeyHelp
    {
        public static enumJudgeResult TryUsePropItem(enumJudgeResult result)
        {
            if (IHelp.GetMovieSystem().IsIntroduceMode())
            {
                return result;
            }
            if (enumJudgeResult.KEY_MISS == result)
            {
                // A prop is used only for a MISS, and the MISS stays when the prop cannot be used.
                bool success = CPropEquipManager.GetInstance().UseEquipedProp(0x2711);
                enumJudgeResult result2 = result;
                if (success)
                {
                    result2 = enumJudgeResult.KEY_HIT;
                }
                return result2;
            }
            if (enumJudgeResult.KEY_COOL != result)
            {
                return result;
            }
            bool propUsed = CPropEquipManager.GetInstance().UseEquipedProp(0x2712);
            enumJudgeResult result4 = result;
            if (propUsed)
            {
                result4 = enumJudgeResult.KEY_PERFECT;
            }
            return result4;
        }
    }
}
