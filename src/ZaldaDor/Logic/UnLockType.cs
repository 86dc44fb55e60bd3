namespace ZaldaDor.Logic
{
    /// <summary>
    /// What a menu item needs to be unlocked, as its item_sign_level holds it.
    /// </summary>
    public static class UnLockType
    {
        public const int Menu_noUnLock = 0;
        public const int Menu_MemberUnLock = 1;
        public const int Menu_CoupleUnLock = 2;
    }
}
