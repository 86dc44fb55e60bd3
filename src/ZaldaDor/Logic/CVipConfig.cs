/*
 * Serves VIP settings from an XML config that is parsed lazily into static lookups. These hold
 * per-level recharge thresholds and privilege keys, privilege descriptions by key, and gift
 * contents by index. Each getter loads the config when its table is missing or empty. Loading also
 * registers LoadCfg with the localization manager, so the tables are rebuilt whenever it notifies.
 * Gift claim state lives on the cached GiftInfoNode objects, which server results update through
 * SetGiftState, while a separate per-model icon-state table is kept in memory only.
 */
using System;
using ZaldaDor.Framework.Resource;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework.Localization;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// Holds one gift's contents as item ID and count pairs, plus its claim state. The state starts
    /// as CantGet until a server result changes it.
    /// </summary>
    public class GiftInfoNode
    {
        public int Index;
        public List<KeyValuePair<int, int>> GiftSet;
        public enumVipGiftState State;

        public GiftInfoNode()
        {
            Index = 0;
            GiftSet = new List<KeyValuePair<int, int>>();
            State = enumVipGiftState.CantGet;
        }
    }

    public static class CVipConfig
    {
        #region Properties
 
        private static Dictionary<int, BaseInfoNode> s_BaseInfo;                      //等级对应信息        
        private static Dictionary<string, string> s_PrivilegeInfo;                    //VIP特权映射描述
        private static Dictionary<int, GiftInfoNode> s_GiftInfo;                      //VIP礼包信息
        private static Dictionary<int, bool> s_GiftIconState;                         //buff对应小图标的状态，为了buff对应的“获得”礼包按钮的状态
        #endregion


        #region Interface From Lower
        //服务器通知领取礼包的结果
        public static void OnGetVipGiftResult(CDataArray dataBuffer)
        {
            if (dataBuffer == null)
            {
                return;
            }
            // Because of the pre-increment, the reads below take positions 1 and 2, so position 0
            // of the buffer is skipped.
            int pos = 0;
            int DestLevel = dataBuffer.GetInt(++pos, 0);                   //0x刷新所有礼包的信息，其他：目标等级
            int Result = dataBuffer.GetInt(++pos, 0);                      //领取结果,0：成功,其他：失败原因

            // Only a success result changes local state; any failure code leaves the gift's state
            // as it was.
            if (Result == 0)
            {
                SetGiftState(DestLevel, enumVipGiftState.AlreadyGetted);
            }
        }
        #endregion

        #region Interface to Upper
        /// <summary>
        /// Returns false when no gift is configured for the level. Otherwise it changes the cached
        /// node itself, so later GetGift and GetGiftState calls see the new state.
        /// </summary>
        public static bool SetGiftState(int destLevel, enumVipGiftState state)
        {
            GiftInfoNode node = GetGift(destLevel);
            if (node == null)
            {
                return false;
            }
            node.State = state;
            return true;
        }

        public static enumVipGiftState GetGiftState(int destLevel)
        {
            GiftInfoNode node = GetGift(destLevel);
            if (node == null)
            {
                // Count is returned for a level without a gift, which lets callers tell it apart
                // from a real state.
                return enumVipGiftState.Count;
            }
            return node.State;
        }

        /// <summary>
        /// Checks bands in order, using levels 0 to 8 of the base info as thresholds: a value in
        /// [threshold n, threshold n+1) returns n+1. Example: with thresholds 0, 10 and 50 for
        /// levels 0 to 2, a value of 30 returns 2. A value at or above level 8's threshold returns
        /// 9, and one below level 0's returns 0. Levels missing from the config read as 0 through
        /// GetLevelRMB.
        /// </summary>
        public static int GetVipLevel(int rmbRecharged)
        {
            if (rmbRecharged >= GetLevelRMB(0) && rmbRecharged < GetLevelRMB(1))
            {
                return 1;
            }
            else
                if (rmbRecharged >= GetLevelRMB(1) && rmbRecharged < GetLevelRMB(2))
                {
                    return 2;
                }
                else
                    if (rmbRecharged >= GetLevelRMB(2) && rmbRecharged < GetLevelRMB(3))
                    {
                        return 3;
                    }
                    else
                        if (rmbRecharged >= GetLevelRMB(3) && rmbRecharged < GetLevelRMB(4))
                        {
                            return 4;
                        }
                        else
                            if (rmbRecharged >= GetLevelRMB(4) && rmbRecharged < GetLevelRMB(5))
                            {
                                return 5;
                            }
                            else
                                if (rmbRecharged >= GetLevelRMB(5) && rmbRecharged < GetLevelRMB(6))
                                {
                                    return 6;
                                }
                                else
                                    if (rmbRecharged >= GetLevelRMB(6) && rmbRecharged < GetLevelRMB(7))
                                    {
                                        return 7;
                                    }
                                    else
                                        if (rmbRecharged >= GetLevelRMB(7) && rmbRecharged < GetLevelRMB(8))
                                        {
                                            return 8;
                                        }
                                        else
                                            if (rmbRecharged >= GetLevelRMB(8))
                                            {
                                                return 9;
                                            }
            return 0;
        }

        public static float GetLevelRMB(int destLevel)
        {
            // Loads the config on first use, or again whenever the table is empty.
            if (s_BaseInfo == null || s_BaseInfo.Count == 0)
            {
                _LoadConfig();
            }

            BaseInfoNode node = null;
            if (!s_BaseInfo.TryGetValue(destLevel, out node))
            {
                // An unknown level yields 0.
                return 0.0f;
            }
            return node.NeedRechargeAt;
        }

        /// <summary>
        /// Returns one localized description per comma-separated key in the level's privilege list,
        /// or null for an unknown level.
        /// </summary>
        public static string[] GetPrivilege(int destLevel)
        {
            if (s_PrivilegeInfo == null || s_PrivilegeInfo.Count == 0)
            {
                _LoadConfig();
            }

            BaseInfoNode node = null;
            if (!s_BaseInfo.TryGetValue(destLevel, out node))
            {
                return null;
            }

            // Split always yields at least one token, so an empty privilege list still produces a
            // one-element result.
            string[] specialNoList = node.PrivilegeList.Split(',');
            int count = specialNoList.Length;
            string[] specialList = new string[count];

            string specialDesc = string.Empty;
            for (int i = 0; i < count; ++i)
            {
                specialDesc = string.Empty;
                if (s_PrivilegeInfo.TryGetValue(specialNoList[i], out specialDesc))
                {
                    specialList[i] = CTextHelp.GetInstance().GetText(specialDesc);
                }
                else
                {
                    // A key without a description leaves an empty string in its slot, keeping the
                    // result aligned with the key list.
                    specialList[i] = string.Empty;
                }
            }
            return specialList;
        }

        /// <summary>
        /// Returns the cached node itself, not a copy, so changes made to it last until the config
        /// is reloaded.
        /// </summary>
        public static GiftInfoNode GetGift(int destLevel)
        {
            if (s_GiftInfo == null || s_GiftInfo.Count == 0)
            {
                _LoadConfig();
            }

            GiftInfoNode node = null;
            if (!s_GiftInfo.TryGetValue(destLevel, out node))
            {
                return null;
            }
            return node;
        }

        /// <summary>
        /// Copies the stored state into destState and returns true only when the model ID has an
        /// entry. Otherwise destState is left untouched and false is returned.
        /// </summary>
        public static bool GetGiftIconState(int modelID, ref bool destState)
        {
            if (s_GiftIconState == null)
            {
                s_GiftIconState = new Dictionary<int, bool>();
            }

            bool ret = false;
            if (s_GiftIconState.TryGetValue(modelID, out ret))
            {
                destState = ret;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds the model ID the first time it is set and overwrites its state after that. As in
        /// GetGiftIconState, the table is created lazily here.
        /// </summary>
        public static void SetGiftIconState(int modelID, bool newState)
        {
            if (s_GiftIconState == null)
            {
                s_GiftIconState = new Dictionary<int, bool>();
            }

            bool ret = false;
            if (s_GiftIconState.TryGetValue(modelID, out ret))
            {
                s_GiftIconState[modelID] = newState;
            }
            else
            {
                s_GiftIconState.Add(modelID, newState);
            }
        }
        
        
        #endregion

        /// <summary>
        /// One row of the baseInfo section, keyed by Level. PrivilegeList holds comma-separated
        /// keys into the privilege descriptions.
        /// </summary>
        private class BaseInfoNode
        {
            public int Level;
            public float NeedRechargeAt;
            public float ExpAddtionPercent;
            public string PrivilegeList;
            public string GiftList;

            public BaseInfoNode()
            {
                Level = 0;
                NeedRechargeAt = 0.0f;
                ExpAddtionPercent = 0.0f;
                PrivilegeList = string.Empty;
                GiftList = string.Empty;
            }
        }

        /// <summary>
        /// Registers LoadCfg to run again when the localization manager notifies, then loads once
        /// right away.
        /// </summary>
        private static void _LoadConfig()
        {
            CLocalizationManager.AddWatcher(LoadCfg);
            LoadCfg(null);
        }

        /// <summary>
        /// Rebuilds the tables from the localized vipCfg asset. The evt argument is not read, so
        /// the same method serves both the first load and the watcher callbacks.
        /// </summary>
        private static void LoadCfg(IEventBase evt)
        {
            TextAsset xmlAsset = (TextAsset)IResourceManager.GetInstance().CreateResource(CLocalizationManager.GetLocalizePath("Config/vipCfg"), false);
            // If the asset is missing, the tables stay as they were. The resource cache is not
            // cleared either, since this return comes before the try block.
            if (null == xmlAsset)
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load VipConfig File!");
                return;
            }
            try
            {
                XmlNodeList nodeList = null;
                XmlDocument doc = new XmlDocument();
                if (doc != null)
                {
                    // A null XmlResolver stops LoadXml from fetching external resources such as a
                    // referenced DTD.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlAsset.text);
                    // Reads the document element as the root, skipping any XML declaration or
                    // comment before it.
                    XmlElement xmlElement = doc.DocumentElement;
                    nodeList = xmlElement != null ? xmlElement.ChildNodes : null;
                }

                if (null == nodeList)
                {
                    // A document without a root element loads nothing. The finally block still
                    // clears the cache.
                    return;
                }

                //解析配置文件
                for (int i = 0, cnt = nodeList.Count; i < cnt; i++)
                {
                    // Each child of the root is a section, and its element name picks the table to
                    // fill. Sections with any other name are ignored.
                    string xmlCategory = nodeList[i].Name;
                    XmlNodeList xmlNodeList = nodeList[i].ChildNodes;

                    if (xmlCategory.CompareTo("baseInfo") == 0)
                    {
                        if (s_BaseInfo == null)
                        {
                            s_BaseInfo = new Dictionary<int, BaseInfoNode>();
                        }
                        else
                        {
                            // Clearing before refilling makes a reload replace the table instead
                            // of adding to it.
                            s_BaseInfo.Clear();
                        }

                        for (int j = 0, num = xmlNodeList.Count; j < num; ++j)
                        {
                            XmlElement element = xmlNodeList.Item(j) as XmlElement;
                            BaseInfoNode node = new BaseInfoNode();                           
                            node.Level = CMiscHelp.GetXmlElemInt(element, "level", 0);
                            node.NeedRechargeAt = CMiscHelp.GetXmlElemFloat(element, "needRechargeAt", 0.0f);
                            node.ExpAddtionPercent = CMiscHelp.GetXmlElemFloat(element, "expAddtionPercent", 0.0f);
                            node.PrivilegeList = CMiscHelp.GetXmlElemString(element, "privilegeList", string.Empty);
                            node.GiftList = CMiscHelp.GetXmlElemString(element, "giftList", string.Empty);
                            
                            // Dictionary.Add throws on a repeated level. That aborts the rest of
                            // the parse through the catch below and leaves later sections unread.
                            s_BaseInfo.Add(node.Level, node);
                        }
                    }
                    
                    //特权文本
                    if (xmlCategory.CompareTo("privilege") == 0)
                    {
                        if (s_PrivilegeInfo == null)
                        {
                            s_PrivilegeInfo = new Dictionary<string, string>();
                        }
                        else
                        {
                            s_PrivilegeInfo.Clear();
                        }

                        for (int j = 0, num = xmlNodeList.Count; j < num; ++j)
                        {
                            XmlElement element = xmlNodeList.Item(j) as XmlElement;

                            string specialIndex = CMiscHelp.GetXmlElemString(element, "index", string.Empty);
                            string desc = CMiscHelp.GetXmlElemString(element, "desc", string.Empty);
                            // The description is stored as a text key, which GetPrivilege
                            // localizes through CTextHelp when asked.
                            s_PrivilegeInfo.Add(specialIndex, desc);
                        }
                    }

                    //礼包文本
                    if (xmlCategory.CompareTo("gift") == 0)
                    {
                        if (s_GiftInfo == null)
                        {
                            s_GiftInfo = new Dictionary<int, GiftInfoNode>();
                        }
                        else
                        {
                            // A reload discards the old nodes, so claim states set earlier fall
                            // back to CantGet.
                            s_GiftInfo.Clear();
                        }

                        // The main role's sex is read once and used to filter the gift items
                        // below, so it must be available when this section is parsed.
                        int sex = IHelp.GetMainRole().GetSex();
                        for (int j = 0, num = xmlNodeList.Count; j < num; ++j)
                        {
                            XmlElement element = xmlNodeList.Item(j) as XmlElement;
                            XmlAttributeCollection attrs = element.Attributes;
                            GiftInfoNode info = new GiftInfoNode();
                            
                            // The first attribute is the gift index. Each later attribute is one
                            // item, written as ID, count and an optional sex code separated by
                            // commas.
                            info.Index = Convert.ToInt32(attrs[0].Value);
                            for (int k = 1, cout = attrs.Count; k < cout; ++k)
                            {
                                string[] listArray = attrs[k].Value.Split(',');
                                int arrayCount = listArray.Length;
                                // Values with fewer than two parts are skipped.
                                if (arrayCount >= 2)
                                {
                                    int itemID = Convert.ToInt32(listArray[0]);
                                    int itemNumber = Convert.ToInt32(listArray[1]);
                                    // Without a third part, the item counts as matching the role's
                                    // sex.
                                    int realSex = arrayCount > 2 ? Convert.ToInt32(listArray[2]) : sex;
                                    // Keeps items that have a positive count and a sex code equal
                                    // to the role's or equal to 2. Example: with role sex 0,
                                    // "1001,3,0" and "1001,3,2" are kept, while "1001,3,1" and
                                    // "1001,0" are dropped.
                                    if (itemNumber > 0 && (sex == realSex || 2 == realSex))
                                    {
                                        info.GiftSet.Add(new KeyValuePair<int, int>(itemID, itemNumber));
                                    }
                                }
                            }
                            s_GiftInfo.Add(info.Index, info);
                        }
                    }
                }

            }
            catch (Exception curErr)
            {
                // Any parse error is logged to file, including a non-numeric value passed to
                // Convert.ToInt32 or a duplicate key. Tables already filled by then stay filled.
                IHelp.GetLogManager().LogFile(curErr.ToString());
            }
            finally
            {
                // Runs on every path once the asset has loaded, releasing the cached asset after
                // parsing ends.
                IResourceManager.GetInstance().ClearCache(CLocalizationManager.GetLocalizePath("Config/vipCfg"));
            }
        }
    }
}
