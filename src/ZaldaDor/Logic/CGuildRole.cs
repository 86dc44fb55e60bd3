//////////////////////////////////////////////////////////////////////////
// 类名：CGuildRole
// 功能：公会成员类（玩家自身加入公会的数据）
// 创建日期：9/1/2012
// 备注：无
//////////////////////////////////////////////////////////////////////////
namespace ZaldaDor.Logic
{
    public class CGuildRole
    {
        public long UserID
        {
            get
            {
                // Throws if the member data is null.
                return m_Data.UserID;
            }
        }

        // 玩家自身的公会成员数据
        public CMemberData Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        private CMemberData m_Data = null;


        public CGuildRole(CMemberData dataVal) 
        {
            m_Data = dataVal;
        }

        /// <summary>
        /// 检测当前公会成员是否拥有指定权限
        /// </summary>
        /// <param name="right"></param>
        /// <returns></returns>
        public bool CheckRight(enumGuildRight right)
        {
            // A member with no data, or a right outside the range between Invalid and Count, never
            // has a right.
            if (m_Data == null)
            {
                return false;
            }
            if (right <= enumGuildRight.enumGuildRight_Invalid || right >= enumGuildRight.enumGuildRight_Count)
            {
                return false;
            }

            // The rights enum is ordered by rank. A member has the rights up to Quit, a vice
            // president up to Dissolve, and the president has every right except Quit.
            switch ((enumGuildIndentity)m_Data.Duty)
            {
                case enumGuildIndentity.enumGuildIndentity_Member:
                    return right <= enumGuildRight.enumGuildRight_Quit;
                case enumGuildIndentity.enumGuildIndentity_VicePresident:
                    return right <= enumGuildRight.enumGuildRight_Dissolve;
                case enumGuildIndentity.enumGuildIndentity_President:
                    return right != enumGuildRight.enumGuildRight_Quit && right < enumGuildRight.enumGuildRight_Count;
                default:
                    return false;
            }
        }
    }
}
