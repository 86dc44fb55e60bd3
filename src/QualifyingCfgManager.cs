/*
 * Singleton that loads the qualifying XML configuration and holds the server's level table. The
 * constructor queues "text/QualifyingCfg" through PushTask, and OnLoad parses the text: an "award"
 * element fills the reward table, keyed by index, and each other root child sets the tuning fields
 * whose attributes it carries. Server level info is stored with SerSeverQualifyLevelInfo and read
 * back with GetSeverQualifyLevelInfo, which CQualifyingManager uses to turn levels into grades.
 * Icon paths are built from a mode, a grade and a size flag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using UnityEngine;

public class QualifyingCfgManager : ITextBase
{
    public float QfMatchTimeRemind;
    public int QfModeNum;
    public float QfSimulateSpeed;
    public float QfSimulateTime;
    public int QfSimulateHeadCount;
    public int QfSimulateWinCount_Max;
    public int QfSimulateRank_Max;
    public string WndContext;
    /// <summary>
    /// Nothing in OnLoad sets this field, so it keeps 96 unless other code assigns it.
    /// </summary>
    public int QfLevelNum = 96;
    /// <summary>
    /// Keyed by server level. It is filled only through SerSeverQualifyLevelInfo.
    /// </summary>
    private Dictionary<int, QualifyLevelInfo> sever_configList;

    /// <summary>
    /// Stays null until an "award" element is parsed.
    /// </summary>
    private Dictionary<int, QuailfingAwardItemData> m_itemDataList;
    private static QualifyingCfgManager s_instance;
    public int Cd_Cost;

    private QualifyingCfgManager()
    {
        sever_configList = new Dictionary<int, QualifyLevelInfo>();
        // The dictionary is created before the load task is queued, so level lookups work even
        // before the XML arrives.
        PushTask("text/QualifyingCfg", 0);
    }

	public static QualifyingCfgManager GetInstance()
	{
		return s_instance ?? (s_instance = new QualifyingCfgManager());
	}
    //显示服务器段位数据
    public QualifyLevelInfo GetSeverQualifyLevelInfo(int level)
    {
        QualifyLevelInfo qf = null;
        // Returns null for an unknown level instead of throwing.
        if (sever_configList.TryGetValue(level, out qf))
            return qf;
        return null;
    }

    public void SerSeverQualifyLevelInfo(int key, QualifyLevelInfo qfl)
    {
        // A null value is ignored, and an existing key is overwritten.
        if (qfl != null)
            sever_configList[key] = qfl;
    }

    public Dictionary<int, QuailfingAwardItemData> GetItemDataList()
    {
        // Can return null when no award element has been loaded.
        return m_itemDataList;
    }
    public override void Clear()
    {
    }

    protected override bool OnLoad(string loadedObj, int UnUsed)
    {
        try
        {
            var doc = new XmlDocument();
            doc.LoadXml(loadedObj);
            // Iterates only the root element's direct children; each child is either the award
            // block or a settings element.
            var nodeRoot = doc?.DocumentElement;
            var listModuleNode = nodeRoot.ChildNodes;
            if (listModuleNode == null)
                return false;

            for (var i = 0; i < listModuleNode.Count; i++)
            {
                var node = listModuleNode[i] as XmlElement;
                // A child that is not an element (a comment, for example) makes node null, and the
                // Name access throws; the exception is caught and logged.
                if (node.Name == "award")
                {
                    // The table is recreated for each award element, so a later award element
                    // replaces the entries from an earlier one.
                    m_itemDataList = new Dictionary<int, QuailfingAwardItemData>();
                    WndContext = CMiscHelp.GetXmlElemString(node, "text", string.Empty);
                    var childNodes = node.ChildNodes;
                    if (childNodes == null)
                        return false;
                    for (var j = 0; j < childNodes.Count; j++)
                    {
                        // The direct cast throws on any non-element child. The exception is caught
                        // by the outer handler, and the remaining nodes are not parsed.
                        var modeNode = (XmlElement)childNodes[j];
                        // Entries without an index get key -1.
                        var index = CMiscHelp.GetXmlElemInt(modeNode, "index", -1);
                        var context = CMiscHelp.GetXmlElemString(modeNode, "text", string.Empty);
                        var titleId = CMiscHelp.GetXmlElemInt(modeNode, "titleid", -1);
                        var itemData = new QuailfingAwardItemData();
                        itemData.ItemContext = context;
                        var modeChildNodes = modeNode.ChildNodes;
                        if (modeChildNodes == null)
                            return false;
                        if (titleId != -1)
                            itemData.TitleId = titleId;
                        for (var k = 0; k < modeChildNodes.Count; k++)
                        {
                            var awardNode = (XmlElement)modeChildNodes[k];
                            var id = CMiscHelp.GetXmlElemInt(awardNode, "index", -1);
                            // Default values for missing attributes: id 0, amount 0, sex 2 and
                            // valid 999.
                            var cellId = CMiscHelp.GetXmlElemInt(awardNode, "id", 0);
                            var amount = CMiscHelp.GetXmlElemInt(awardNode, "amount", 0);
                            var sex = CMiscHelp.GetXmlElemInt(awardNode, "sex", 2);
                            var valid = CMiscHelp.GetXmlElemInt(awardNode, "valid", 999);
                            var cellData = new QuailfingAwardCellData();
                            cellData.Amount = amount;
                            cellData.CellID = cellId;
                            cellData.Sex = sex;
                            cellData.Vaild = valid;
                            itemData.CellListData.Add(cellData);
                        }
                        // Add throws on a repeated index. The exception is logged, and parsing
                        // stops at that entry.
                        m_itemDataList.Add(index, itemData);
                    }
                }
                else
                {
                    // Each field is assigned only when its attribute is present and non-empty, so
                    // otherwise the field keeps its previous value.
                    if (GetXmlAttribute(node, "modeNum"))
                    {
                        QfModeNum = CMiscHelp.GetXmlElemInt(node, "modeNum", 0);
                    }
                    if (GetXmlAttribute(node, "matchsimulatespeed"))
                    {
                        QfSimulateSpeed = CMiscHelp.GetXmlElemFloat(node, "matchsimulatespeed", 0);
                    }
                    if (GetXmlAttribute(node, "matchsimulatetime"))
                    {
                        QfSimulateTime = CMiscHelp.GetXmlElemFloat(node, "matchsimulatetime", 0);
                    }
                    if (GetXmlAttribute(node, "matchsimulateheadcount"))
                    {
                        QfSimulateHeadCount = CMiscHelp.GetXmlElemInt(node, "matchsimulateheadcount", 0);
                    }
                    if (GetXmlAttribute(node, "matchsimulate_wincout_max"))
                    {
                        // The rank maximum is read only inside this check, so it is set only when
                        // the win-count attribute is also present.
                        QfSimulateWinCount_Max = CMiscHelp.GetXmlElemInt(node, "matchsimulate_wincout_max", 0);
                        QfSimulateRank_Max = CMiscHelp.GetXmlElemInt(node, "matchsimulate_rank_max", 0);
                    }
                    if (GetXmlAttribute(node, "match_remind_time"))
                    {
                        QfMatchTimeRemind = CMiscHelp.GetXmlElemFloat(node, "match_remind_time", 0);
                    }

                    if (GetXmlAttribute(node, "match_cd_pay"))
                        Cd_Cost = CMiscHelp.GetXmlElemInt(node, "match_cd_pay", 0);
                }
            }
        }
        catch (Exception e)
        {
            // Exceptions from parsing or from a bad cast are written to the log file.
            IHelp.GetLogManager().LogFile(e.ToString());
        }
        return true;
    }


    public Texture2D GetQualifyingGradeIcon(int type, int no)
    {
        // The two-argument overload always loads the big icon.
        return GetQualifyingGradeIcon(type, no, true);
    }

    public Texture2D GetQualifyingGradeIcon(int type, int no, bool isBig)
    {
        var path = GetQualifyingGradeIconPath(type, no, isBig);
        return IResourceManager.GetInstance().GetTexture(path);
    }

    public string GetQualifyingGradeIconPath(int type, int no, bool isBig)
    {
        // For example, type 0 and grade 12 give "Texture/qualifying/icon0_12" for the big icon,
        // and the same path plus "s" for the small one.
        return "Texture/qualifying/icon" + type + "_" + no + (isBig ? "" : "s");
    }

    private bool GetXmlAttribute(XmlElement elem, string key)
    {
        // A missing attribute and an empty attribute both return false.
        var v = elem.GetAttribute(key);
        if (!string.IsNullOrEmpty(v))
            return true;
        return false;
    }
}
