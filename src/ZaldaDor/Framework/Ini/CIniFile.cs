/*
 * Parses INI-style text into an ordered list of named sections, each holding an ordered list of
 * key/value items, and answers lookups by name. LoadText first splits the text into spans of
 * non-empty lines. It then walks those spans, opening a new CIniSection at each bracketed header
 * and pushing each key=value line into the current section. Lookups hash the requested name with
 * CMiscHelp.GetHash and compare strings only when a stored hash matches, returning the first match
 * in insertion order. A missing section or key yields string.Empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Framework.Ini
{
    public class CIniSection
    {
        /// <summary>
        /// Cached CMiscHelp.GetHash of strName. The lookups in CIniFile.GetSection test it first
        /// and compare strings only on equal hashes, so it must stay in step with strName.
        /// </summary>
        public int nHash; //Section Name的哈希值
        public string strName;
        /// <summary>
        /// LoadText always creates sections with this set to false.
        /// </summary>
        public bool bIsNew;   //表示该section是新加的项

        //---List----
        private List<CIniItem> items;
        //-----------

        //---构造函数----
        public CIniSection(int hash, string name, bool bNew)
        {
            nHash = hash;
            strName = name;
            bIsNew = bNew;
            items = new List<CIniItem>();
        }

        //---插入------
        public void Push(CIniItem item)
        {
            items.Add(item);
        }

        //---获取--------
        public int GetItemCount()
        {
            return items.Count;
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing; the valid range is 0 to
        /// GetItemCount()-1.
        /// </summary>
        public CIniItem GetItem(int index)
        {
            if (0 > index || items.Count <= index)
            {
                return null;
            }
            else
            {
                return items[index];
            }
        }

        /// <summary>
        /// Linear scan in insertion order, so when a key appears twice in a section the first
        /// occurrence wins. An absent key gives string.Empty, which a caller cannot tell apart from
        /// a key written with an empty value, such as 'name='.
        /// </summary>
        public string GetItemValue(string itemKey)
        {
            int hash = CMiscHelp.GetHash(itemKey);
            int cnt = items.Count;
            for (int i = 0; i < cnt; ++i)
            {
                CIniItem item = items[i];
                if (hash == item.nHash)
                {
                    if (0 == string.Compare(itemKey, item.strKey))
                    {
                        return item.strValue;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// A missing key reaches CMiscHelp.ToInt as string.Empty together with defaultVal, so the
        /// result in that case depends on how ToInt treats empty input.
        /// </summary>
        public int GetItemInt(string itemKey, int defaultVal)
        {
            string itemVal = GetItemValue(itemKey);
            return CMiscHelp.ToInt(itemVal, defaultVal);
        }
    }

    public class CIniFile
    {
        private List<CIniSection> sections;

        //---构造函数------
        public CIniFile()
        {
            sections = new List<CIniSection>();
        }

        //---通过名字取出section对象-----
        public CIniSection GetSection(string sectionName)
        {
            // The hash is computed once here so the private overload can compare hashes before
            // strings.
            int hashVal = CMiscHelp.GetHash(sectionName);
            return GetSection(sectionName, hashVal);
        }

        /// <summary>
        /// Two-level lookup: an unknown section and an unknown key both give string.Empty.
        /// </summary>
        public string GetItemValue(string sectionName, string itemKey)
        {
            CIniSection sec = GetSection(sectionName);
            if (null == sec)
                return string.Empty;
            else
                return sec.GetItemValue(itemKey);
        }

        //---获取--------
        public int GetSectionCount()
        {
            return sections.Count;
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public CIniSection GetSection(int index)
        {
            if (0 > index || sections.Count <= index)
            {
                return null;
            }
            else
            {
                return sections[index];
            }
        }

        /// <summary>
        /// LoadText allows repeated section names, so this returns the first such section in file
        /// order.
        /// </summary>
        private CIniSection GetSection(string sectionName, int hashVal)
        {
            int cnt = sections.Count;
            for (int i = 0; i < cnt; ++i)
            {
                CIniSection section = sections[i];
                if (hashVal == section.nHash)
                {
                    //---相同hash，再次比较字符串--
                    if (0 == string.Compare(sectionName, section.strName))
                    {
                        return section;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Span of one line inside the loaded text. It holds the start offset and the length in
        /// chars, with line terminators excluded.
        /// </summary>
        class stLineData
        {
            public int begin;
            public int count;
        }

        ///<summary>
        ///加载文本
        ///</summary>
        public bool LoadText(string textVal)
        {
            // Null or empty input returns false before sections.Clear runs, so previously loaded
            // sections stay intact in that case.
            if (string.IsNullOrEmpty(textVal))
                return false;

            sections.Clear();

            //-------------
            textVal += "\r";
            // The \r appended just above closes the last line so its count gets filled in.
            // Example: "a=1\r\nb" becomes "a=1\r\nb\r", which gives the spans (0,3) and (5,1).
            List<stLineData> lineList = new List<stLineData>();
            {
                int txtLen = textVal.Length;
                int countLine = 0;
                stLineData lineData = null;

                for (int i = 0; i < txtLen; ++i)
                {
                    // Any \r or \n ends the current line and resets countLine. A span is opened
                    // only at the first non-terminator char after a reset, so \r\n pairs and blank
                    // lines create no span.
                    if (textVal[i] == '\r' || textVal[i] == '\n')
                    {
                        countLine = 0;

                        // count is still 0 only for a span opened since the last terminator. Only
                        // the first terminator after it sets the length; later terminators leave
                        // it alone.
                        if (null != lineData && lineData.count == 0)
                        {
                            lineData.count = i - lineData.begin;
                        }
                        continue;
                    }

                    if (countLine == 0)
                    {
                        lineData = new stLineData();
                        lineData.begin = i;
                        lineData.count = 0;
                        lineList.Add(lineData);
                    }
                    ++countLine;
                }
            }

            CIniSection curSection = null;
            {
                string lineText;

                int lineCount = lineList.Count;
                for (int l = 0; l < lineCount; ++l)
                {
                    // Trimming lets indented headers, comments and items be recognised.
                    lineText = textVal.Substring(lineList[l].begin, lineList[l].count).Trim();

                    int lineTxtLen = lineText.Length;

                    //--不足2字符长度的不予处理--
                    if (2 > lineTxtLen)
                        continue;

                    //--是否为节点--
                    if (2 < lineTxtLen
                        && '[' == lineText[0]
                        && ']' == lineText[lineTxtLen - 1])
                    {
                        // A header needs at least one char between the brackets. '[]' fails the
                        // length test and is then dropped, because it has no '='. Example:
                        // '[Audio]' gives the name 'Audio'; inner spaces are kept, so '[ Audio ]'
                        // names ' Audio '.
                        string nameLine = lineText.Substring(1, lineTxtLen - 2);

                        int hashVal = CMiscHelp.GetHash(nameLine);

                        // curSection is cleared here and the null test below always passes. Every
                        // header therefore opens a new section, and a repeated name adds a second
                        // section instead of merging into the first.
                        curSection = null;

                        if (null == curSection)
                        {
                            curSection = new CIniSection(hashVal, nameLine, false);

                            sections.Add(curSection);
                        }

                        continue;
                    }

                    //---注释--
                    if ('/' == lineText[0] && '/' == lineText[1])
                        continue;

                    //---注释--分号
                    if (';' == lineText[0])
                        continue;

                    //--非节点--
                    if (null != curSection)
                    {
                        // Lines before the first header are ignored. nPos must be above 0, so a
                        // line that starts with '=' or has no '=' is skipped. Example: 'volume =
                        // 80' gives key 'volume' and value '80'.
                        int nPos = lineText.IndexOf('=');
                        if (0 < nPos)
                        {
                            CIniItem item = new CIniItem();
                            item.strKey = lineText.Substring(0, nPos).TrimEnd();
                            item.nHash = CMiscHelp.GetHash(item.strKey);

                            // A line ending in '=' gets an empty value. The key takes only the
                            // text before the first '=', so a value may itself contain '='.
                            if (lineTxtLen > (nPos + 1))
                            {
                                item.strValue = lineText.Substring(nPos + 1, lineTxtLen - nPos - 1).TrimStart();
                            }
                            else
                            {
                                item.strValue = string.Empty;
                            }

                            curSection.Push(item);
                        }
                    }
                }
            }

            return true;
        }
    }
}
