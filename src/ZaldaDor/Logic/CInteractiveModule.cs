using ZaldaDor.Net;

namespace ZaldaDor.Logic
{
    public enum PetActionType
    {
        /// <summary>
        /// STAND and IDLE are pinned to 1 and 2, so the later members run 3 through 6 and MAX is 6.
        /// </summary>
        STAND = 1,  // 休闲
        IDLE = 2,   // 待机
        PET2PLAYER,     // 宠物对玩家
        PET2PET,    // 宠物对宠物
        WALK,       // 行走
        MAX,        // 最大值
    }

    public enum PetPhysicsState
    {
        Idle = 0,   // 站立
        Follow,     // 跟随
    }

    public enum PetPhysiologyState
    {
        /// <summary>
        /// EggComplete is 0, so a default-initialised state reads as hatched rather than as Egg.
        /// </summary>
        EggComplete = 0,    // 孵化完成
        Egg,    // 蛋
        Pet,    // 宠物
    }

}
