/*
 * Holds one purchasable recharge tier: its id, icon, diamond counts, price, sign and flags. The
 * constructor fills sentinel defaults: -1 for ids and counts, empty strings, and enabled.
 */
using ZaldaDor.Framework.Task;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
    public class CRechargeUnit
    {
        public int ID;
        public string IconPath;
        public string Description;
        /// <summary>
        /// A null or empty stored title makes the getter build one from the localized GoldenDesc
        /// format with DiamondCount. With DiamondCount 60, the format's {0} becomes 60; while
        /// DiamondCount is still -1, it shows -1.
        /// </summary>
        public string Title
        {
            set { m_titleOrg = value; }
            get
            {
                if (!string.IsNullOrEmpty(m_titleOrg)) { return m_titleOrg; }

                string desc = CTextHelp.GetInstance().GetText("GoldenDesc");
                return string.Format(desc, DiamondCount);
            }
        }
        public int TotalDiamondCount;
        public int DiamondCount;
        public float RmbCount;

        public string ConfirmTip;     // 购买前提示的字
        public bool IsRecommend;      // 推荐的，需要单独显示
        public bool IsEnable;         // 可购买的
        public bool IsRechargeItem;   // 如果是充值档，不允许购买
        public string RmbSign;        // 充值标识，充值标识必须一致
        public enumMemberLevel MemberLevel = enumMemberLevel.None;
        public bool experienceState = false;//true:体验区 false：非体验区
        public bool highLevel = false; //true:再次招募的充值档 false：普通充值档

        private string m_titleOrg;

        public CRechargeUnit()
        {
            ID = -1;
            IconPath = "";
            Description = "";
            TotalDiamondCount = -1;
            DiamondCount = -1;
            RmbCount = 0.0f;
            m_titleOrg = "";
            ConfirmTip = "";
            IsRecommend = false;
            IsEnable = true;
            IsRechargeItem = true;
            RmbSign = "";
            MemberLevel = enumMemberLevel.None;
            experienceState = false;

        }
    }
}
