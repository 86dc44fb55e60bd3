/*
 * Holds the PVE stage and section tables built from the pveAwardCfg text, plus the latest award
 * list received as data. The private constructor creates empty tables and passes the config path
 * to PushTask, and OnLoad parses the text into them. Pass nodes give each stage's energy, its
 * award items and its material lists split by sex. Map nodes give each section's unlock level and
 * gift bag name. Stage getters turn a main and sub level into a stage ID through
 * CPveManager.LevelToStageID and return -1 or null when that ID is absent.
 */
using ZaldaDor.Framework;
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{

    /// <summary>
    /// Single shared instance, created on the first GetInstance call.
    /// </summary>
    public class CPveAwardManager : ITextBase
    {
        /// <summary>
        /// Keyed by the Index of each Map node, like m_SectionAward.
        /// </summary>
        Dictionary<int, int> m_SectionUnlockLevel;
        /// <summary>
        /// Stores only the gift bag name. The name is resolved through CActivityManager each time a
        /// section award is requested.
        /// </summary>
        Dictionary<int, string> m_SectionAward;
        /// <summary>
        /// Keyed by the Index of each Pass node. The getters reach these entries through
        /// LevelToStageID.
        /// </summary>
        Dictionary<int, int> m_StageEnergy;
        Dictionary<int, CPVEAward> m_StageAward;
        /// <summary>
        /// For each stage, the material fragments paired with their counts. A NeedSex of male fills
        /// only this table, female fills only the next one, and any other value fills both.
        /// </summary>
        Dictionary<int, List<KeyValuePair<CFragment, int>>> m_StageMaterialMale;
        Dictionary<int, List<KeyValuePair<CFragment, int>>> m_StageMaterialFemale;

        static CPveAwardManager s_instance;

        public static CPveAwardManager GetInstance()
        {
            if (s_instance != null)
            {
                return s_instance;
            }
            s_instance = new CPveAwardManager();
            return s_instance;
        }

        /// <summary>
        /// Award list from the last FreshAward call. It is null before that call and after
        /// ClearAward.
        /// </summary>
        CAwardList m_pveAward;
        
        //--------------------------- 读数据部分 --------------------
        private CPveAwardManager()
        {
            m_SectionUnlockLevel = new Dictionary<int, int>();
            m_SectionAward = new Dictionary<int, string>();
            m_StageEnergy = new Dictionary<int, int>();
            m_StageAward = new Dictionary<int, CPVEAward>();
            m_StageMaterialMale = new Dictionary<int, List<KeyValuePair<CFragment, int>>>();
            m_StageMaterialFemale = new Dictionary<int, List<KeyValuePair<CFragment, int>>>();

            m_pveAward = null;

            // 读取配置文件
            PushTask("text/PVE/pveAwardCfg", 0);
        }
        
        public int GetStageEnergy(int mainLevel, int subLevel)
        {
            int stageID = CPveManager.LevelToStageID(mainLevel, subLevel);
            if (!m_StageEnergy.ContainsKey(stageID))
            {
                // Stages without a Pass node report -1 energy.
                return -1;
            }
            return m_StageEnergy[stageID];
        }

        public List<KeyValuePair<CFragment, int>> GetStageMaterial(int mainLevel, int subLevel)
        {
            int stageID = CPveManager.LevelToStageID(mainLevel, subLevel);
            // StageMaterial picks the table matching the main role's sex at the moment of the
            // call.
            if (!StageMaterial.ContainsKey(stageID))
            {
                return null;
            }
            return StageMaterial[stageID];
        }
        /// <summary>
        /// Lists each stage whose materials include the config ID, at most once per stage, because
        /// the inner loop stops at the first match. It returns null rather than an empty list when
        /// no stage matches.
        /// </summary>
        public List<int> GetStageContainMaterial(int materialID)
        {
            List<int> stageList = new List<int>();
            foreach (KeyValuePair<int, List<KeyValuePair<CFragment, int>>> stageMaterialInfo in StageMaterial)
            {                
                List<KeyValuePair<CFragment, int>> materialContainer = stageMaterialInfo.Value;
                foreach (KeyValuePair<CFragment, int> material in materialContainer)
                {
                    if (material.Key.ConfigID == materialID)
                    {
                        stageList.Add(stageMaterialInfo.Key);
                        break;
                    }
                }
            }
            if (stageList.Count == 0)
            {
                return null;
            }
            return stageList;
        }

        public CPVEAward GetStageAward(int mainLevel, int subLevel)
        {
            int stageID = CPveManager.LevelToStageID(mainLevel, subLevel);
            CPVEAward award = null;
            // An entry that exists but is null also yields null. GiftListToPVEAward produces such
            // an entry for a Pass node without award items.
            if (m_StageAward.TryGetValue(stageID, out award) && award != null)
            {
                return award;
            }
            return null;
        }

        public CPVEAward GetSectionAward(int mainLevel)
        {
            if (!m_SectionAward.ContainsKey(mainLevel))
            {
                return null;
            }
            // A new CPVEAward is built from the gift bag name on every call rather than being
            // cached.
            return GiftListToPVEAward(CActivityManager.GetInstance().GetGiftArray(m_SectionAward[mainLevel]));
        }
        
        public int GetUnlockLevel(int stageID)
        {
            if (!m_SectionUnlockLevel.ContainsKey(stageID))
            {
                return -1;
            }
            return m_SectionUnlockLevel[stageID];
        }

        public bool IsUnlockedAlready(int stageID)
        { 
            // An ID with no entry gives -1, which any level of at least -1 passes, so that ID
            // counts as unlocked. The Level property is read with 1 passed as the fallback.
            int unlockLevel = GetUnlockLevel(stageID);
            int curLevel = IHelp.GetMainRole().GetNetProperty().GetInt("Level", 1);

            if (curLevel < unlockLevel)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gold, diamond and experience entries become plain amounts, and every other item stays in
        /// the list. A repeated currency entry overwrites rather than adds, so gold entries of 50
        /// and then 30 give 30.
        /// </summary>
        private CPVEAward GiftListToPVEAward(CAwardList giftList)
        {
            if (giftList == null || giftList.Count == 0)
            {
                return null;
            }

            int gold = 0;
            int dia = 0;
            int exp = 0;
            List<CAwardItem> itemContainer = new List<CAwardItem>();

            for (int index = 0, endPos = giftList.Count; index < endPos; ++index)
            {
                CAwardItem pItem = giftList.GetItemByIndex(index);
                if (null == pItem)
                {
                    continue;
                }
                if (CItemBase.GoldID == pItem.ConfigId)
                {
                    gold = pItem.Amount;
                }
                else if (CItemBase.DiamondID == pItem.ConfigId)
                {
                    dia = pItem.Amount;
                }
                else if (CItemBase.ExpID == pItem.ConfigId)
                {
                    exp = pItem.Amount;
                }
                else
                {
                    itemContainer.Add(pItem);
                }
            }
            return new CPVEAward(gold, dia, exp, itemContainer);
        }

        public bool IsSectionAwardGetAlready(int mainLevel)
        {
            // The claimed flag is a net property named IsPVEAward followed by the section number,
            // such as IsPVEAward3. Any nonzero value counts as claimed.
            string propName = "IsPVEAward" + mainLevel;
            return 0 != IHelp.GetMainRole().GetNetProperty().GetInt(propName, 0);
        }
        
        override protected bool OnLoad(string texAsset, int userData)
        {
            try
            {
                var xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(texAsset);
   
                // Child nodes of the root that are not elements are skipped. Only elements named
                // Pass or Map are read, and all others are ignored.
                System.Xml.XmlElement root = xmlDoc?.DocumentElement;
                System.Xml.XmlNodeList cfgNodeList = root.ChildNodes;
                if (null != cfgNodeList)
                {
                    for (int index = 0; index < cfgNodeList.Count; ++index)
                    {
                        System.Xml.XmlElement xmlElem = cfgNodeList[index] as System.Xml.XmlElement;
                        if (null == xmlElem)
                        {
                            continue;
                        }
                        string nodeName = xmlElem.Name;
                        if ("Pass" == nodeName)
                        {
                            int Index = CMiscHelp.GetXmlElemInt(xmlElem, "Index");
                            int TotalEnergy = CMiscHelp.GetXmlElemInt(xmlElem, "Energy");
                            // A repeated Pass Index makes Add throw. That ends parsing in the
                            // catch below, keeping the entries from earlier nodes.
                            m_StageEnergy.Add(Index, TotalEnergy);
                            CAwardList awardList = new CAwardList();

                            System.Xml.XmlNodeList childList = xmlElem.ChildNodes;
                            for (int childIndex = 0; childIndex < childList.Count; ++childIndex)
                            {
                                System.Xml.XmlElement childElem = childList[childIndex] as System.Xml.XmlElement;
                                if (null == childElem)
                                {
                                    continue;
                                }
                                int itemID = CMiscHelp.GetXmlElemInt(childElem, "ItemID");
                                int itemNum = CMiscHelp.GetXmlElemInt(childElem, "Num");
                                int validNum = CMiscHelp.GetXmlElemInt(childElem, "Valid");
                                int sexNedd = CMiscHelp.GetXmlElemInt(childElem, "NeedSex");
                                // Children with IsAward 1 go into the stage award. All the others
                                // become material fragments built from ItemID and Valid, with Num
                                // stored beside them as the count.
                                bool isAward = 1 == CMiscHelp.GetXmlElemInt(childElem, "IsAward");
                                if (isAward)
                                {
                                    awardList.Add(itemID, itemNum, validNum, sexNedd);
                                }
                                else 
                                {
                                    CFragment matInfo = new CFragment(itemID, validNum);

                                    switch (sexNedd)
                                    {
                                        case (int)enumSexNeed.enumSexNeed_Male:
                                            {
                                                SaveMaterialData(matInfo, itemNum, Index, m_StageMaterialMale);
                                            }
                                            break;
                                        case (int)enumSexNeed.enumAexNeed_Famal:
                                            {
                                                SaveMaterialData(matInfo, itemNum, Index, m_StageMaterialFemale);
                                            }
                                            break;
                                        default:
                                            {
                                                SaveMaterialData(matInfo, itemNum, Index, m_StageMaterialMale);
                                                SaveMaterialData(matInfo, itemNum, Index, m_StageMaterialFemale);
                                            }
                                            break;
                                    }
                                    
                                }
                            }
                            // This uses indexer assignment, so a stage with only materials still
                            // gets an entry, holding null.
                            m_StageAward[Index] = GiftListToPVEAward(awardList);
                        }
                        else if ("Map" == nodeName)
                        {
                            int Index = CMiscHelp.GetXmlElemInt(xmlElem, "Index");
                            int UnLockLevel = CMiscHelp.GetXmlElemInt(xmlElem, "UnLockLevel");
                            string awardTableName = CMiscHelp.GetXmlElemString(xmlElem, "GitfBagName");
                            // A repeated Map Index keeps the values of the last such node.
                            m_SectionUnlockLevel[Index] = UnLockLevel;
                            m_SectionAward[Index] = awardTableName;
                        } 
                    }
                }
                else
                {
                    return false;
                }
     
            }
            catch (System.Exception e)
            {
                // Any parse error is only logged, and the method then still returns true. The only
                // way to return false is a null child list.
                IHelp.GetLogManager().LogFile("pveAwardCfg: " + e.Message);
            }

            return true;
        }

        public void ClearAward()
        {
            m_pveAward = null;
        }

        public CAwardList PVEAward
        {
            get
            {
                return m_pveAward;
            }
        }


        public Dictionary<int, List<KeyValuePair<CFragment, int>>> StageMaterial
        {
            get
            {
                // Any sex value other than male selects the female table.
                if (IHelp.GetMainRole().GetSex() != (int)enumSexNeed.enumSexNeed_Male)
                {
                    return m_StageMaterialFemale;
                }
                return m_StageMaterialMale;
            }
        }

        private void SaveMaterialData(CFragment fragmentInfo, int count, int stageID, Dictionary<int, List<KeyValuePair<CFragment, int>>>
            materialContainer)
        {
            List<KeyValuePair<CFragment, int>> curStageContainer = null;
            // A stage seen for the first time gets a new list that starts with this fragment.
            if (!materialContainer.TryGetValue(stageID, out curStageContainer) || curStageContainer == null)
            {
                curStageContainer = new List<KeyValuePair<CFragment, int>>();
                curStageContainer.Add(new KeyValuePair<CFragment,int>(fragmentInfo, count));
                materialContainer[stageID] = curStageContainer;
                return;
            }
            //为了防止配置文件中多天干扰信，做了如下描述
            bool exit = false;
            // An entry whose ConfigID is already listed for the stage is dropped, so the first
            // count stays. Fragment 5 given with 2 and then with 4 keeps 2.
            for (int i = 0, len = curStageContainer.Count; i < len; i++)
            {
                if (fragmentInfo.ConfigID == curStageContainer[i].Key.ConfigID)
                {
                    exit = true;
                    break;
                }
            }
            if (!exit)    
            {
                curStageContainer.Add(new KeyValuePair<CFragment, int>(fragmentInfo, count));
            }
        }

        /// <summary>
        /// Reads a count at startPos, then three ints per item, moving startPos past each one. A
        /// count of 2 consumes seven values in all, starting at startPos.
        /// </summary>
        public void FreshAward(CDataArray awardData, int startPos)
        {
            m_pveAward = new CAwardList();
            int num = awardData.GetInt(startPos++);
            for (int i = 0; i < num; i++)
            {
                m_pveAward.Add(awardData.GetInt(startPos++), awardData.GetInt(startPos++), awardData.GetInt(startPos++));
            }
        }

        /// <summary>
        /// Only the configuration tables are emptied. The received award list stays in place.
        /// </summary>
        public override void Clear()
        {
            m_SectionUnlockLevel.Clear();
            m_SectionAward.Clear();
            m_StageEnergy.Clear();
            m_StageAward.Clear();
            m_StageMaterialMale.Clear();
            m_StageMaterialFemale.Clear();
        }
    }
}
