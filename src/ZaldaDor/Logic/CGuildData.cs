/*
 * Declares plain data holders for guild information, guild members, log entries, join requests and
 * guild creation conditions. Every field is public and can be written freely. Each constructor
 * sets numbers to zero, flags to false and strings to empty instead of null. CCreateCondition is
 * the exception and starts with fixed non-zero values. CGuild and its wrapper classes hold these
 * objects and read fields from them for lookups, sorting and rank checks.
 */
using System;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// 公会信息；
    /// </summary>
    #region
    public class CGuildData
    {
        public int GuildID;
        public long PhotoID;
        public string GuildName;
        public int GuildLevel;
        public int CurLevelExperience;
        public string OwnerName;
        public int DistrictID;
        public int CurMemberCount;
        public int MaxMemberCount;
        public bool IsBeApplying;
        public string CreateDate;
        public string Signature;
        public string Notice;
        public string DissolveTime;
        /// <summary>
        /// The server time is kept as a string, while the client time next to it is a DateTime.
        /// </summary>
        public string CurServerTime;
        /// <summary>
        /// Left out of the constructor, so it starts as default(DateTime) until set.
        /// </summary>
        public DateTime CurClientTime;
        public int UpLevelExperience;

        public CGuildData()
        {
            GuildID = 0;
            PhotoID = 0;
            GuildName = String.Empty;
            GuildLevel = 0;
            CurLevelExperience = 0;
            OwnerName = String.Empty;
            DistrictID = 0;
            CurMemberCount = 0;
            MaxMemberCount = 0;
            IsBeApplying = false;
            CreateDate = String.Empty;
            Signature = String.Empty;
            Notice = String.Empty;
            DissolveTime = String.Empty;
            CurServerTime = String.Empty;
            UpLevelExperience = 0;
        }

    }
    #endregion

    /// <summary>
    /// 会员信息；
    /// </summary>
    #region

    public class CMemberData
    {
        public long PhotoID;          // 玩家头像ID
        /// <summary>
        /// CGuild uses this as the unique key for adding, finding and deleting members.
        /// </summary>
        public long UserID;           // 玩家ID
        public String Name;           // 玩家昵称
        public int Sex;               // 玩家性别
        public int Level;             // 玩家等级
        /// <summary>
        /// CGuild treats Duty 1 as the master and counts larger values as lower ranks.
        /// </summary>
        public int Duty;              // 职位
        public int TitleID;           // 称号
        public int ConValue;          // 贡献度
        public bool IsOnline;         // 是否在线
        public bool IsConcern;        // 是否关注
        public int VipLevel;          // VIP等级
        public bool IsSignIn;         // 是否已经签到
        public int MemberLevel;       // 公会成员等级
        /// <summary>
        /// CGuild uses this as the first sort key of its member list, ahead of Duty.
        /// </summary>
        public int OfflineTime;       // 离线时间

        public CMemberData()
        {
            PhotoID = 0;
            UserID = 0;
            Name = String.Empty;
            Sex = 0;
            Level = 0;
            Duty = 0;
            TitleID = 0;
            ConValue = 0;
            IsOnline = false;
            IsConcern = false;
            VipLevel = 0;
            IsSignIn = false;
            MemberLevel = 0;
            OfflineTime = 0;
        }
    }

    #endregion

    /// <summary>
    /// 公会日志数据 ；
    /// </summary>
    #region

    public class CLogData
    {
        /// <summary>
        /// CGuildLog exposes this value through its own OpType property.
        /// </summary>
        public int OpType;           // 操作类型
        public String OpTime;        // 操作时间
        public String Operator;      // 操作者
        public String Operatee;      // 被操作者
        public String Params;        // 操作参数

        public CLogData()
        {
            OpType = 0;
            OpTime = String.Empty;
            Operator = String.Empty;
            Operatee = String.Empty;
            Params = String.Empty;
        }
    }

    #endregion

    /// <summary>
    /// 入会申请信息；
    /// </summary>
    #region 

    public class CJoinRequstData
    {
        /// <summary>
        /// CGuild finds and deletes join requests by this ID, and duplicates are not rejected.
        /// </summary>
        public long UserID;       // 用户ID
        public String UserName;   // 用户名
        public int UserLevel;     // 用户等级
        public int FashionVal;    // 时尚度
        public int PopularityVal; // 人气值
        public int VipLevel;      // VIP等级
        public int MemberLevel;   // 公会成员等级

        public CJoinRequstData()
        {
            UserID = 0;
            UserName = String.Empty;
            UserLevel = 0;
            FashionVal = 0;
            PopularityVal = 0;
            VipLevel = 0;
            MemberLevel = 0;
        }
    }

    #endregion

    /// <summary>
    /// 公会创建条件；
    /// </summary>
    #region

    public class CCreateCondition
    {
        public int NeedGold;                             // 需要游戏币
        public int NeedLevel;                            // 最小等级
        public int NameLength;                           // 名字长度

        public CCreateCondition()
        {
            // These starting values are fixed in code. Nothing here loads or changes them.
            this.NeedGold = 500;
            this.NeedLevel = 10;
            this.NameLength = 6;
        }
    }

    #endregion
}
