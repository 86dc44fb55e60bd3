/*
 * Keeps one lazily created table of emoticons, keyed by the "index" string and loaded from a
 * localized XML text asset. The table reloads whenever the localization watcher fires. Most
 * lookups filter each entry by a member level: an entry counts only when the level is at least its
 * EmotionLevel. Callbacks registered with Hook are run in order by Tell with a selected name. A
 * successful reload clears both the table and the hooked callbacks, so listeners must hook again
 * after a language change. PageCount derives the number of 27-slot pages from the main role's
 * "mbship_lv" property.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Localization;
using ZaldaDor.Logic;


namespace ZaldaDor.Logic
{
public class CEmotionConfig
{
    /// <summary>
    /// 每页的大小
    /// </summary>
    public static readonly int PAGE_SIZE = 27;
    /// <summary>
    /// 行数
    /// </summary>
    public static readonly int ROW_SIZE = 3;
    /// <summary>
    /// 列数
    /// </summary>
    public static readonly int COLUMN_SIZE = 9;

    private static CEmotionConfig s_Instance = null;
    /// <summary>
    /// Only written by LoadCfg, where it holds the unit being built for the current XML row.
    /// </summary>
    private EmotionUnit emotionUnit;
    /// <summary>
    /// Keys come from each row's "index" value; a duplicate makes Add throw, which ends the load
    /// with the earlier rows kept.
    /// </summary>
    public Dictionary<string, EmotionUnit> m_emotionConfig = new Dictionary<string, EmotionUnit>();

    /// <summary>
    /// The first call runs the private constructor, which registers the watcher and performs the
    /// first load.
    /// </summary>
    public static CEmotionConfig GetInstance()
    {
        if (null != s_Instance)
        {
            return s_Instance;
        }
        s_Instance = new CEmotionConfig();
        return s_Instance;
    }
    /// <summary>
    /// A callback already present is ignored, so Tell runs each one at most once.
    /// </summary>
    public void Hook(EmoticonSelectedCallback cb)
    {
        if (m_EmoticonSelected.Contains(cb))
        {
            return;
        }
        m_EmoticonSelected.Add(cb);
    }
    public void UnHook(EmoticonSelectedCallback cb)
    {
        if (!m_EmoticonSelected.Contains(cb))
        {
            return;
        }
        m_EmoticonSelected.Remove(cb);
    }

    /// <summary>
    /// Runs the callbacks in the order they were hooked; Count is re-read on each pass.
    /// </summary>
    public void Tell(string name)
    {
        for (int i = 0; i < m_EmoticonSelected.Count; ++i)
        {
            m_EmoticonSelected[i](name);
        }
    }

    /// <summary>
    /// Returns the localized display name for key id, or an empty string when the key is missing or
    /// memberLevel is below its EmotionLevel.
    /// </summary>
    public string GetEmotionParseName(string id, int memberLevel)
    {
        EmotionUnit unit = GetEmotionUnit(id, memberLevel);
        if (null == unit)
        {
            return string.Empty;
        }
        return unit.EmotionName;
    }
    /// <summary>
    /// This overload ignores member level and returns null only when the key is absent.
    /// </summary>
    public EmotionUnit GetEmotionUnit(string name)
    {
        EmotionUnit outEmotionUnit = null;
        if (this.m_emotionConfig.TryGetValue(name, out outEmotionUnit))
        {
            return outEmotionUnit;
        }
        return null;
    }

    //获取表情序号
    public string GetEmotionIndexFromName(string emotion_name, int memberLevel)
    {
        // Scans all entries and returns the key of the first usable one whose display name equals
        // emotion_name; Dictionary enumeration order is not defined, so duplicate names give no
        // fixed winner.
        Dictionary<string, EmotionUnit>.Enumerator it = m_emotionConfig.GetEnumerator();
        while (it.MoveNext())
        {
            EmotionUnit item = it.Current.Value;
            if (item != null && (emotion_name.CompareTo(item.EmotionName) == 0) && this.IsEnable(item, memberLevel))
            {
                return it.Current.Key;
            }
        }
        return string.Empty;
    }

    //尝试获取开头表情序号
    public string TryGetEmotionIndexFromName(string emotion_name, ref int emotion_TextLen, int memberLevel)
    {
        // Returns the key of the first usable entry whose display name is a prefix of emotion_name
        // and sets emotion_TextLen to that name's length; for "smile hi" and an entry named
        // "smile" it gives 5.
        Dictionary<string, EmotionUnit>.Enumerator it = m_emotionConfig.GetEnumerator();
        while (it.MoveNext())
        {
            EmotionUnit item = it.Current.Value;
            if (item != null && emotion_name.StartsWith(item.EmotionName) && this.IsEnable(item, memberLevel))
            {
                emotion_TextLen = it.Current.Value.EmotionName.Length;
                return it.Current.Key;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 表情总共的页数
    /// </summary>
    public int PageCount
    {
        get
        {
            // Counts entries usable at the main role's level and rounds up by PAGE_SIZE: 28 usable
            // gives ceil(28/27) = 2 pages, and 0 gives 0.
            int emotionNum = this.GetEmotionNum(IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv"));
            return Mathf.CeilToInt(emotionNum * 1.0f / PAGE_SIZE);
        }
    }

    private List<EmoticonSelectedCallback> m_EmoticonSelected = new List<EmoticonSelectedCallback>();

    private CEmotionConfig()
    {
        // The watcher is registered before the first load, so later localization changes call
        // LoadCfg again.
        CLocalizationManager.AddWatcher(LoadCfg);
        LoadCfg(null);
    }

    /// <summary>
    /// 获取表情数量
    /// </summary>
    /// <param name="memberLevel">会员等级</param>
    private int GetEmotionNum(int memberLevel)
    {
        int num = 0;
        // Starts at icon01 and runs up to the count, so keys must run icon01 upward; keys in any
        // other format are skipped.
        for (int index = 1; index <= m_emotionConfig.Count; ++index)
        {
            // D2 pads to at least two digits: index 5 gives "icon05", index 123 gives "icon123".
            string skey = string.Format("icon{0:D2}", index);
            EmotionUnit item = this.GetEmotionUnit(skey, memberLevel);
            if (item != null && memberLevel >= item.EmotionLevel)
            {
                num++;
            }
        }
        return num;
    }
    /// <summary>
    /// 根据名字获取表情资源名字
    /// </summary>
    /// <param name="name">表情名字</param>
    private EmotionUnit GetEmotionUnit(string name, int memberLevel)
    {
        // Returns null both for a missing key and for an entry the member level cannot use.
        EmotionUnit unit = null;
        if (m_emotionConfig.ContainsKey(name))
        {
            unit = m_emotionConfig[name];
        }

        if (!this.IsEnable(unit, memberLevel))
        {
            return null;
        }
        return unit;
    }

    /// <summary>
    /// 该表情是否可用，或者该物品
    /// </summary>
    /// <param name="memberLevel">会员等级</param>
    private bool IsEnable(EmotionUnit item, int memberLevel)
    {
        // A null entry is never usable; a level equal to EmotionLevel passes.
        if (null == item)
        {
            return false;
        }
        if ((memberLevel < item.EmotionLevel))
        {
            return false;
        }
        return true;
    }
    private void LoadCfg(IEventBase evt)
    {
       
        // The path is resolved for the current localization; evt is not read, and the constructor
        // passes null.
        string filepath = CLocalizationManager.GetLocalizePath("Config/emotionCfg");
        TextAsset textAsset = IResourceManager.GetInstance().CreateResource(filepath, false) as TextAsset;
        // Returning here, before the Clear calls, leaves the previous table and hooks in place.
        if (null == textAsset)
        {
            IHelp.GetLogManager().Log("[Error]:Can't Load Emotion Config File!");
            return;
        }
        

        // Both are cleared before parsing, so an exception in a later row leaves only the rows
        // added before it.
        m_EmoticonSelected.Clear();
        m_emotionConfig.Clear();
        try
        {
            
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(textAsset.text);
            // Only FirstChild is taken as the root, so the text must begin with the root element;
            // otherwise rootElem is null, the next line throws, and the catch below logs it.
            XmlElement rootElem = xmlDoc != null ? xmlDoc.FirstChild as XmlElement : null;
            XmlNodeList rootList = rootElem.ChildNodes;
            if (null == rootList)
                return;
            for (int i = 0; i < rootList.Count; ++i)
            {
                XmlElement emotionElem = rootList.Item(i) as XmlElement;
                string _index = CMiscHelp.GetXmlElemString(emotionElem, "index");
                string _name = CMiscHelp.GetXmlElemString(emotionElem, "name");
                // int.Parse throws on a missing or non-numeric emotionLevel, which ends the load
                // at that row.
                int _emotionLevel = int.Parse(CMiscHelp.GetXmlElemString(emotionElem, "emotionLevel"));

                this.emotionUnit = new EmotionUnit();
                this.emotionUnit.Init(_emotionLevel, _index, _name);
                XmlNodeList animNodelist = emotionElem.ChildNodes;
                if (null != animNodelist)
                {
                    // Each emotion element's children are parsed as its animation frames.
                    this.emotionUnit.ParseAnimList(animNodelist);
                }

                m_emotionConfig.Add(_index, this.emotionUnit);
            }
        }
        catch (Exception e)
        {
            IHelp.GetLogManager().Log("[Error]: Emotion Config =>" + e.Message);
        }
        finally
        {
            // Runs whether parsing succeeded or failed, releasing the cached asset for this path.
            IResourceManager.GetInstance().ClearCache(filepath);
            textAsset = null;
        }
    }
}

}
