using System;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Shop replies, handed to the shop manager and the goods cache.
    /// </summary>
    public static class cbShop
    {
        // One goods entry: server id, config id, gold, diamonds, days valid, tag, quality, owned,
        // a prop's lasting gold and diamond prices, count left, seconds left, discount in percent.
        static CShopItemData ReadItem(CDataArray msg, ref int pos)
        {
            CShopItemData item = new CShopItemData();
            item.itemServerID = msg.GetInt(++pos, 0);
            item.modelID = msg.GetInt(++pos, 0);
            item.itemPrice = msg.GetInt(++pos, 0);
            item.itemDiamond = msg.GetInt(++pos, 0);
            item.itemLife = msg.GetInt(++pos, 0);
            item.itemTag = (ItemTag)msg.GetInt(++pos, 0);
            item.qualityLevel = (ItemQuality)msg.GetInt(++pos, 0);
            item.itemOwnd = 0 != msg.GetInt(++pos, 0);
            item.permanentCoinPrise = msg.GetInt(++pos, 0);
            item.permanentDiamondPrise = msg.GetInt(++pos, 0);
            item.nleftNum = msg.GetInt(++pos, 0);
            item.nLeftTime = msg.GetInt(++pos, 0);
            item.DisCount = msg.GetInt(++pos, 100) / 100f;
            return item;
        }

        /// <summary>
        /// Sex (0 male), equip type, goods in the group in all, count, then each entry; they go to
        /// the group of the equip type, or to the given one, and to the list given (if any).
        /// </summary>
        static void ReadPage(CDataArray msg, int group, Func<CShopItemData, System.Collections.Generic.List<CShopItemData>> list = null)
        {
            int pos = 0;
            bool male = 0 == msg.GetInt(++pos, 0);
            int equipType = msg.GetInt(++pos, 0);
            group = group < 0 ? equipType : group;
            CShopManager.GetInstance().SetGroupTotalCount(group, msg.GetInt(++pos, 0), male);
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                CShopItemData item = ReadItem(msg, ref pos);
                CShopConfig.GetInstance().AddGoodsConfig(item);
                CShopManager.GetInstance().PushGroupItem(group, item, male);
                if (null != list)
                {
                    list(item).Add(item);
                }
            }
            CShopManager.GetInstance().m_isNeedRefreshUI.Data = true;
        }

        public static void OnShopPageData(CDataArray msg)
        {
            ReadPage(msg, -1);
        }

        public static void OnBrandShopPageData(CDataArray msg)
        {
            ReadPage(msg, -1);
        }

        /// <summary>
        /// The special offers: page 71's group, and the small shop's lists: a limited good (a count
        /// left) is limited, the others on sale.
        /// </summary>
        public static void OnShopAcitvityData(CDataArray msg)
        {
            CShopManager shop = CShopManager.GetInstance();
            shop.limitList.Clear();
            shop.forSaleList.Clear();
            ReadPage(msg, (int)enumShopClothingType.enumShopClothingType_activity,
                item => ItemTag.LIMTN == item.itemTag || ItemTag.DAYLIMTN == item.itemTag ? shop.limitList : shop.forSaleList);
        }

        /// <summary>
        /// Result (enumBuyResult), config id, amount, then the money left; goods bought show as
        /// owned.
        /// </summary>
        public static void OnShopBuyItemResult(CDataArray msg)
        {
            int result = msg.GetInt(1, 0);
            if ((int)enumBuyResult.enumBuyResult_Success == result)
            {
                CShopManager.GetInstance().UpdataShopItemState(msg.GetInt(2, 0), true);
            }
            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("shop_buy_result_", result), true);
        }

        public static void OnQuickBuyResult(CDataArray msg)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("shop_buy_result_", msg.GetInt(1, 0)), true);
        }

        public static void OnGroupBuyingData(CDataArray msg)
        {
            CShopManager.GetInstance().UpdataGroupBuyingData(msg);
        }

        public static void OnRenewItemResult(CDataArray msg)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("renew_item_result_", msg.GetInt(1, 0)), true);
        }

        /// <summary>
        /// Renewal price: config id, server id, gold, diamonds, discount in tenths; the package
        /// page then opens the renew box.
        /// </summary>
        public static void OnFreshRnewItemInfo(CDataArray msg)
        {
            shopRenewItem.SetRenewItemInfo(new CRenewItemInfo
            {
                m_configId = msg.GetInt(1, 0),
                m_serverId = msg.GetInt(2, 0),
                m_gCash = msg.GetInt(3, 0),
                m_dCash = msg.GetInt(4, 0),
                m_discount = msg.GetInt(5, 10),
            });
            CMyPackageManager.GetInstance().IsRenewDataChanged = true;
        }

        /// <summary>
        /// Goods entries, each as on a page, kept in the goods cache.
        /// </summary>
        public static void OnSigleItemInfo(CDataArray msg)
        {
            int pos = 0;
            CShopConfig.GetInstance().AddGoodsConfig(ReadItem(msg, ref pos));
        }

        public static void OnMultiItemInfo(CDataArray msg)
        {
            int pos = 0;
            int count = msg.GetInt(++pos, 0);
            for (int i = 0; i < count; ++i)
            {
                CShopConfig.GetInstance().AddGoodsConfig(ReadItem(msg, ref pos));
            }
        }
    }
}
