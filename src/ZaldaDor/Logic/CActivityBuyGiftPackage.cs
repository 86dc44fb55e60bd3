/*
 * Reads a purchasable gift package from a server data array: recharge amount, price, award state
 * and a list of items. When the price is zero or negative it hides the purchase page and the
 * button registered through SetCurActivityBtn.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

namespace ZaldaDor.Logic
{
    public class CActivityBuyGiftPackage : IActivityDetail
    {
        private int m_rechargeAmount;
        private int m_price;
        private int m_count;
        private CAwardInfo<int> m_award_array;
        private Transform m_ActivityBuyPackageBtn;


        /// <summary>
        /// The button must be set before Deserial runs for the price check to be able to hide it.
        /// </summary>
        public void SetCurActivityBtn(Transform trans)
        {
            m_ActivityBuyPackageBtn = trans;
        }

        public CActivityBuyGiftPackage()
        {
            m_rechargeAmount = -1;
            m_price = -1;
            m_count = -1;
            m_award_array = new CAwardInfo<int>();

        }

        protected override bool Deserial(CDataArray msg)
        {
            m_award_array.Clear();
            // Starts at 0, so the first read is slot 1, the activity id, which is read only to
            // advance the index.
            int index = 0;
            int activityID = msg.GetInt(++index, -1);
            m_rechargeAmount = msg.GetInt(++index, -1);
            m_price = msg.GetInt(++index, -1);
            // The raw integer is cast straight to enumAwardState, with no code mapping like the
            // other activities use.
            m_award_array.AwardState = (enumAwardState)msg.GetInt(++index, 0);
            var state = m_award_array.AwardState;
            m_count = msg.GetInt(++index, -1);
            if (m_count > 0)
            {
                for(int i = 0; i < m_count; i++)
                {
                    int awardItemID = msg.GetInt(++index, -1);
                    int num = msg.GetInt(++index, -1);
                    int valid = msg.GetInt(++index, -1);
                    m_award_array.SetAwardItem(awardItemID, num, valid);
                }
            }
            // A missing price slot reads as -1, so a package with no price is hidden as well.
            if (m_price <= 0)
            {
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_BuyGiftPakage);
                CMiscHelp.SetActive(m_ActivityBuyPackageBtn, false);
            }
            return true;
        }

        public int GetCurPrice()
        {
            return m_price;
        }

        public CAwardInfo<int> AwardArray
        {
            get { return m_award_array; }
        }
    }
}
