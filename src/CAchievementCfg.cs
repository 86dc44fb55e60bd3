/*
 * Keeps a lazily created singleton of achievement names and descriptions keyed by achievement id.
 * The constructor queues the text resource for loading, and OnLoad fills both maps from the XML it
 * is handed. GetName and GetDesc read the maps, and Clear empties them. Callers see data only
 * after OnLoad has run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class CAchievementCfg : ITextBase
{
    /// <summary>
    /// Both maps share the same keys because OnLoad writes them together for each element, so an id
    /// present in one is present in the other.
    /// </summary>
    private Dictionary<int, string> m_DicAchName;
    private Dictionary<int, string> m_DicAchDes;

    private static CAchievementCfg s_Instance = null;

    public static CAchievementCfg GetInstance()
    {
        if (null != s_Instance)
        {
            return s_Instance;
        }
        s_Instance = new CAchievementCfg();
        return s_Instance;
    }

    private CAchievementCfg()
    {
        m_DicAchName = new Dictionary<int,string>();
        m_DicAchDes = new Dictionary<int,string>();

        PushTask("text/AchievementCfg", 0);
    }

    /// <summary>
    /// A missing id returns null, not "": TryGetValue overwrites the initial empty string with the
    /// default value when the key is absent. GetDesc behaves the same way.
    /// </summary>
    public string GetName(int achId)
    {
        string sName = "";
        m_DicAchName.TryGetValue(achId,out sName);
        return sName;
    }

    public string GetDesc(int achId)
    {
        string sDesc = "";
        m_DicAchDes.TryGetValue(achId, out sDesc);
        return sDesc;
    }

    public override void Clear()
    {
        if (null != m_DicAchName)
        {
            m_DicAchName.Clear();
        }
        if (null != m_DicAchDes)
        {
            m_DicAchDes.Clear();
        }
    }

    /// <summary>
    /// Returns true only when every child of the root element has been read. Any exception empties
    /// both maps, so a failed load leaves no partial data.
    /// </summary>
    protected override bool OnLoad(string loadedObj, int unUsed)
    {
        if (string.IsNullOrEmpty(loadedObj) == true)
        {
            IHelp.GetLogManager().Log("[Error]:Can't Load AchievementCfg File!");
            return false;
        }

        try
        { 
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external entities or DTDs while
            // parsing.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(loadedObj);

            // 根节点
            XmlElement rootElement = xmlDoc.FirstChild as XmlElement;
            
            XmlNodeList childElements = rootElement.ChildNodes;
            if (null == childElements)
            {
                return false;
            }
            // Each child element adds one entry. A later element with the same Id overwrites the
            // earlier one through the indexer, and elements without an Id fall back to key -1.
            for (int i = 0; i < childElements.Count; ++i)
            {
                XmlElement element = childElements.Item(i) as XmlElement;

                int nAchId = CMiscHelp.GetXmlElemInt(element, "Id", -1);
                string sName = CMiscHelp.GetXmlElemString(element, "Name", "");
                string sDesc = CMiscHelp.GetXmlElemString(element, "Disc", "");

                m_DicAchName[nAchId] = sName;
                m_DicAchDes[nAchId] = sDesc;
            }
            return true;
        }
        catch (Exception)
        {
            IHelp.GetLogManager().Log("[Error]:Can't Load AchievementCfg File!");
            m_DicAchName.Clear();
            m_DicAchDes.Clear();
        }
        finally
        {
            loadedObj = null;
        }

        // Reached only after an exception has been caught.
        return false;
    }
}
