/*
 * BeginQuery builds a list of the worn goods on the shop model that the player does not own, each
 * priced in exactly one currency. It also keeps a changed flag for the window. BeginQuery and
 * RemoveItem set the flag, which stays set until SetChanged(false), and the getters read the list
 * and sum each currency over it.
 */
using System.Collections.Generic;
using ZaldaDor.Framework.Scene;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Quick buy: the goods the shop's model wears that the role does not own, with their totals;
    /// the window redraws when the list changes.
    /// </summary>
    public class shopQuickBuyManager
    {
        static shopQuickBuyManager s_Instance;
        List<stBuyItemData> m_Items = new List<stBuyItemData>();
        bool m_bChanged;

        public static shopQuickBuyManager GetInstance()
        {
            return s_Instance ?? (s_Instance = new shopQuickBuyManager());
        }

        public void BeginQuery()
        {
            m_Items.Clear();
            ISceneRole model = shopModel.GetInstance().GetCurShopModel();
            // Walks the categories from headwear to legs inclusive by their int values, so it
            // relies on those categories being one run in enumModelCategory. A null model gives an
            // empty list that is still marked changed.
            for (int cat = (int)enumModelCategory.CategoryHeadwear; null != model && cat <= (int)enumModelCategory.CategoryLegs; ++cat)
            {
                CRoleModelItem item = model.GetModelItem(cat);
                CShopConfig.GoodsConfig goods = null == item ? null : CShopConfig.GetInstance().GetGoodsConfig(item.GetFullItemID());
                // Skips empty slots, worn items the shop does not sell, and items the player
                // already holds.
                if (null == goods || null != CItemManager.GetInstance().GetItemByID(item.GetFullItemID()))
                {
                    continue;
                }
                stBuyItemData data = new stBuyItemData();
                data.m_modelID = item.GetFullItemID();
                // One currency per item: a coin price above 0 wins. Otherwise the diamond price
                // goes to bind diamond when the goods allow it with flag 1, or else to plain
                // diamond. Coin 0, flag 1 and diamond 30 give bind diamond 30.
                if (goods._permanentCoinPrise > 0)
                {
                    data.m_nGcash = goods._permanentCoinPrise;
                }
                else if (1 == goods._canBeUseBindDiamond)
                {
                    data.m_nBindDiamond = goods._permanentDiamondPrise;
                }
                else
                {
                    data.m_nDiamond = goods._permanentDiamondPrise;
                }
                m_Items.Add(data);
            }
            m_bChanged = true;
        }

        public bool IfChanged()
        {
            return m_bChanged;
        }

        public void SetChanged(bool bChanged)
        {
            m_bChanged = bChanged;
        }

        public int GetBuyItemCount()
        {
            return m_Items.Count;
        }

        public stBuyItemData GetBuyItemPtr(int index)
        {
            // An index out of range gives null rather than throwing.
            return index >= 0 && index < m_Items.Count ? m_Items[index] : null;
        }

        public void RemoveItem(int modelID)
        {
            // Removes every entry with that id, and marks the list changed even when none matched.
            m_Items.RemoveAll(i => i.m_modelID == modelID);
            m_bChanged = true;
        }

        public long GetTotalPrice()
        {
            long total = 0;
            foreach (stBuyItemData i in m_Items)
            {
                total += i.m_nGcash;
            }
            return total;
        }

        public int GetTotalDiamond()
        {
            int total = 0;
            foreach (stBuyItemData i in m_Items)
            {
                total += i.m_nDiamond;
            }
            return total;
        }

        public int GetTotalBindDiamond()
        {
            int total = 0;
            foreach (stBuyItemData i in m_Items)
            {
                total += i.m_nBindDiamond;
            }
            return total;
        }
    }
}
