/*
 * Loads the fruit machine settings from one XML text and serves lookups over them through a lazily
 * created singleton. OnLoad walks the root's child blocks by element name: "fruit" fills the fruit
 * list and the icon-size table, "awardGroup" fills the award list, and "resultIssue" fills a
 * dictionary of result entries keyed by their index. After parsing, a final pass links each result
 * to its fruit to set its base and current rates, which RatioCompareResult then compares.
 * CFruitBaseInfo, CFruitAwardInfo and AwardUnit each read their own element; a null element makes
 * them report false, and an award element with no child nodes does too.
 */
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using System.Xml;
using UnityEngine;

namespace ZaldaDor.Logic
{
    /// <summary>
    /// One result entry; fruitIndex is matched against CFruitBaseInfo.index, not against list
    /// position, by the pass at the end of OnLoad.
    /// </summary>
    public class CFruitResultInfo
    {
        public int fruitIndex; // index in fruit config
        /// <summary>
        /// Current rate, read from the entry's ratio; the pass at the end of OnLoad replaces it
        /// with the fruit's ratio when it is zero or below.
        /// </summary>
        public int rateVal;
        /// <summary>
        /// Base rate copied from the linked fruit's ratio; it stays 0 when no fruit has a matching
        /// index.
        /// </summary>
        public int rateOrignal;

        /// <summary>
        /// Direction of change from base to current rate, found by passing their difference to
        /// CMathHelp.Sign: rateVal 15 against rateOrignal 10 passes 5, and equal rates pass 0.
        /// </summary>
        public int RatioCompareResult
        {
            get
            {
                return CMathHelp.Sign(rateVal - rateOrignal);
            }
        }
    }

    public class CFruitBaseInfo
    {
        public int index;
        public string spriteName;
        public int ratio;
        public float historyResultStartPos;

        public CFruitBaseInfo()
        {
            index = 0;
            spriteName = "";
            ratio = 0;
            historyResultStartPos = 0;
        }

        /// <summary>
        /// Each field has a fallback (-1 for index and ratio, an empty name, 0 for the position),
        /// so a missing value never fails the read; false comes only from a null element.
        /// </summary>
        public bool Deserial(XmlElement root)
        {
            if (null == root)
            {
                return false;
            }

            index = CMiscHelp.GetXmlElemInt(root, "index", -1);
            spriteName = CMiscHelp.GetXmlElemString(root, "spriteName", "");
            ratio = CMiscHelp.GetXmlElemInt(root, "ratio", -1);
            historyResultStartPos = CMiscHelp.GetXmlElemFloat(root, "historyResultStartPos", 0);
            return true;
        }
    }

    public class CFruitAwardInfo
    {
        public class AwardUnit
        {
            public string text;
            public int fruitIndex;

            public AwardUnit()
            {
                text = "";
                fruitIndex = 0;
            }

            public bool Deserial(XmlElement root)
            {
                if (null == root)
                {
                    return false;
                }

                text = CMiscHelp.GetXmlElemString(root, "text", "");
                fruitIndex = CMiscHelp.GetXmlElemInt(root, "fruitIndex", -1);
                return true;
            }
        }

        public int ID;
        public string Description;
        public global::CDataModelList Data;

        public CFruitAwardInfo()
        {
            ID = 0;
            Description = "";
            Data = new global::CDataModelList();
        }

        /// <summary>
        /// Reads id and name, then turns every element child into an AwardUnit; non-element
        /// children such as text or comments count toward nCount but are skipped. Returns false for
        /// a null element or one with no child nodes, and OnLoad then leaves that award out of its
        /// list.
        /// </summary>
        public bool Deserial(XmlElement root)
        {
            if (null == root)
            {
                return false;
            }

            ID = CMiscHelp.GetXmlElemInt(root, "id", -1);
            Description = CMiscHelp.GetXmlElemString(root, "name", "");

            XmlNodeList childList = root.ChildNodes;
            int nCount = childList.Count;
            if (0 >= nCount)
            {
                return false;
            }

            for (int k = 0; k < nCount; ++k)
            {
                XmlElement childElement = childList.Item(k) as XmlElement;
                if (null != childElement)
                {
                    AwardUnit unit = new AwardUnit();
                    if (unit.Deserial(childElement))
                    {
                        Data.Add(unit);
                    }
                }
            }
            return true;
        }
    }

    public class CFruitMachineConfig : ITextBase
    {
        /// <summary>
        /// Creates the instance on the first call; the private constructor pushes the config path,
        /// so that happens once per process.
        /// </summary>
        public static CFruitMachineConfig GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CFruitMachineConfig();
            }
            return s_Instance;
        }

        /// <summary>
        /// Looks up by list position, unlike GetFruitInfo, which matches the index field read from
        /// XML; an out-of-range position gives null.
        /// </summary>
        public CFruitBaseInfo GetFruitInfoByIndex(int index)
        {
            if (index < 0 || index >= m_FruitList.Count)
            {
                return null;
            }

            return m_FruitList[index];
        }

        public CFruitAwardInfo GetAwardInfoByIndex(int index)
        {
            if (index < 0 || index >= m_AwardList.Count)
            {
                return null;
            }

            return m_AwardList[index];
        }

        /// <summary>
        /// Returns the first fruit whose index field equals fruitIndex, or null when none does.
        /// </summary>
        public CFruitBaseInfo GetFruitInfo(int fruitIndex)
        {
            return m_FruitList.Find((CFruitBaseInfo curItem) =>
                {
                    return curItem.index == fruitIndex;
                } );
        }

        /// <summary>
        /// Matches the award's ID (the XML id), not its position; null when nothing matches.
        /// </summary>
        public CFruitAwardInfo GetAwardInfo(int awardIndex)
        {
            return m_AwardList.Find((CFruitAwardInfo curItem) =>
                {
                    return curItem.ID == awardIndex;
                } );
        }

        public CFruitResultInfo GetResultInfo(int resultIndex)
        {
            CFruitResultInfo info = null;
            if (m_ResultList.TryGetValue(resultIndex, out info))
            {
                return info; 
            }
            return null;
        }

        /// <summary>
        /// The count is clamped to 1..8, then the first entry whose x equals it supplies y.
        /// List.Find returns a zero vector when nothing matches, so a count with no exact entry
        /// yields 0: with entries at x 3, 5 and 8, a count of 4 gives 0, and 9 is clamped to 8.
        /// </summary>
        public float GetFruitIconSize(int count)
        {
            count = Mathf.Clamp(count, 1, 8);

            Vector2 pResult = m_FruitIconSize.Find((Vector2 curItem) =>
            {
                return curItem.x == count;
            } );
            return pResult.y;
        }

        /// <summary>
        /// Empties the fruit and award lists only; the result dictionary and the icon-size table
        /// keep their contents.
        /// </summary>
        public override void Clear()
        {
            m_FruitList.Clear();
            m_AwardList.Clear();
        }

        /// <summary>
        /// Parse errors are caught and logged, and the method still returns true, keeping whatever
        /// blocks were read before the failure. For the fruit list, the award list and the result
        /// dictionary, a repeated block of the same name replaces what an earlier one read.
        /// </summary>
        protected override bool OnLoad(string texAsset, int userData)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(texAsset);

                XmlElement root = xmlDoc?.DocumentElement;
                XmlNodeList blockList = root.ChildNodes;
                if (null == blockList)
                {
                    return false;
                }

                for (int i = 0; i < blockList.Count; i++)
                {
                    XmlElement blockElement = blockList[i] as XmlElement;
                    if (null != blockElement)
                    {
                        XmlNodeList childElementList = blockElement.ChildNodes;
                        switch (blockElement.Name)
                        {
                            case "fruit":
                                {
                                    m_FruitList.Clear();
                                    // iconSize is a '|'-separated list; each piece goes through
                                    // ParseVector2 and is appended to the table that
                                    // GetFruitIconSize searches.
                                    string option = CMiscHelp.GetXmlElemString(blockElement, "iconSize", "3,45|5,35|8,20");
                                    if (!string.IsNullOrEmpty(option))
                                    {
                                        string[] blockResult = option.Split('|');
                                        for (int j = 0; j < blockResult.Length; ++j)
                                        {
                                            m_FruitIconSize.Add(CMiscHelp.ParseVector2(blockResult[j]));
                                        }
                                    }

                                    // Every element child that deserializes is kept in file order,
                                    // and that order is what GetFruitInfoByIndex indexes.
                                    for (int j = 0; j < childElementList.Count; ++j)
                                    {
                                        XmlElement curElement = childElementList.Item(j) as XmlElement;
                                        if (null != curElement)
                                        {
                                            CFruitBaseInfo curInfo = new CFruitBaseInfo();
                                            if (curInfo.Deserial(curElement))
                                            {
                                                m_FruitList.Add(curInfo);
                                            }
                                        }
                                    }
                                    break;
                                }
                            case "awardGroup":
                                {
                                    m_AwardList.Clear();
                                    for (int j = 0; j < childElementList.Count; ++j)
                                    {
                                        XmlElement curElement = childElementList.Item(j) as XmlElement;
                                        if (null != curElement)
                                        {
                                            CFruitAwardInfo curInfo = new CFruitAwardInfo();
                                            if (curInfo.Deserial(curElement))
                                            {
                                                m_AwardList.Add(curInfo);
                                            }
                                        }
                                    }
                                    break;
                                }
                            case "resultIssue":
                                {
                                    m_ResultList.Clear();

                                    for (int k = 0; k < childElementList.Count; ++k)
                                    {
                                        XmlElement childElement = childElementList.Item(k) as XmlElement;
                                        if (null != childElement)
                                        {
                                            // Entries with a missing or negative index are
                                            // skipped. A repeated index makes Dictionary.Add
                                            // throw, which ends the whole parse through the catch
                                            // below.
                                            int index = CMiscHelp.GetXmlElemInt(childElement, "index", -1);
                                            if (0 <= index)
                                            {
                                                CFruitResultInfo unit = new CFruitResultInfo();
                                                unit.fruitIndex = CMiscHelp.GetXmlElemInt(childElement, "fruit", -1);
                                                unit.rateVal = CMiscHelp.GetXmlElemInt(childElement, "ratio", 0);
                                                m_ResultList.Add(index, unit);
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                IHelp.GetLogManager().LogFile(e.ToString());
            }

            // Runs after all blocks, so the fruit block may appear after resultIssue in the file.
            // Example: a result with ratio 0 for a fruit whose ratio is 10 ends with rateVal 10
            // and rateOrignal 10, while a result whose fruit is not found keeps its own ratio and
            // a rateOrignal of 0.
            var iter = m_ResultList.GetEnumerator();
            while (iter.MoveNext())
            {
                var curInfo = iter.Current.Value;
                if (null != curInfo)
                {
                    var fruitInfo = GetFruitInfo(curInfo.fruitIndex);
                    if (null != fruitInfo)
                    {
                        if (0 >= curInfo.rateVal)
                        {
                            curInfo.rateVal = fruitInfo.ratio;
                        }
                        curInfo.rateOrignal = fruitInfo.ratio;
                    }
                }
            }
            return true;
        }

        public int fruitCount
        {
            get
            {
                return m_FruitList.Count;
            }
        }

        public int awardCount
        {
            get
            {
                return m_AwardList.Count;
            }
        }

        /// <summary>
        /// All four collections are allocated before PushTask is called.
        /// </summary>
        private CFruitMachineConfig()
        {
            m_FruitList = new List<CFruitBaseInfo>();
            m_AwardList = new List<CFruitAwardInfo>();
            m_ResultList = new Dictionary<int, CFruitResultInfo>();
            m_FruitIconSize = new List<Vector2>();
            PushTask("text/fruitMachineCfg", 0);
        }

        private List<CFruitBaseInfo> m_FruitList;
        private List<CFruitAwardInfo> m_AwardList;
        /// <summary>
        /// Result entries keyed by the index read from XML, not by position.
        /// </summary>
        private Dictionary<int, CFruitResultInfo> m_ResultList;
        /// <summary>
        /// (x, y) pairs: GetFruitIconSize matches x against a clamped count and returns y.
        /// </summary>
        private List<Vector2> m_FruitIconSize;
        private static CFruitMachineConfig s_Instance = null;
    }
}
