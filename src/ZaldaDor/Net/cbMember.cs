namespace ZaldaDor.Net
{
    public static class cbMember
    {
        /// <summary>
        /// Membership state: seconds left, the three prices as text, the two update times and
        /// the daily award state.
        /// </summary>
        public static void OnResponseMember(CDataArray msg)
        {
            int pos = 0;
            MemberManager member = MemberManager.GetInstance();
            member.LeftTime = msg.GetInt(++pos, 0);
            member.Price = msg.GetWideStr(++pos, member.Price);
            member.UpdateTime_OneStep = msg.GetInt(++pos, 0);
            member.UpdateTime_TwoStep = msg.GetInt(++pos, 0);
            member.GetState = msg.GetInt(++pos, 0);
            member.Changed = true;
            member.ActivityMemberChanged = true;
        }
    }
}
