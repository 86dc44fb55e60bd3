/*
 * Loads page tip texts from an XML config into a dictionary keyed by page ID, or by page ID * 1000
 * + sub-ID for nested entries. PageTipsConfig parses each element into a PageTipsData and resolves
 * the title and comma-separated tip keys through CTextHelp. PageTipsManager looks up the entry for
 * a caller page and attaches the caller's visibility callback to it. It fires that callback with
 * true before opening PersonPage_PageTips, and with false after closing it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{
  public class PageTipsConfig : ITextBase
  {
    /// <summary>
    /// Tip entries keyed by the output of GetCombineKey.
    /// </summary>
    private Dictionary<int, PageTipsData> m_Data;

    private static PageTipsConfig s_Instance;

    public static PageTipsConfig GetInstance()
    {
      if (s_Instance == null)
      {
        s_Instance = new PageTipsConfig();
      }
      return s_Instance;
    }

    public PageTipsData GetTipInfo(enumPersonPage callerPage)
    {
      return GetTipInfo((int)callerPage);
    }

    /// <summary>
    /// The key comes from GetCombineKey, for example (12, 3) gives 12003; a missing key returns
    /// null.
    /// </summary>
    public PageTipsData GetTipInfo(params int[] keySet)
    {
      PageTipsData result = null;
      m_Data.TryGetValue(GetCombineKey(keySet), out result);
      return result;
    }

    /// <summary>
    /// Clears each entry before dropping it, so a PageTipsData still held by PageTipsManager also
    /// loses its text and callback.
    /// </summary>
    public override void Clear()
    {
      Dictionary<int, PageTipsData>.Enumerator iter = m_Data.GetEnumerator();
      while (iter.MoveNext())
      {
        iter.Current.Value.Clear();
      }

      m_Data.Clear();
    }

    protected override bool OnLoad(XmlElement rootNode, int userData)
    {
      if (null == rootNode)
      {
        return false;
      }

      try
      {
        XmlNodeList nodeList = rootNode.ChildNodes;
        for (int nodeIdx = 0; nodeIdx < nodeList.Count; ++nodeIdx)
        {
          XmlElement curElement = nodeList[nodeIdx] as XmlElement;
          if (null == curElement)
          {
            continue;
          }

          // Elements whose id reads as 1000, the value passed as the fallback, are skipped.
          int xmlTagKey = CMiscHelp.GetXmlElemInt(curElement, "id", 1000);
          if (1000 == xmlTagKey)
          {
            continue;
          }

          XmlNodeList subNodeList = curElement.ChildNodes;
          // An element with no child nodes at all is one tip keyed by its own id. Text or comment
          // children also count here and send the element to the nested branch. A later element
          // with the same key overwrites an earlier one.
          if (subNodeList.Count == 0) // 单级结构 <tag id="***"></tag>
          {
            PageTipsData tipsData = new PageTipsData();
            if (tipsData.DeserialFromXml(curElement))
            {
              m_Data[xmlTagKey] = tipsData;
            }
          }
          else
          {
            // Each child element becomes a tip keyed id * 1000 + child id; for example, id 5 with
            // child id 2 gives 5002, and a child id read as the fallback 0 gives 5000.
            for (int subIdx = 0; subIdx < subNodeList.Count; ++subIdx)
            {
              XmlElement subElement = subNodeList[subIdx] as XmlElement;
              if (null == subElement)
              {
                continue;
              }

              PageTipsData tipsData = new PageTipsData();
              if (tipsData.DeserialFromXml(subElement))
              {
                int subTagKey = CMiscHelp.GetXmlElemInt(subElement, "id", 0);
                m_Data[GetCombineKey(xmlTagKey, subTagKey)] = tipsData;
              }
            }
          }
        }

        return true;

      }
      catch (Exception ex)
      {
        // Parse errors are logged and the load reports false; entries added before the error stay
        // in m_Data.
        IHelp.GetLogManager().LogFile(ex.Message);
      }

      return false;
    }
    /// <summary>
    /// A single key is used as is, and two keys combine as first * 1000 + second. Null or any other
    /// count gives 0.
    /// </summary>
    private int GetCombineKey(params int[] keySet)
    {
      if (null == keySet)
      {
        return 0;
      }

      switch (keySet.Length)
      {
        case 1:
          {
            return keySet[0];
          }
        case 2:
          {
            return (keySet[0] * 1000) + keySet[1];
          }
      }
      return 0;
    }

    private PageTipsConfig()
    {
      m_Data = new Dictionary<int, PageTipsData>();
      // Registers the config load through the base class; m_Data stays empty until entries are
      // loaded.
      PushTask("text/pageTipsCfg", 0);
    }
  }

  /// <summary>
  /// One tip entry: title text, the list of tip lines, and the callback told when the tips page
  /// shows or hides.
  /// </summary>
  public class PageTipsData
  {
    public string title;
    public List<string> tipContent;
    public OnTipsWndVisibleChanged cbVisibleChanged;

    public PageTipsData()
    {
      title = "";
      tipContent = new List<string>();
      cbVisibleChanged = null;
    }

    public void Clear()
    {
      title = "";
      tipContent.Clear();
      cbVisibleChanged = null;
    }

    /// <summary>
    /// Returns true for any non-null element. Lines are appended, so calling it twice on one object
    /// duplicates them, and an empty tipContent attribute adds nothing.
    /// </summary>
    public bool DeserialFromXml(XmlElement root)
    {
      if (null == root)
      {
        return false;
      }

      // The XML holds text keys; CTextHelp turns each key into display text.
      string strTitle = CMiscHelp.GetXmlElemString(root, "title", "");
      title = CTextHelp.GetInstance().GetText(strTitle);

      string strSet = CMiscHelp.GetXmlElemString(root, "tipContent", "");
      string[] tipSet = null;
      if (false == string.IsNullOrEmpty(strSet))
      {
        tipSet = strSet.Split(',');
      }

      if (null != tipSet)
      {
        for (int i = 0; i < tipSet.Length; ++i)
        {
          tipContent.Add(CTextHelp.GetInstance().GetText(tipSet[i]));
        }
      }

      return true;
    }
  }

  /// <summary>
  /// Singleton that selects the tip entry for a page and opens or closes the tips window.
  /// </summary>
  public class PageTipsManager : IMonoCtrllor
  {
    private PageTipsData m_Data;

    private static PageTipsManager s_instance;

    public static PageTipsManager GetInstance()
    {
      if (s_instance == null)
      {
        s_instance = new PageTipsManager();
      }
      return s_instance;
    }

    /// <summary>
    /// Holds the same object that is stored in PageTipsConfig, so the callback set here stays on
    /// the config entry.
    /// </summary>
    public PageTipsData InformationContainer
    {
      get { return m_Data; }
      private set { m_Data = value; }
    }

    public void ShowTipWnd(enumPersonPage callerPage)
    {
      ShowTipWnd(callerPage, null);
    }

    public void ShowTipWnd(enumPersonPage callerPage, OnTipsWndVisibleChanged changeCallback)
    {
      // A page without a config entry leaves InformationContainer null, yet the tips page still
      // opens.
      InformationContainer = PageTipsConfig.GetInstance().GetTipInfo(callerPage);
      if (InformationContainer != null)
      {
        InformationContainer.cbVisibleChanged = changeCallback;
        if (InformationContainer.cbVisibleChanged != null)
        {
          InformationContainer.cbVisibleChanged(true);
        }
      }

      CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PageTips);
    }

    public void ShowTipWnd(enumPersonPage callerPage, int subPageKey, OnTipsWndVisibleChanged changeCallback)
    {
      // Looks up key callerPage * 1000 + subPageKey, which matches nested config entries.
      InformationContainer = PageTipsConfig.GetInstance().GetTipInfo((int)callerPage, subPageKey);
      if (InformationContainer != null)
      {
        InformationContainer.cbVisibleChanged = changeCallback;
        if (InformationContainer.cbVisibleChanged != null)
        {
          InformationContainer.cbVisibleChanged(true);
        }
      }

      CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PageTips);
    }

    /// <summary>
    /// Hides the page first, then fires the callback with false; if the last lookup found nothing,
    /// no callback runs.
    /// </summary>
    public void HideTipWnd()
    {
      CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_PageTips);

      if (InformationContainer != null && InformationContainer.cbVisibleChanged != null)
      {
        InformationContainer.cbVisibleChanged(false);
      }
    }

    private bool enableDrag = true;
    
    private PageTipsManager()
    {
      // Starts with an empty entry, so HideTipWnd called before any ShowTipWnd finds no callback.
      m_Data = new PageTipsData();
    }
  }
}
