namespace ZaldaDor.Logic
{
    /// <summary>
    /// One jewel of the magic workshop: its config id, its type, its level within the type and the
    /// name of the effect it gives.
    /// </summary>
    public class JewelData
    {
        public int JewelId;
        public int Type;
        public int Level;
        public string EffectNme;
    }
}
