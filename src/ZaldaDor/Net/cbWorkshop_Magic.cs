using System.Collections.Generic;
using ZaldaDor.Logic;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Magic workshop replies (upgrade materials, jewel flood, upgrade), handed to
    /// MagicWorkShopConfig and MagicWorkShopMainManager.
    /// </summary>
    public static class cbWorkshop_Magic
    {
        /// <summary>
        /// Cloth server id, a count, then config id and number of each material; no material means
        /// the cloth's jewel is at its top level.
        /// </summary>
        public static void OnReceiveClothUpstepMaterial(CDataArray msg)
        {
            int pos = 0;
            int clothServerID = msg.GetInt(++pos, 0);
            int count = msg.GetInt(++pos, 0);
            List<MagicWSMaterialItem> list = null;
            if (0 < count)
            {
                list = new List<MagicWSMaterialItem>();
                for (int i = 0; i < count; ++i)
                {
                    MagicWSMaterialItem item = new MagicWSMaterialItem();
                    item.ConfigId = msg.GetInt(++pos, 0);
                    item.Num = msg.GetInt(++pos, 0);
                    list.Add(item);
                }
            }
            MagicWorkShopConfig.GetInstance().SetMaterialList(clothServerID, list);
            MagicWorkShopMainManager.GetInstance().IsAlreadyMaxLevel.Data = null == list;
            MagicWorkShopMainManager.GetInstance().OnMaterialCfgChanged();
        }

        /// <summary>
        /// Result (0 done) and the cloth server id; the cloth's new jewel comes with its item data.
        /// </summary>
        public static void OnReceiveFloodResult(CDataArray msg)
        {
            int pos = 0;
            if (0 == msg.GetInt(++pos, 0))
            {
                MagicWorkShopMainManager.GetInstance().ShowEffectPreview(msg.GetInt(++pos, 0), -1);
            }
        }

        /// <summary>
        /// Result (0 done) and the cloth server id; after an upgrade the next materials are needed.
        /// </summary>
        public static void OnReceiveUpgradeResult(CDataArray msg)
        {
            int pos = 0;
            if (0 == msg.GetInt(++pos, 0))
            {
                MagicWorkShopMainManager.GetInstance().ShowEffectPreview(msg.GetInt(++pos, 0), -1);
                MagicWorkShopMainManager.GetInstance().bNeedGetMaterialCfg.Data = true;
            }
        }
    }
}
