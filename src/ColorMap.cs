/*
 * Maps lowercase color keys to hex color strings read from a localized XML config. The first
 * lookup that finds the map empty registers LoadCfg as a localization watcher and runs it once.
 * After that, the localization manager can call the same loader again to rebuild the map. Lookups
 * lowercase the key to match IDs that were lowercased at load, and they fall back to a
 * caller-supplied default.
 */
using UnityEngine;
using System.Collections.Generic;

using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Framework.Localization;

using System.Xml;
using System;

public static class ColorMap
{
    public static string GetColorValue(string colorKey)
    {
        // An empty default means an unknown key yields "" rather than null.
        return GetColorValue(colorKey, "");
    }

    public static string GetColorValue(string colorKey, string customDefaultValue)
    {
        // A null or empty key returns the default without touching the map, so it never triggers a
        // load.
        if (string.IsNullOrEmpty(colorKey))
            return customDefaultValue;
        // Loading is triggered only while the map holds no entries.
        if (s_ColorMap.Count == 0)
            _LoadConfig();
        // Stored IDs are lowercased in LoadCfg, so "Red", "RED" and "red" all find the entry
        // stored under "red".
        colorKey = colorKey.ToLower();
        string strResult = "";
        if (!s_ColorMap.TryGetValue(colorKey, out strResult))
            return customDefaultValue;
        return strResult;
    }
    private static void _LoadConfig()
    {
        // The watcher is registered before the first load, so the localization manager can invoke
        // the loader again later.
        CLocalizationManager.AddWatcher(LoadCfg);
        LoadCfg(null);
    }
    private static void LoadCfg(IEventBase evt)
    {
        string cfgPath = CLocalizationManager.GetLocalizePath("Config/colorMap");
        TextAsset textAsset = (TextAsset)IResourceManager.GetInstance().CreateResource(cfgPath, false);
        if (null == textAsset)
        {
            IHelp.GetLogManager().Log("[Error]:Can't Load " + cfgPath + " File!");
            return;
        }


        try
        {

            XmlNodeList textFontList = null;
            XmlDocument myDoc = new XmlDocument();
            myDoc.LoadXml(textAsset.text);
            XmlElement root = myDoc.DocumentElement;
            // A document without a root element leaves the existing map untouched.
            textFontList = root != null ? root.ChildNodes : null;
            if (null != textFontList)
            {
                // Clearing happens only after LoadXml has parsed the text, so malformed XML throws
                // before this point and the previous entries survive.
                s_ColorMap.Clear();

                int count = textFontList.Count;
                for (int i = 0; i < count; ++i)
                {
                    XmlElement subElem = textFontList.Item(i) as XmlElement;
                    if (null == subElem)
                        continue;


                    // A missing ID attribute becomes the empty string, so such entries are stored
                    // under the key "".
                    string strIndex = CMiscHelp.GetXmlElemString(subElem, "ID", string.Empty);
                    strIndex = strIndex.ToLower();

                    string strValue = "";
                    // A value attribute takes precedence over the factor attributes, and its text
                    // is stored as written.
                    if (subElem.HasAttribute("value"))
                    {
                        strValue = CMiscHelp.GetXmlElemString(subElem, "value", string.Empty);
                    }
                    else
                    {
                        int factorR = 0;
                        int factorG = 0;
                        int factorB = 0;
                        if (subElem.HasAttribute("factorR"))
                        {
                            factorR = CMiscHelp.GetXmlElemInt(subElem, "factorR", 0);
                        }
                        if (subElem.HasAttribute("factorG"))
                        {
                            factorG = CMiscHelp.GetXmlElemInt(subElem, "factorG", 0);
                        }
                        if (subElem.HasAttribute("factorB"))
                        {
                            factorB = CMiscHelp.GetXmlElemInt(subElem, "factorB", 0);
                        }
                        // Each channel is formatted as at least two uppercase hex digits. For
                        // example, factorR=255, factorG=128 and factorB=0 give "FF8000", and an
                        // element with no factors gives "000000".
                        strValue = factorR.ToString("X02") + factorG.ToString("X02") + factorB.ToString("X02");
                    }

                    // An empty value is skipped, and a repeated ID overwrites the earlier one, so
                    // the last one in the file wins.
                    if (!string.IsNullOrEmpty(strValue))
                        s_ColorMap[strIndex] = strValue;
                }
            }

        }
        catch (Exception e)
        {
            IHelp.GetLogManager().LogFile(e.Message);
        }
        finally
        {
            // The cached resource is released whether parsing succeeded or threw.
            IResourceManager.GetInstance().ClearCache(cfgPath);
        }
    }

    private static Dictionary<string, string> s_ColorMap = new Dictionary<string, string>();
}
