/*
 * Tracks the equippable props the player holds for each configured slot, and how many of them may
 * still be used. A table loaded from the localized propEquipCfg XML maps slot indices to
 * EquipPropInfo entries, and CPropManager feeds server ids into those entries as prop stacks
 * arrive or leave. Each entry reads stack amounts and equip state from CPropManager's net
 * properties, caps its usable count by a role-wide remaining count, and sends equip, unequip and
 * use requests over the network. FreshEnableUsedItemCount or FreshEquipCount has to run before
 * UseProp can succeed, since the usable count starts at zero and only that refresh raises it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml;

namespace ZaldaDor.Logic
{
    public class CPropEquipManager
    {
        /// <summary>
        /// One slot's prop kind: a config id, the server ids of every stack of it the player holds,
        /// and a cached usable count.
        /// </summary>
        public class EquipPropInfo
        {
            int _config_id;
            int _count_enable_use_in_dance;
            /// <summary>
            /// Server ids of held stacks; AddEquipItem keeps this list free of duplicates, and the
            /// parameterless calls equip, remove or use the first entry.
            /// </summary>
            List<int> _server_id_list;
            public EquipPropInfo(int configId)
            {
                _config_id = configId;
                _count_enable_use_in_dance = 0;
                _server_id_list = new List<int>();
            }

            public void AddEquipItem(int server_id)
            {
                if (!_server_id_list.Contains(server_id))
                    _server_id_list.Add(server_id);
            }
            public void RemoveEquipItem(int server_id)
            {
                _server_id_list.Remove(server_id);
            }

            public int ConfigId
            {
                get { return _config_id; }
            }

            /// <summary>
            /// Returns the count cached by FreshEquipCount, or 0 whenever the stacks are not all
            /// equipped, so an unequipped slot never reports a stale count.
            /// </summary>
            public int EquipCount()
            {
                if (!IsEquip()) return 0;
                return _count_enable_use_in_dance;
            }
            /// <summary>
            /// Role-wide remaining-use limit read from the main role's net properties: config 10001
            /// reads RemainHitCount, 10002 reads RemainPerfCount and 10004 reads RemainExpCount.
            /// Every other config yields 0, which makes UseProp refuse.
            /// </summary>
            public int EquipCountInNet
            {
                get
                {
                    if (_config_id == 10001)
                        return IHelp.GetMainRole().GetNetProperty().GetInt("RemainHitCount", 0);
                    if (_config_id == 10002)
                        return IHelp.GetMainRole().GetNetProperty().GetInt("RemainPerfCount", 0);
                    if (_config_id == 10004)
                        return IHelp.GetMainRole().GetNetProperty().GetInt("RemainExpCount", 0);
                    return 0;
                }
            }

            /// <summary>
            /// Sums the Amount net property over the listed stacks and skips ids the prop pool no
            /// longer has; for example, stacks of 3 and 2 give 5.
            /// </summary>
            public int TotalCount()
            {
                if (!IsHasProp()) return 0;
                int iTotalCount = 0;
                CPropItem propItem = null;
                for (int i = 0; i < _server_id_list.Count; i++)
                {
                    propItem = CPropManager.GetInstance().GetPropItem(_server_id_list[i]);
                    if (propItem != null)
                        iTotalCount += propItem.GetNetProperty().GetInt("Amount", 0);
                }
                return iTotalCount;
            }

            public bool IsHasProp()
            {
                return _server_id_list.Count > 0;
            }

            /// <summary>
            /// True only when the list is non-empty and each stack still in the pool reports
            /// EquipState 1. A missing EquipState reads as 2, which counts as not equipped. Stacks
            /// absent from the pool are ignored, so a list whose stacks are all gone still returns
            /// true.
            /// </summary>
            public bool IsEquip()
            {
                if (!IsHasProp()) return false;
                CPropItem propItem = null;
                for (int i = 0; i < _server_id_list.Count; i++)
                {
                    propItem = CPropManager.GetInstance().GetPropItem(_server_id_list[i]);
                    if (propItem != null)
                    {
                        if (propItem.GetNetProperty().GetInt("EquipState", 2) != 1)
                            return false;
                    }
                }
                return true;
            }
            /// <summary>
            /// Caches the smaller of the held total and EquipCountInNet; for example, 5 held with 3
            /// remaining gives 3. Unequipped slots get 0.
            /// </summary>
            public void FreshEquipCount()
            {
                if (IsEquip())
                {
                    _count_enable_use_in_dance = TotalCount();
                    if (_count_enable_use_in_dance > EquipCountInNet)
                        _count_enable_use_in_dance = EquipCountInNet;
                }
                else
                    _count_enable_use_in_dance = 0;
            }

            /// <summary>
            /// Fails unless the slot is equipped and both the cached and role-wide counts are
            /// non-zero. On success it decrements the local count at once and asks the server to
            /// use one unit of the first stack, unpaid, without waiting for a reply.
            /// </summary>
            public bool UseProp()
            {
                if (!IsEquip() || _count_enable_use_in_dance == 0 || EquipCountInNet == 0)
                    return false;

                _count_enable_use_in_dance--;
                CPropManager.RequestUseItem(false, _server_id_list[0], 1);
                return true;
            }
            
            /// <summary>
            /// Sends the equip command with flag 1 (RemoveProp sends 2) for the given server id.
            /// The non-empty check looks at this slot's list, but the id itself is not checked
            /// against that list.
            /// </summary>
            public bool EquipProp(int serverID)
            {
                if (!IsHasProp()) return false;
                CDataArray send_array = new CDataArray();
                send_array.Push((int)NetCmdType.CMDTYPE_PROP_EQUIP);
                send_array.Push(serverID);
                send_array.Push(1);
                send_array.Flush();
                return true;
            }

            /// <summary>
            /// Same packet as the overload above, aimed at the first stack in the list.
            /// </summary>
            public bool EquipProp()
            {
                if (!IsHasProp()) return false;
                CDataArray send_array = new CDataArray();
                send_array.Push((int)NetCmdType.CMDTYPE_PROP_EQUIP);
                send_array.Push(_server_id_list[0]);
                send_array.Push(1);
                send_array.Flush();
                return true;
            }

            /// <summary>
            /// Sends the unequip command (flag 2) for any server id and always returns true.
            /// </summary>
            public bool RemoveProp(int serverID)
            {
                CDataArray send_array = new CDataArray();
                send_array.Push((int)NetCmdType.CMDTYPE_PROP_EQUIP);
                send_array.Push(serverID);
                send_array.Push(2);
                send_array.Flush();
                return true;
            }

            /// <summary>
            /// Unlike the overload that takes an id, this one returns false for an empty list and
            /// otherwise uses the first stack.
            /// </summary>
            public bool RemoveProp()
            {
                if (!IsHasProp()) return false;
                CDataArray send_array = new CDataArray();
                send_array.Push((int)NetCmdType.CMDTYPE_PROP_EQUIP);
                send_array.Push(_server_id_list[0]);
                send_array.Push(2);
                send_array.Flush();
                return true;
            }
            
        }
        private bool m_isChanged;               // 道具有变动

        /// <summary>
        /// Global switch checked by UseEquipedProp before any lookup; SetCanUseProp turns prop use
        /// off or on without touching the slot counts.
        /// </summary>
        private bool m_canUseProp = true;

        /// <summary>
        /// Slots from propEquipCfg, keyed by their configured index attribute rather than by
        /// position.
        /// </summary>
        private Dictionary<int, EquipPropInfo> m_equipPropList;
        private static CPropEquipManager s_instance;
        /// <summary>
        /// Second table, searched after the main one; LoadCfg clears it, and it can be replaced
        /// wholesale through PersonalEquipPropList.
        /// </summary>
        private Dictionary<int, EquipPropInfo> m_personalEquipPropList;

        /// <summary>
        /// Lazily created singleton; the first call builds the tables and loads propEquipCfg
        /// synchronously inside the constructor.
        /// </summary>
        public static CPropEquipManager GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new CPropEquipManager();
            }
            return s_instance;
        }

        public bool IsChanged
        {
            get { return m_isChanged; }
            set { m_isChanged = value; }
        }

        public int GetEquipCellCount()
        {
            return m_equipPropList.Count;
        }

        /// <summary>
        /// Adds the stack to every slot in either table whose ConfigId matches, so a config id with
        /// no slot is dropped without notice. When the personal table is empty, PersonaliseConfig's
        /// instance is fetched first, and the table is then searched as it stands after that call.
        /// </summary>
        public void AddEquipPropItem(int config_id, int server_id)
        {
            foreach (KeyValuePair<int, EquipPropInfo> iter in m_equipPropList)
            {
                if (iter.Value.ConfigId == config_id)
                {
                    iter.Value.AddEquipItem(server_id);
                }
            }

            if (m_personalEquipPropList.Count == 0)
            {
                PersonaliseConfig.GetInstance();
            }

            foreach (KeyValuePair<int, EquipPropInfo> iter in m_personalEquipPropList)
            {
                if (iter.Value.ConfigId == config_id)
                {
                    iter.Value.AddEquipItem(server_id);
                }
            }
        }
        /// <summary>
        /// Searches only the main table; personal slots keep the server id.
        /// </summary>
        public void RemoveEquipPropItem(int config_id, int server_id)
        {
            foreach (KeyValuePair<int, EquipPropInfo> iter in m_equipPropList)
            {
                if (iter.Value.ConfigId == config_id)
                {
                    iter.Value.RemoveEquipItem(server_id);
                }
            }
        }

        /// <summary>
        /// Refreshes cached counts for main-table slots only; personal slots keep theirs until
        /// FreshEquipCount is called on them directly.
        /// </summary>
        public void FreshEnableUsedItemCount()
        {
            foreach (KeyValuePair<int, EquipPropInfo> iter in m_equipPropList)
            {
                iter.Value.FreshEquipCount();
            }
        }

        /// <summary>
        /// Looks up by the configured index key and returns null when no slot has that index.
        /// </summary>
        public EquipPropInfo GetEquipPropInfoByIndex(int index)
        {
            EquipPropInfo propInfo = null;
            if (m_equipPropList.TryGetValue(index, out propInfo))
            {
                return propInfo;
            }
            return null;
        }

        /// <summary>
        /// Searches the main table first, then the personal one. The first slot with the config id
        /// wins, in dictionary enumeration order when several match.
        /// </summary>
        public EquipPropInfo GetEquipPropInfoByConfig(int configId)
        {
            foreach (KeyValuePair<int, EquipPropInfo> temp in m_equipPropList)
            {
                if (temp.Value.ConfigId == configId)
                {
                    return temp.Value;
                }
            }

            foreach (KeyValuePair<int, EquipPropInfo> temp in m_personalEquipPropList)
            {
                if (temp.Value.ConfigId == configId)
                {
                    return temp.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// These four forwarders do nothing when no slot has the config id, and they drop the
        /// boolean results of the info methods.
        /// </summary>
        public void EquipProp(int configID, int serverID)
        {
            EquipPropInfo propInfo = GetEquipPropInfoByConfig(configID);
            if (propInfo != null)
                propInfo.EquipProp(serverID);
        }
        public void EquipProp(int configId)
        {
            EquipPropInfo propInfo = GetEquipPropInfoByConfig(configId);
            if (propInfo != null)
                propInfo.EquipProp();
        }

        public void RemoveProp(int configID, int serverID)
        {
            EquipPropInfo propInfo = GetEquipPropInfoByConfig(configID);
            if (propInfo != null)
                propInfo.RemoveProp(serverID);
        }
        public void RemoveProp(int configId)
        {
            EquipPropInfo propInfo = GetEquipPropInfoByConfig(configId);
            if (propInfo != null)
                propInfo.RemoveProp();
        }

        public bool IsPropInEquiped(int configId)
        {
            EquipPropInfo propInfo = GetEquipPropInfoByConfig(configId);
            if (propInfo != null)
                return propInfo.IsEquip();
            return false;
        }

        /// <summary>
        /// Returns false when use is switched off, when the config has no slot, or when UseProp
        /// refuses.
        /// </summary>
        public bool UseEquipedProp(int configId)
        {
            if (!m_canUseProp)
            {
                return false;
            }
            EquipPropInfo propInfo = GetEquipPropInfoByConfig(configId);
            if (propInfo != null)
                return propInfo.UseProp();
            return false;
        }

        /// <summary>
        /// Rebuilds both tables from the localized propEquipCfg text asset. The argument is
        /// ignored, so the method serves both as the watcher callback and as the constructor's call
        /// with null. If the asset cannot be created, an error is logged and the old tables are
        /// kept.
        /// </summary>
        private void LoadCfg(IEventBase evt)
        {
            string strPath = ZaldaDor.Framework.Localization.CLocalizationManager.GetLocalizePath("Config/propEquipCfg");
            
            TextAsset info = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().CreateResource(strPath, false) as TextAsset;
            if( info == null )
            {
                IHelp.GetLogManager().Log("[Error]:Can't Load propEquipCfg File!");
                return;
            }


            // Both tables are emptied before parsing, so a parse failure leaves them empty or
            // partly filled rather than holding the previous contents.
            m_equipPropList.Clear();
            m_personalEquipPropList.Clear();

            
            try
            {

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(info.text);

                ZaldaDor.Framework.Resource.IResourceManager.GetInstance().ClearCache(strPath);
                info = null;

                // Only the document's first child is used as the root. Each of its children is one
                // slot, whose configId and index attributes are read as ints defaulting to -1.
                XmlElement foundItemDefElem = doc != null ? doc.FirstChild as XmlElement : null;
                XmlNodeList foundNodeList = foundItemDefElem.ChildNodes;
                if (foundNodeList != null)
                {
                    for (int i = 0; i < foundNodeList.Count; i++)
                    {
                        XmlElement cloundItemXmlElem = foundNodeList.Item(i) as XmlElement;
                        int config_id = ZaldaDor.Framework.Misc.CMiscHelp.GetXmlElemInt(cloundItemXmlElem, "configId", -1);
                        int index = ZaldaDor.Framework.Misc.CMiscHelp.GetXmlElemInt(cloundItemXmlElem, "index", -1);
                        // Dictionary.Add throws on a repeated index; the empty catch swallows
                        // that, so later entries are not loaded.
                        m_equipPropList.Add(index, new EquipPropInfo(config_id));
                    }
                }
               
            }
            catch
            {
                
            }
            finally
            {
                // The cache entry is cleared here on every path, including after a parse error;
                // the earlier call inside the try only frees it sooner.
                ZaldaDor.Framework.Resource.IResourceManager.GetInstance().ClearCache(strPath);
            }
         

        }

        /// <summary>
        /// Starts with IsChanged set, registers LoadCfg as a localization watcher, then loads once
        /// immediately.
        /// </summary>
        private CPropEquipManager()
        {
            m_isChanged = true;
            m_equipPropList = new Dictionary<int, EquipPropInfo>();
            m_personalEquipPropList = new Dictionary<int, EquipPropInfo>();

            ZaldaDor.Framework.Localization.CLocalizationManager.AddWatcher(new IEventDispatcher.OnEventCallBack(LoadCfg));
            LoadCfg(null);
        }


        public void SetCanUseProp(bool b)
        {
            m_canUseProp = b;
        }

        public bool GetCanUseProp()
        {
            return m_canUseProp;
        }

        static CPropEquipManager()
        {

        }

        /// <summary>
        /// Exposes the live dictionary, so callers that add to it change what
        /// GetEquipPropInfoByConfig and AddEquipPropItem see.
        /// </summary>
        public Dictionary<int, EquipPropInfo> PersonalEquipPropList
        {
            get { return m_personalEquipPropList; }
            set { m_personalEquipPropList = value; }
        }


    }

}
