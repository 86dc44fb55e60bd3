/*
 * Provides a small XML tree and a single-pass character scanner that builds it.
 * DMXmlDocument.LoadXml walks the text one character at a time under a set of mode flags, keeping
 * a stack of open parents so that each new tag becomes a child of the current node. Names and
 * attribute values are recorded as start and length spans into the source string. DMXmlNode
 * answers lookups by scanning its attribute list, with typed getters that fall back to a default
 * on missing or unparsable values. SerialToString and Save turn a tree back into tab-indented text
 * and write it to disk.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace ZaldaDor.Framework.XML
{
    public class DMXmlNode
    {
        /// <summary>
        /// Null until a name is set, in which case Name reports "".
        /// </summary>
        protected DMXmlSerial m_Name;

        /// <summary>
        /// Attributes are kept in insertion order with no duplicate check, so lookups always see
        /// the first entry for a key.
        /// </summary>
        private BetterList<DMXmlAttribute> m_listAttribute = new BetterList<DMXmlAttribute>();
        private DMXmlNodeList m_children = new DMXmlNodeList();

        protected static char LT = '<';
        protected static char GT = '>';
        protected static char SPACE = ' ';
        protected static char QUOTE = '"';
        protected static char QUOTE2 = '\'';
        protected static char SLASH = '/';
        protected static char QMARK = '?';
        protected static char EQUALS = '=';
        protected static char EXCLAMATION = '!';
        protected static char DASH = '-';
        protected static char SPACE_N = '\n';
        protected static char SPACE_R = '\r';
        protected static char SPACE_T = '\t';

        /// <summary>
        /// Parent stays null until AppendChild sets it. Nodes built by LoadXml are added through
        /// ChildNodes.Add and keep a null Parent.
        /// </summary>
        public DMXmlNode()
        {
            Parent = null;
        }

        /// <summary>
        /// The private setter discards its value, so the name can only change through SetNodeName.
        /// </summary>
        public string Name
        {
            get
            {
                if (null == m_Name)
                {
                    return "";
                }
                return m_Name.RealText;
            }
            private set
            {
            }
        }

        public void SetNodeName(string strName)
        {
            m_Name = DMXmlSerial.FromString(strName);
        }

        public void SetNodeName(DMXmlSerial nameSerial)
        {
            m_Name = nameSerial;
        }

        public bool IsNodeName(string nodeName)
        {
            return null != m_Name && m_Name.EqualString(nodeName);
        }

        public DMXmlNode Parent { get; private set; }

        /// <summary>
        /// Null when the node has no children.
        /// </summary>
        public DMXmlNode FirstChild
        {
            get
            {
                if (0 == m_children.size)
                {
                    return null;
                }
                return m_children[0];
            }
            private set
            {
            }
        }

        public DMXmlNode FindChild(string nodeName)
        {
            return m_children.FindNode(nodeName);
        }

        public DMXmlNodeList FindChildren(string nodeName)
        {
            return m_children.FindNodeList(nodeName);
        }

        public static DMXmlNode CreateElement(string nodeName)
        {
            DMXmlNode node = new DMXmlNode();
            node.SetNodeName(DMXmlSerial.FromString(nodeName));
            return node;
        }

        /// <summary>
        /// Setting Parent here is what gives SerialToString its indentation depth. Adding to
        /// ChildNodes directly skips this step.
        /// </summary>
        public void AppendChild(DMXmlNode node)
        {
            node.Parent = this;
            m_children.Add(node);
        }

        /// <summary>
        /// Returns the live list, so callers that add to it change this node's children.
        /// </summary>
        public DMXmlNodeList ChildNodes
        {
            get
            {
                return m_children;
            }
            private set
            {
            }
        }

        public bool HasAttribute(string key)
        {
            if (0 > FindAttriIndex(key))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A missing key and an empty value both yield string.Empty, so the typed getters below
        /// treat both as missing.
        /// </summary>
        public string GetAttribute(string key)
        {
            int index = FindAttriIndex(key);
            if (0 <= index)
            {
                return m_listAttribute[index].ItemValue.RealText;
            }
            return string.Empty;
        }

        public string GetAttributeString(string key, string defaultVal)
        {
            int index = FindAttriIndex(key);
            if (0 <= index)
            {
                return m_listAttribute[index].ItemValue.RealText;
            }
            return defaultVal;
        }

        /// <summary>
        /// Convert.ToInt32 uses the current culture and throws on bad format or overflow, and both
        /// cases return the default. For example, "12" gives 12, while "abc" and "3000000000" give
        /// defaultVal.
        /// </summary>
        public int GetAttributeInt(string key, int defaultVal)
        {
            string attrValue = GetAttribute(key);
            if (string.IsNullOrEmpty(attrValue))
            {
                return defaultVal;
            }
            try
            {
                return Convert.ToInt32(attrValue);
            }
            catch
            {
                return defaultVal;
            }
        }

        public long GetAttributeLong(string key, long defaultVal)
        {
            string attrValue = GetAttribute(key);
            if (string.IsNullOrEmpty(attrValue))
            {
                return defaultVal;
            }
            try
            {
                return Convert.ToInt64(attrValue);
            }
            catch
            {
                return defaultVal;
            }
        }

        /// <summary>
        /// InvariantCulture makes "1.5" parse as 1.5 whatever the device locale is.
        /// </summary>
        public float GetAttributeFloat(string key, float defaultVal)
        {
            string attrValue = GetAttribute(key);
            if (string.IsNullOrEmpty(attrValue))
            {
                return defaultVal;
            }
            try
            {
                return Convert.ToSingle(attrValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultVal;
            }
        }

        public double GetAttributeDouble(string key, double defaultVal)
        {
            string attrValue = GetAttribute(key);
            if (string.IsNullOrEmpty(attrValue))
            {
                return defaultVal;
            }
            try
            {
                return Convert.ToDouble(attrValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultVal;
            }
        }

        /// <summary>
        /// Expects exactly three comma-separated parts. For example, "1,2.5,3" gives (1, 2.5, 3),
        /// while "1,2" or any unparsable part returns defaultVal. Because commas separate the
        /// parts, they cannot serve as decimal marks.
        /// </summary>
        public Vector3 GetAttributeVector3(string key, Vector3 defaultVal)
        {
            string attrValue = GetAttribute(key);
            if (string.IsNullOrEmpty(attrValue))
            {
                return defaultVal;
            }
            try
            {
                string[] parts = attrValue.Split(new char[] { ',' });
                if (3 != parts.Length)
                {
                    return defaultVal;
                }
                return new Vector3(Convert.ToSingle(parts[0], System.Globalization.CultureInfo.InvariantCulture), Convert.ToSingle(parts[1], System.Globalization.CultureInfo.InvariantCulture), Convert.ToSingle(parts[2], System.Globalization.CultureInfo.InvariantCulture));
            }
            catch
            {
                return defaultVal;
            }
        }

        /// <summary>
        /// Always appends a new entry. Setting an existing key again adds a second entry that the
        /// getters never reach but SerialToString still writes.
        /// </summary>
        public void SetAttribute(string key, string val)
        {
            DMXmlAttribute attribute = new DMXmlAttribute();
            attribute.ItemKey = DMXmlSerial.FromString(key);
            attribute.ItemValue = DMXmlSerial.FromString(val);
            m_listAttribute.Add(attribute);
        }

        /// <summary>
        /// The parser calls this with spans that point into its source text, storing them as given.
        /// </summary>
        public void AddAttributeNative(DMXmlSerial key, DMXmlSerial val)
        {
            DMXmlAttribute attribute = new DMXmlAttribute();
            attribute.ItemKey = key;
            attribute.ItemValue = val;
            m_listAttribute.Add(attribute);
        }

        /// <summary>
        /// Linear scan that returns the first matching index, or -1 when no key matches.
        /// </summary>
        private int FindAttriIndex(string key)
        {
            for (int i = 0; i < m_listAttribute.size; i++)
            {
                if (m_listAttribute[i].ItemKey.EqualString(key))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Depth counts the ancestors above the parent. For a tree doc→A→B, A gets depth 0 because
        /// doc has no parent, and B gets depth 1 and one tab. Children of the document are
        /// therefore written unindented.
        /// </summary>
        public void SerialToString(StringBuilder sbVal)
        {
            // 缩进层级
            int depth = 0;
            DMXmlNode ancestor = Parent;
            if (null != ancestor)
            {
                ancestor = ancestor.Parent;
                while (null != ancestor)
                {
                    depth++;
                    sbVal.Append(SPACE_T);
                    ancestor = ancestor.Parent;
                }
            }

            // Each attribute is written as key="value" in list order, using the stored text.
            sbVal.Append(LT);
            sbVal.Append(Name);
            for (int i = 0; i < m_listAttribute.size; i++)
            {
                DMXmlAttribute attribute = m_listAttribute[i];
                sbVal.Append(SPACE);
                sbVal.Append(attribute.ItemKey.RealText);
                sbVal.Append(EQUALS);
                sbVal.Append(QUOTE);
                sbVal.Append(attribute.ItemValue.RealText);
                sbVal.Append(QUOTE);
            }

            // A node with children writes an opening tag, then the children, then a closing tag
            // indented to its own depth. A childless node is written as a single self-closing tag.
            // Every line ends with \r\n.
            if (0 != m_children.size)
            {
                sbVal.Append(GT);
                sbVal.Append(SPACE_R);
                sbVal.Append(SPACE_N);
                for (int i = 0; i < m_children.size; i++)
                {
                    m_children[i].SerialToString(sbVal);
                }
                for (int i = 0; i < depth; i++)
                {
                    sbVal.Append(SPACE_T);
                }
                sbVal.Append(LT);
                sbVal.Append(SLASH);
                sbVal.Append(Name);
                sbVal.Append(GT);
                sbVal.Append(SPACE_R);
                sbVal.Append(SPACE_N);
                return;
            }

            sbVal.Append(SLASH);
            sbVal.Append(GT);
            sbVal.Append(SPACE_R);
            sbVal.Append(SPACE_N);
        }

        private class DMXmlAttribute
        {
            public DMXmlSerial ItemValue;
            public DMXmlSerial ItemKey;

            public DMXmlAttribute()
            {
            }
        }
    }

    /// <summary>
    /// Acts as a nameless root: its children are the top-level elements of the file.
    /// </summary>
    public class DMXmlDocument : DMXmlNode
    {
        public DMXmlDocument()
        {
        }

        /// <summary>
        /// Scans the text with a state machine. inDeclaration skips "&lt;?...?&gt;", inComment
        /// skips "&lt;!...--&gt;", and inTag covers everything between '&lt;' and its closing
        /// '&gt;'. Inside a tag, readingTagName, readingAttrKey, readingAttrValue and inQuote track
        /// the current position. Text between tags is ignored. nodeStack holds the parents of
        /// curNode, so opening a tag pushes and closing a tag pops.
        /// </summary>
        public static DMXmlDocument LoadXml(string content)
        {
            DMXmlDocument doc = new DMXmlDocument();

            bool inTag = false;
            bool readingTagName = false;
            bool readingAttrKey = false;
            bool readingAttrValue = false;
            bool inQuote = false;
            bool inDeclaration = false;
            bool inComment = false;

            // A fresh span built on content has length 0. Length 0 is what the branches below test
            // for "nothing collected yet".
            DMXmlSerial attrKey = new DMXmlSerial(content);
            DMXmlSerial attrValue = new DMXmlSerial(content);
            DMXmlSerial tagName = new DMXmlSerial(content);

            DMXmlNodeList nodeStack = new DMXmlNodeList();
            DMXmlNode curNode = doc;

            int length = content.Length;
            // '~' matches none of the delimiters tested, so the first and last characters get a
            // neutral neighbour.
            char prevChar = '~';
            int index = 0;
            while (index < length)
            {
                char curChar = content[index];
                char nextChar = '~';
                if (index + 1 < length)
                {
                    nextChar = content[index + 1];
                }

                if (inTag)
                {
                    // The name starts at the character after '<', because the '<' itself was
                    // consumed by the outer branch. A closing tag's name therefore includes the
                    // slash, for example "/Item" for "</Item>".
                    if (readingTagName)
                    {
                        // 读取节点名
                        if (curChar == SPACE)
                        {
                            readingTagName = false;
                        }
                        else if (curChar == GT)
                        {
                            readingTagName = false;
                            inTag = false;
                        }
                        else if (curChar == SLASH && nextChar == GT)
                        {
                            readingTagName = false;
                        }

                        // A name ends at a space, '>' or "/>". A leading '/' marks a closing tag and
                        // returns to the parent from the stack. Otherwise a new child is made the
                        // current node and the parent is pushed.
                        if (!readingTagName && tagName.m_length > 0)
                        {
                            if (tagName[0] == SLASH)
                            {
                                // 结束节点
                                tagName = new DMXmlSerial(content);
                                // The closing name is not compared with the open node; the stack
                                // is simply popped. By this point the tag's '>' has already
                                // cleared inTag above.
                                curNode = nodeStack.Pop();
                            }
                            else
                            {
                                DMXmlNode newNode = new DMXmlNode();
                                newNode.SetNodeName(tagName);
                                curNode.ChildNodes.Add(newNode);
                                nodeStack.Add(curNode);
                                curNode = newNode;
                                tagName = new DMXmlSerial(content);
                                // Handles "<Item/>" with no attributes: the extra index++ skips
                                // the '>', and the pop returns straight to the parent, leaving
                                // Item childless.
                                if (curChar == SLASH)
                                {
                                    // 自闭合节点
                                    inTag = false;
                                    index++;
                                    curNode = nodeStack.Pop();
                                }
                            }
                        }
                        else if (tagName.m_length == 0)
                        {
                            tagName.m_start = index;
                            tagName.m_length = 1;
                        }
                        else
                        {
                            tagName.m_length++;
                        }
                    }
                    else if (!inQuote && curChar == SLASH && nextChar == GT)
                    {
                        // 自闭合节点
                        inTag = false;
                        readingAttrKey = false;
                        readingAttrValue = false;
                        if (attrKey.m_length > 0)
                        {
                            if (attrValue.m_length > 0)
                            {
                                curNode.AddAttributeNative(attrKey, attrValue);
                            }
                            else
                            {
                                curNode.AddAttributeNative(attrKey, DMXmlSerial.Empty);
                            }
                        }
                        index++;
                        curNode = nodeStack.Pop();
                        attrKey = new DMXmlSerial(content);
                        attrValue = new DMXmlSerial(content);
                    }
                    else if (!inQuote && curChar == GT)
                    {
                        inTag = false;
                        readingAttrKey = false;
                        readingAttrValue = false;
                        if (attrKey.m_length > 0)
                        {
                            curNode.AddAttributeNative(attrKey, attrValue);
                        }
                        attrKey = new DMXmlSerial(content);
                        attrValue = new DMXmlSerial(content);
                    }
                    else if (readingAttrKey)
                    {
                        // 读取属性名
                        if (curChar == SPACE || curChar == EQUALS)
                        {
                            readingAttrKey = false;
                            readingAttrValue = true;
                        }
                        else if (attrKey.m_length == 0)
                        {
                            attrKey.m_start = index;
                            attrKey.m_length = 1;
                        }
                        else
                        {
                            attrKey.m_length++;
                        }
                    }
                    else if (readingAttrValue)
                    {
                        // 读取属性值
                        if (curChar == QUOTE)
                        {
                            if (inQuote)
                            {
                                // After the closing quote, the attribute is stored and both spans
                                // are reset. readingAttrValue turns off, so the next non-space
                                // character starts a new key.
                                readingAttrValue = false;
                                curNode.AddAttributeNative(attrKey, attrValue);
                                attrValue = new DMXmlSerial(content);
                                attrKey = new DMXmlSerial(content);
                                inQuote = false;
                            }
                            else
                            {
                                inQuote = true;
                            }
                        }
                        else if (inQuote)
                        {
                            // The span starts at the first character inside the quotes, so ""
                            // produces a zero-length value.
                            if (attrValue.m_length == 0)
                            {
                                attrValue.m_start = index;
                                attrValue.m_length = 1;
                            }
                            else
                            {
                                attrValue.m_length++;
                            }
                        }
                    }
                    else if (SPACE != curChar && SPACE_N != curChar && SPACE_R != curChar && SPACE_T != curChar)
                    {
                        // 开始新的属性
                        readingAttrKey = true;
                        attrKey = new DMXmlSerial(content);
                        attrKey.m_start = index;
                        attrKey.m_length = 1;
                        attrValue = new DMXmlSerial(content);
                        inQuote = false;
                    }
                }
                else if (inDeclaration)
                {
                    // The extra index++ skips the '>' of "?>".
                    if (curChar == QMARK && nextChar == GT)
                    {
                        inDeclaration = false;
                        index++;
                    }
                }
                else if (inComment)
                {
                    // The comment ends at "-->", with prevChar supplying the first dash.
                    if (prevChar == DASH && curChar == DASH && nextChar == GT)
                    {
                        inComment = false;
                        index++;
                    }
                }
                else if (curChar == LT)
                {
                    if (!inQuote && nextChar == QMARK)
                    {
                        inDeclaration = true;
                    }
                    else if (!inQuote && nextChar == EXCLAMATION)
                    {
                        inComment = true;
                    }
                    else
                    {
                        inTag = true;
                        readingTagName = true;
                    }
                }

                // One step per character. Branches that consume two characters add their own
                // index++ before this one. In those cases prevChar still holds the first of the
                // two characters.
                index++;
                prevChar = curChar;
            }
            return doc;
        }

        /// <summary>
        /// Writes only the document's children; no XML declaration line is emitted. Returns false
        /// and logs the message if any file step throws.
        /// </summary>
        public bool Save(string xmlFullPath)
        {
            StringBuilder sb = new StringBuilder();
            DMXmlNodeList children = ChildNodes;
            for (int i = 0; i < children.Count; i++)
            {
                children.Item(i).SerialToString(sb);
            }

            try
            {
                // Encoding.UTF8.GetBytes emits no byte-order mark, so the file holds the bare
                // UTF-8 text.
                byte[] data = Encoding.UTF8.GetBytes(sb.ToString());
                if (File.Exists(xmlFullPath))
                {
                    File.Delete(xmlFullPath);
                }
                FileStream stream = new FileStream(xmlFullPath, FileMode.Create, FileAccess.Write, FileShare.Write);
                stream.Write(data, 0, data.Length);
                stream.Flush();
                stream.Close();
            }
            catch (Exception e)
            {
                Debug.LogError("[Error Write] " + xmlFullPath + "\r\n" + e.Message);
                return false;
            }
            return true;
        }
    }
}
