/*
 * Builds and edits an XmlDocument through XPath: one method makes a document with a declaration
 * and a single root element, one finds an element at a path, and one appends a new child element
 * with text and attributes under the node at a path.
 */
using System.Collections.Generic;
using System.Xml;

namespace ZaldaDor.Framework.IO
{
    /// <summary>
    /// Small XmlDocument helpers for the config and save files.
    /// </summary>
    public static class CXMLHelper
    {
        // New document with a declaration and an empty root element
        public static XmlDocument CreateXmlDocument(string rootName, string version, string encoding, string standalone)
        {
            XmlDocument doc = new XmlDocument();
            // An empty or null standalone is passed as null, so the declaration is written without
            // a standalone attribute.
            doc.AppendChild(doc.CreateXmlDeclaration(version, encoding, string.IsNullOrEmpty(standalone) ? null : standalone));
            doc.AppendChild(doc.CreateElement(rootName));
            return doc;
        }

        public static XmlElement GetXmlNodeByXpath(XmlDocument doc, string xpath)
        {
            // Gives null when nothing matches, or when the first match is not an element (an
            // attribute or text node, say).
            return doc.SelectSingleNode(xpath) as XmlElement;
        }

        // Appends <nodeName attr=...>innerText</nodeName> under the node at xpath
        public static XmlElement CreateXmlNodeByXPath(XmlDocument doc, string xpath, string nodeName, string innerText, KeyValuePair<string, string>[] attributes)
        {
            XmlNode parent = doc.SelectSingleNode(xpath);
            // If the path finds nothing, nothing is created and the caller gets null.
            if (parent == null)
            {
                return null;
            }
            XmlElement elem = doc.CreateElement(nodeName);
            elem.InnerText = innerText;
            // A null array adds no attributes; a repeated key keeps its last value, because
            // SetAttribute overwrites.
            for (int i = 0; attributes != null && i < attributes.Length; ++i)
            {
                elem.SetAttribute(attributes[i].Key, attributes[i].Value);
            }
            parent.AppendChild(elem);
            return elem;
        }
    }
}
