/*
 * Holds the server settings for the current main package and lets a runtime proxy override them.
 * The single instance, built on the first GetInstance call, copies the serverIP resource entry
 * named after CGameSetting.MainPackage into m_prop. SetURLProxy can then build m_propProxy,
 * rewriting the hosts of configured web and CDN URLs. Lookups try m_propProxy, then CServerChoice,
 * then the plugin config with m_prop's value as the fallback.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Logic;
using System.Xml;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Net
{
    public class CNetServerConfig
    {
        public bool IsValidProxy()
        {
            if (m_propProxy != null && m_propProxy.GetCount() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Swaps the host of oldURL, meaning the text after the scheme prefix up to the next '/' or
        /// the end, for newURL. An http URL with host H and path /p becomes the http prefix, then
        /// newURL, then /p. Empty input, or a scheme other than http, https or ftp, gives an empty
        /// string.
        /// </summary>
        static public string ReplaceServerURL(string oldURL, string newURL)
        {
            string newValue = "";
            if (string.IsNullOrEmpty(oldURL) || string.IsNullOrEmpty(newURL))
            {
                return newValue;
            }
            int nHeadSize = 0;
            // https must be tested before http, because http is also a prefix of https. These
            // tests are case-sensitive.
            if (oldURL.StartsWith("https"))
            {
                nHeadSize = "https://".Length;
            }
            else if (oldURL.StartsWith("http"))
            {
                nHeadSize = "http://".Length;
            }
            else if (oldURL.StartsWith("ftp"))
            {
                nHeadSize = "ftp://".Length;
            }
            if (nHeadSize > 0)
            {
                int nEndIndex = oldURL.IndexOf('/', nHeadSize);
                if (nEndIndex < 0)
                {
                    nEndIndex = oldURL.Length;
                }
                // Replace swaps every occurrence of the host text in oldURL, not just the first
                // one.
                newValue = oldURL.Replace(oldURL.Substring(nHeadSize, nEndIndex - nHeadSize), newURL);
            }
            return newValue;
        }

        /// <summary>
        /// Cuts original before the first exceptChar, so "ab;cd" with ';' gives "ab". Without that
        /// char it returns original, and null or empty input gives an empty string.
        /// </summary>
        static public string RemoveSpecialChar(string original, char exceptChar)
        {
            string newValue = "";
            if (string.IsNullOrEmpty(original))
            {
                return newValue;
            }
            int nIndex = original.IndexOf(exceptChar);
            if (nIndex < 0)
            {
                return original;
            }
            else
            {
                return original.Remove(nIndex);
            }
        }

        /// <summary>
        /// Expects, in order: logic server IP, port, web site, CDN URL, SDK URL, logic server ID,
        /// environment, and an optional resource version config. m_propProxy is cleared first, so a
        /// null array or a count other than 7 or 8 leaves no proxy. Entries are cut at any newline
        /// after their first character, inside the caller's own array.
        /// </summary>
        public void SetURLProxy(string[] proxyAll)
        {
            m_propProxy = null;
            if (proxyAll == null || (proxyAll.Length != 7 && proxyAll.Length != 8))
            {
                return;
            }
            int i, nIndex;
            for (i = 0; i < proxyAll.Length; ++i)
            {
                nIndex = proxyAll[i].IndexOf('\n');
                if (nIndex > 0)
                {
                    proxyAll[i] = proxyAll[i].Remove(nIndex);
                    if (string.IsNullOrEmpty(proxyAll[i]))
                    {
                        return;
                    }
                }
            }
            string webSite = proxyAll[2];
            string urlCDN = proxyAll[3];
            string sdkUrl = proxyAll[4];
            // 更新乐逗SDK相关的URL
            UnityEngine.GameObject apiObject = UnityEngine.GameObject.Find("prironorApi");
            CPriroNorApi api = apiObject != null ? apiObject.GetComponent<CPriroNorApi>() : null;
            if (api != null && api.IsEnable())
            {
                api.SetSDKUrl(sdkUrl);
                api.SetPhotoPostUrl(webSite);
            }
            m_propProxy = new CDataProperty();
 
            m_propProxy.Add("logicServerIP", proxyAll[0]);
            int nPort = 2001;
            // nPort starts at 2001 and is passed by ref, so it keeps 2001 unless CMiscHelp.ToInt
            // writes to it.
            CMiscHelp.ToInt(proxyAll[1], ref nPort);
            m_propProxy.Add("logicServerPort", nPort);
            m_propProxy.Add("logicServerID", proxyAll[5]);
            m_propProxy.Add("serverEnviroment", proxyAll[6]);
            if (proxyAll.Length == 8)
            {
                m_propProxy.Add("resServerVersionCfg", proxyAll[7]);
            }

            // Web keys present in m_prop get their URL with the host replaced by webSite. The new
            // set holds only the logic server entries so far, so GetConfigString takes the base
            // URL from CServerChoice, the plugin config or m_prop. An empty rewrite adds nothing,
            // and the key then falls back to those sources.
            List<string> listSubWebSite = new List<string>();
            listSubWebSite.Add("webServerPost");
            listSubWebSite.Add("webServerGet");
            listSubWebSite.Add("webLoginBroadCast");
            listSubWebSite.Add("appVersionRequest");
            int i2;
            string key, value;
            for (i2 = 0; i2 < listSubWebSite.Count; ++i2)
            {
                key = listSubWebSite[i2];
                if (m_prop.Exist(key))
                {
                    value = ReplaceServerURL(GetConfigString(key, ""), webSite);
                    if (!string.IsNullOrEmpty(value))
                    {
                        m_propProxy.Add(key, value);
                    }
                }
            }

            List<string> listSubCdnWebSiteCfg = new List<string>();
            listSubCdnWebSiteCfg.Add("webLoginBroadCastRealUrl");
            listSubCdnWebSiteCfg.Add("resServerAndroid");
            listSubCdnWebSiteCfg.Add("appVersionUpdate");
            listSubCdnWebSiteCfg.Add("serverListURL");
            if (!string.IsNullOrEmpty(urlCDN))
            {
                bool bDirectCDN = false;
                string cdnWebSite = urlCDN;
                // cdnWebSite keeps the text before the first ';'. When a scheme is found, it is
                // then cut down to the host, so an https value with host H, a path and a ';'
                // suffix leaves just H. Without a scheme, the whole pre-';' text serves as the
                // host.
                int nEndIndex = cdnWebSite.IndexOf(';');
                if (nEndIndex > 0)
                {
                    cdnWebSite = cdnWebSite.Substring(0, nEndIndex);
                }
                // The scheme is detected on the lowercased full urlCDN, while the prefix is
                // removed from cdnWebSite.
                string toLower = urlCDN.ToLower();
                bool isHttps = false, isHttp = false, isFTP = false;
                if (toLower.StartsWith("https"))
                {
                    isHttps = true;
                }
                else if (toLower.StartsWith("http"))
                {
                    isHttp = true;
                }
                else if (toLower.StartsWith("ftp"))
                {
                    isFTP = true;
                }

                if (isHttps || isHttp || isFTP)
                {
                    bDirectCDN = true;
                    if (isHttps)
                    {
                        cdnWebSite = cdnWebSite.Substring("https://".Length, cdnWebSite.Length - "https://".Length);
                    }
                    else if (isHttp)
                    {
                        cdnWebSite = cdnWebSite.Substring("http://".Length, cdnWebSite.Length - "http://".Length);
                    }
                    else
                    {
                        cdnWebSite = cdnWebSite.Substring("ftp://".Length, cdnWebSite.Length - "ftp://".Length);
                    }

                    nEndIndex = cdnWebSite.IndexOf('/');
                    if (nEndIndex > 0)
                    {
                        cdnWebSite = cdnWebSite.Substring(0, nEndIndex);
                    }
                }
                for (i2 = 0; i2 < listSubCdnWebSiteCfg.Count; ++i2)
                {
                    key = listSubCdnWebSiteCfg[i2];
                    if (m_prop.Exist(key))
                    {
                        // When the CDN value has a scheme, resServerAndroid takes urlCDN whole,
                        // path and ';' suffix included. The other keys only get their host
                        // replaced.
                        if (String.Compare("resServerAndroid", key) == 0 && bDirectCDN != false)
                        {
                            m_propProxy.Add(key, urlCDN);
                        }
                        else
                        {
                            value = ReplaceServerURL(GetConfigString(key, ""), cdnWebSite);
                            if (!string.IsNullOrEmpty(value))
                            {
                                m_propProxy.Add(key, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The proxy wins over CServerChoice, and both win over the plugin config, which gets
        /// m_prop's value or defaultVal as its own default. GetConfigInt follows the same order.
        /// </summary>
        public string GetConfigString(string key, string defaultVal)
        {
            if (m_propProxy != null && m_propProxy.Exist(key))
            {
                return m_propProxy.GetWideStr(key, defaultVal);
            }
            else if (CServerChoice.GetInstance().Exist(key))
            {
                return CServerChoice.GetInstance().GetConfigInfo(key, defaultVal);
            }
            return CPluginConfig.getInstance().GetConfigString(key, m_prop.GetWideStr(key, defaultVal));
        }

        public int GetConfigInt(string key, int defaultVal)
        {
            if (m_propProxy != null && m_propProxy.Exist(key))
            {
                return m_propProxy.GetInt(key, defaultVal);
            }
            else if (CServerChoice.GetInstance().Exist(key))
            {
                return CServerChoice.GetInstance().GetConfigInfo(key, defaultVal);
            }
            return CPluginConfig.getInstance().GetConfigInt(key, m_prop.GetInt(key, defaultVal));
        }

        public string GetCurSetting()
        {
            return m_Setting;
        }

        /// <summary>
        /// Loads settings once, through GetInstance. The resource must have a root element as its
        /// first node, whose child elements carry name attributes; the child named m_Setting is
        /// read into m_prop. Exceptions, such as a missing resource leaving textAsset null, are
        /// logged, and the asset is unloaded in every case.
        /// </summary>
        private CNetServerConfig()
        {
            m_propProxy = null;
            m_prop = new CDataProperty();
            m_Setting = CGameSetting.GetInstance().MainPackage;
            string path = string.Empty;
            path = "GameSetting/serverIP";
            var textAsset = UnityEngine.Resources.Load(path) as UnityEngine.TextAsset;
            XmlDocument doc = new XmlDocument();
            bool bFind = false;
            try
            {

                doc.LoadXml(textAsset.text);
                // If an XML declaration or comment comes before the root, FirstChild is not an
                // element, the as-cast gives null and nothing loads.
                XmlElement ServerIP = doc != null ? doc.FirstChild as XmlElement : null;
                if (ServerIP != null)
                {
                    XmlNodeList serverList = ServerIP != null ? ServerIP.ChildNodes : null;
                    if (serverList == null || serverList.Count == 0)
                    {
                        // Returning here still runs the finally block but skips the
                        // noServerSetting log.
                        return;
                    }
                    // CheckLinkConfig only decides whether to log a mismatch; the loop below
                    // searches again to load the entry.
                    if (!CheckLinkConfig(serverList) && !string.IsNullOrEmpty(m_Setting))
                    {
                        string ServerLog = string.Format("[Error] Setting.xml => {0}", m_Setting);
                        UnityEngine.Debug.LogError(ServerLog);
                        IHelp.GetLogManager().LogFile(ServerLog);
                    }
                    for (int i = 0; i < serverList.Count; ++i)
                    {
                        // The direct cast requires every child to be an element. Any other node
                        // type throws, and the catch logs it and ends the search.
                        XmlElement server = (XmlElement)serverList[i];
                        if (server != null)
                        {
                            string strName = server.GetAttribute("name");
                            if (String.Compare(strName, m_Setting) == 0)
                            {
                                m_prop.DeserialFromXml(server);
                                bFind = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string ServerLog = e.Message;
                UnityEngine.Debug.LogError(ServerLog);
                IHelp.GetLogManager().LogFile(ServerLog);
            }
            finally
            {
                UnityEngine.Resources.UnloadAsset(textAsset);
                textAsset = null;
                doc = null;
            }
            if (bFind == false)
            {
                UnityEngine.Debug.LogError("[Error] => noServerSetting");
            }
        }

        /// <summary>
        /// Returns true when a child element's name equals m_Setting, and false for an empty list
        /// or an empty setting. It uses the same direct cast as the constructor.
        /// </summary>
        bool CheckLinkConfig(XmlNodeList children)
        {
            bool result = false;
            if (children == null || children.Count == 0)
            {
                return result;
            }
            if (!string.IsNullOrEmpty(m_Setting))
            {
                for (int i = 0; i < children.Count; i++)
                {
                    XmlElement item = (XmlElement)children[i];
                    if (item != null)
                    {
                        string strName = item.GetAttribute("name");
                        if (String.Compare(strName, m_Setting) == 0)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// m_propProxy is reset to null at the start of each SetURLProxy call and, once that call
        /// accepts a list, takes precedence over m_prop in lookups.
        /// </summary>
        CDataProperty m_prop;
        CDataProperty m_propProxy;
        string m_Setting;

        static CNetServerConfig s_Instance;
        static public CNetServerConfig GetInstance()
        {
            if (s_Instance != null)
            {
                return s_Instance;
            }
            s_Instance = new CNetServerConfig();
            return s_Instance;
        }

    }
}
