/*
 * Loads role and guild level thresholds from the text/levelCfg XML through ITextBase and maps an
 * experience total to a level. Each table maps a threshold exp to a level, and lookups return one
 * less than the level of the first threshold above the given exp. The lazily created singleton
 * queues the load in its constructor. Lookups made before OnLoad has filled the tables find no
 * entries and return the max level field, which is still 0.
 */
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using System.Collections.Generic;
using System.Xml;

namespace ZaldaDor.Logic
{
    public class LevelConfig : ITextBase
    {
        Dictionary<int, int> _level_exp_dic;
        Dictionary<int, int> _guild_level_dic;

        int max_role_level;
        int max_guild_level;

        /// <summary>
        /// Walks entries in the order the dictionary yields them, which is expected to be ascending
        /// exp as added from the XML. For example, with entries exp 100 to level 2 and exp 300 to
        /// level 3: exp 50 gives 1, exp 150 gives 2, and exp 300 or more gives max_role_level.
        /// </summary>
        public int GetLevelFromExp(long exp)
        {
            Dictionary<int, int>.Enumerator item = _level_exp_dic.GetEnumerator();

            int min_exp = 0;
            while (item.MoveNext())
            {
                if (exp >= min_exp)
                {
                    if (exp < item.Current.Key)
                    {
                        int level = item.Current.Value - 1;
                        // Clamped so that a stored level of 0 or less never yields a negative
                        // result.
                        return level < 0 ? 0 : level;
                    }
                }

                min_exp = item.Current.Key;
            }

            // Reached when exp is at or beyond every threshold. max_role_level is the count of
            // role child nodes, not the largest level value read.
            return max_role_level;
        }

        /// <summary>
        /// Same walk as GetLevelFromExp, over the guild table and max_guild_level.
        /// </summary>
        public int GetGuildLevelFromExp(long exp)
        {
            Dictionary<int, int>.Enumerator item = _guild_level_dic.GetEnumerator();

            int min_exp = 0;
            while (item.MoveNext())
            {
                if (exp >= min_exp)
                {
                    if (exp < item.Current.Key)
                    {
                        int level = item.Current.Value - 1;
                        return level < 0 ? 0 : level;
                    }
                }

                min_exp = item.Current.Key;
            }

            return max_guild_level;
        }

        private static LevelConfig s_Instance = null;

        public static LevelConfig GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }

            s_Instance = new LevelConfig();
            return s_Instance;
        }

        /// <summary>
        /// The tables exist empty from construction, so lookups never see null dictionaries.
        /// </summary>
        private LevelConfig()
        {
            _level_exp_dic = new Dictionary<int, int>();
            _guild_level_dic = new Dictionary<int, int>();
            PushTask("text/levelCfg", 0);
        }

        /// <summary>
        /// Empties both tables but leaves the two max levels unchanged.
        /// </summary>
        public override void Clear()
        {
            if (_level_exp_dic != null)
            {
                _level_exp_dic.Clear();
            }
            if (_guild_level_dic != null)
            {
                _guild_level_dic.Clear();
            }
        }

        protected override bool OnLoad(string text_asset, int UnUsed)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(text_asset);
                text_asset = null;

                // The document's first node must be the root element. If it is, for example, an
                // XML declaration, the cast gives null, the next line throws, and the catch
                // returns false.
                XmlElement root = doc?.FirstChild as XmlElement;
                var itemNodeList = root.ChildNodes;
                if (itemNodeList == null)
                {
                    return false;
                }

                for (int i = 0; i < itemNodeList.Count; i++)
                {
                    string itemName = itemNodeList[i].Name;
                    if (itemName.CompareTo("role") == 0)
                    {
                        var childList = itemNodeList[i].ChildNodes;
                        // Counts every child node, including nodes skipped below for a zero level
                        // or exp.
                        max_role_level = childList.Count;
                        for (int j = 0; j < childList.Count; j++)
                        {
                            XmlElement childNode = (childList.Item(j) as XmlElement);
                            int iLevel = CMiscHelp.GetXmlElemInt(childNode, ("level"), 0);
                            int iExp = CMiscHelp.GetXmlElemInt(childNode, ("exp"), 0);
                            // Nodes whose level or exp is missing or 0 are skipped, so a level-1
                            // entry at exp 0 is never stored.
                            if (iLevel != 0 && iExp != 0)
                            {
                                // A repeated exp value makes Add throw. The load then returns
                                // false, and entries already added stay in the table.
                                _level_exp_dic.Add(iExp, iLevel);
                            }
                        }
                    }

                    if (itemName.CompareTo("guild") == 0)
                    {
                        var childList = itemNodeList[i].ChildNodes;
                        max_guild_level = childList.Count;
                        for (int j = 0; j < childList.Count; j++)
                        {
                            XmlElement childNode = (childList.Item(j) as XmlElement);
                            int iLevel = CMiscHelp.GetXmlElemInt(childNode, ("level"), 0);
                            int iExp = CMiscHelp.GetXmlElemInt(childNode, ("exp"), 0);
                            if (iLevel != 0 && iExp != 0)
                            {
                                _guild_level_dic.Add(iExp, iLevel);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception ends the load with false, leaving whatever was parsed so far in
                // the tables.
                return false;
            }

            return true;
        }
    }
}
