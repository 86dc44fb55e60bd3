/*
 * Detects and masks words from a sensitive-word list, loaded as CRLF-separated text through the
 * inherited PushTask. Loading builds a hash set of words plus a per-character bitmask recording
 * where each character appears within some word. Scanning skips characters that start no word.
 * From a candidate start it walks forward while each character has the bit for its offset, and
 * checks the hash set only for lengths no shorter than the shortest word. IfRoleNameValid adds a
 * character-range check under one language setting.
 */
using UnityEngine;
using ZaldaDor;
using System.Collections;
using System.Collections.Generic;

using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Localization;
namespace ZaldaDor.Framework.Misc
{
    public class CSensitiveWordManager : ITextBase
    {
        HashSet<string> m_hash = new HashSet<string>();
        /// <summary>
        /// Indexed by character code. Bit j (for j below 7) is set when the character appears at
        /// index j of some word, and bit 7 when it appears at index 7 or later.
        /// </summary>
        byte[] m_fastCheck = new byte[ushort.MaxValue];
        System.Collections.BitArray m_charCheck = new System.Collections.BitArray(ushort.MaxValue);
        /// <summary>
        /// Longest and shortest loaded word lengths, which bound the substring lengths tried during
        /// scans.
        /// </summary>
        int m_maxWordLength = 0;
        int m_minWordLength = int.MaxValue;

        private static CSensitiveWordManager s_Instance = null;
        public static CSensitiveWordManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new CSensitiveWordManager();
            }

            return s_Instance;
        }
        /// <summary>
        /// 角色名是否有效--包含敏感词错误和{}[]'" 字符
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public bool IfRoleNameValid(string text)
        {
            if (IfExistSensitiveWord(text))
            {
                return false;
            }

            // Only under "CN_TRADITIONAL" are quote and bracket symbols rejected, along with
            // characters outside these allowed ranges: up to 0x3FF, 0x2000–0x27EF, 0x2E00–0x9FFF,
            // and 0xF900–0xFFEF. For example, 'A' (0x41) passes, while 0x0410 fails.
            if (string.Compare(CLocalizationManager.currentLanguage, "CN_TRADITIONAL") == 0)
            {
                string SymbolChar = "'\"{}[]";
                for (int i = 0, iCount = text.Length; i < iCount; ++i)
                {
                    char Char = text[i];
                    if (0 <= SymbolChar.IndexOf(Char))
                        return false;
                    uint Val = Char;
                    if (0x3FF < Val
                        && (0x2000 > Val || 0x27EF < Val)
                        && (0x2E00 > Val || 0x9FFF < Val)
                        && (0xF900 > Val || 0xFFF0 <= Val))
                        return false;
                }
            }

            return true;
        }

        public bool IfExistSensitiveWord(string text)
        {
            // Scanning runs on lowercased text, and list words are stored as loaded.
            text = text.ToLower();
            for (int i = 0, iCount = text.Length; i < iCount; ++i)
            {
                // Skips ahead to the next character with bit 0, meaning one that starts some word.
                // If none remains, i stops on the last character, which is still tested below.
                if ((m_fastCheck[text[i]] & 1) == 0)
                {
                    while (i < text.Length - 1 && (m_fastCheck[text[++i]] & 1) == 0)
                    {
                    }
                }

                if (m_minWordLength == 1 && m_charCheck[text[i]])
                    return true;

                // j is the offset from i and is capped by the remaining length, so i + j and the
                // substring stay in bounds.
                for (int j = 0; j <= System.Math.Min(m_maxWordLength, text.Length - i - 1); ++j)
                {
                    // The mask is only a filter. For example, with the word "abc", scanning "abd"
                    // stops at j=2 unless 'd' carries bit 2 from another word. Passing every bit
                    // still needs the hash check.
                    if ((m_fastCheck[text[i + j]] & (1 << System.Math.Min(j, 7))) == 0)
                        break;

                    // Hash lookups start only once the candidate length reaches the shortest word
                    // length.
                    if (j + 1 >= m_minWordLength)
                    {
                        string word = text.Substring(i, j + 1);
                        if (m_hash.Contains(word))
                            return true;
                    }
                }
            }

            return false;
        }

        public string FilterSensitiveWordAll(string text)
        {
            // Applies single passes until IfExistSensitiveWord finds nothing left.
            while (IfExistSensitiveWord(text))
            {
                text = FilterSensitiveWord(text);
            }

            return text;
        }

        public string FilterSensitiveWord(string text)
        {
            string retText = text;
            // Matches are found on a lowercased copy but masked in retText, the original-case
            // text, using the same indices.
            text = text.ToLower();
            for (int i = 0; i < text.Length;)
            {
                if ((m_fastCheck[text[i]] & 1) == 0)
                {
                    while (i < text.Length - 1 && (m_fastCheck[text[++i]] & 1) == 0)
                    {
                    }
                }

                if (m_minWordLength == 1 && m_charCheck[text[i]])
                {
                    // Replace(char) masks every occurrence of that lowercase character in retText.
                    retText = retText.Replace(text[i], '*');
                    i++;
                    continue;
                }
                for (int j = 0; j <= System.Math.Min(m_maxWordLength, text.Length - i - 1); ++j)
                {
                    if ((m_fastCheck[text[i + j]] & (1 << System.Math.Min(j, 7))) == 0)
                        break;

                    if (j + 1 >= m_minWordLength)
                    {
                        string word = text.Substring(i, j + 1);
                        if (m_hash.Contains(word))
                        {
                            var sensitiveWord = retText.Substring(i, j + 1);
                            var newSensitiveWord = string.Empty;
                            for (int loop = 0; loop < sensitiveWord.Length; loop++)
                            {
                                newSensitiveWord = newSensitiveWord + '*';
                            }

                            // Replace masks every occurrence of that exact substring in retText,
                            // not only the one at i. For example, "badxbad" has both copies
                            // masked.
                            retText = retText.Replace(sensitiveWord, newSensitiveWord);
                            // Together with the increment below, this advances i by two after a
                            // match, so scanning resumes inside the matched word.
                            ++i;
                            break;
                        }
                    }
                }
                ++i;
            }

            return retText;
        }

        public override void Clear()
        {
            // Only the hash set is emptied; the bitmask and length bounds keep their values from
            // earlier loads.
            if (null != m_hash)
                m_hash.Clear();
        }


        protected override bool OnLoad(string loadedObj, int UnUsed)
        {
            try
            {
                // Words are split on CRLF only.
                string[] words = loadedObj.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
                foreach (var word in words)
                {
                    m_maxWordLength = System.Math.Max(m_maxWordLength, word.Length);
                    m_minWordLength = System.Math.Min(m_minWordLength, word.Length);

                    // The first seven positions each get their own bit. For example, "abc" sets
                    // bit 0 on 'a', bit 1 on 'b' and bit 2 on 'c'.
                    for (int i = 0; i < 7 && i < word.Length; ++i)
                        m_fastCheck[word[i]] |= (byte)(1 << i);

                    //继续
                    for (int i = 7; i < word.Length; ++i)
                        m_fastCheck[word[i]] |= (byte)(1 << 7);

                    // A repeated word is logged and kept only once.
                    if (m_hash.Contains(word))
                    {
                        IHelp.GetLogManager().LogFile(string.Format("Sensitive word [{0}]repeated!!!", word));
                    }
                    else
                    {
                        m_hash.Add(word);
                    }
                }

                return true;
            }
            catch (System.Exception exp)
            {
                IHelp.GetLogManager().LogFile(exp.ToString());
                return false;
            }
        }

        private CSensitiveWordManager()
        {
            // Queued with user data 0 through the inherited PushTask.
            string ConfigName = "text/sensitiveWord";

            PushTask(ConfigName, 0);
        }
    }
}
