/*
 * Keeps the list of selectable game servers and derives a small set of connection settings for
 * whichever one is selected. A packed server list rebuilds the entries and a packed state list
 * updates their states; after either, the list is re-sorted, the selection is checked and the
 * cached settings are rewritten before IsServerInfoChanged is raised. Changing selectedServerID
 * likewise rewrites that cache, which Exist and GetConfigInfo then read, except that the integer
 * port lookup reads the selected entry itself. All of this state lives in one lazily created
 * shared instance.
 */
using System;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
namespace ZaldaDor.Logic
{
    /// <summary>
    /// Plain record for one server; the constructor gives port 2001 and MAX for both state and
    /// label until real values arrive.
    /// </summary>
    public class ServerInfo
    {
        public string ID;
        public string Name;
        public string GameServerIP;
        public int GameServerPort;
        public string WebServerIPAndPort;
        public string ServerEnviroment;
        public ServerState State;
        public ServerLabel Label;

        public ServerInfo()
        {
            ID = "";
            Name = "";
            GameServerIP = "";
            GameServerPort = 2001;
            WebServerIPAndPort = "";
            ServerEnviroment = "";
            State = ServerState.MAX;
            Label = ServerLabel.MAX;
        }
    };

    public class CServerChoice
    {
        public int GetServerCount()
        {
            return m_ListOfServerInfo.Count;
        }

        public ServerInfo GetServerInfoByIndex(int index)
        {
            int count = GetServerCount();
            if (index < 0 || index >= count)
                return null;

            return m_ListOfServerInfo[index];
        }

        public void AddServerInfo(string serverID, string name,
            string gameServerIP, int gameServerPort,
            string webServerIPAndPort, string enviromentSign, ServerState state, ServerLabel label)
        {
            // Entries are matched by ID, so this is an upsert: a known ID has every other field
            // overwritten in place and keeps its list position until the next sort. An empty or
            // null ID never matches, so each such call appends a new entry.
            ServerInfo serverInfo = _GetServerInfoByID(serverID);
            if (null == serverInfo)
            {
                serverInfo = new ServerInfo();
                serverInfo.ID = serverID;
                serverInfo.Name = name;
                serverInfo.GameServerIP = gameServerIP;
                serverInfo.GameServerPort = gameServerPort;
                serverInfo.WebServerIPAndPort = webServerIPAndPort;
                serverInfo.ServerEnviroment = enviromentSign;
                serverInfo.State = state;
                serverInfo.Label = label;

                m_ListOfServerInfo.Add(serverInfo);
            }
            else
            {
                serverInfo.Name = name;
                serverInfo.GameServerIP = gameServerIP;
                serverInfo.GameServerPort = gameServerPort;
                serverInfo.WebServerIPAndPort = webServerIPAndPort;
                serverInfo.ServerEnviroment = enviromentSign;
                serverInfo.State = state;
                serverInfo.Label = label;
            }
        }

        /// <summary>
        /// Replaces the whole list, and element 0 is skipped. Each later element is
        /// "id;name;label;host:port;web;environment". Elements with fewer than six fields are
        /// dropped. Example: "7;Alpha;1;host:2001;web;env" gives ID "7", label NEW and port 2001.
        /// Fewer than two elements leaves the current list untouched.
        /// </summary>
        public void DeserialServerListInfo(string[] packedServerList)
        {
            if (null == packedServerList || packedServerList.Length < 2)
                return;

            m_ListOfServerInfo.Clear();

            int len = packedServerList.Length;
            for (int i = 1; i < len; i++)
            {
                string packedInfo = packedServerList[i];
                if (string.IsNullOrEmpty(packedInfo))
                    continue;

                // Carriage returns are stripped so that lines split from CRLF text do not leave a
                // trailing '\r' in the last field.
                packedInfo = ZaldaDor.Net.CNetServerConfig.RemoveSpecialChar(packedInfo, '\r');
                string[] ips = packedInfo.Split(';');
                if (ips.Length >= 6)
                {
                    string id = ips[0];
                    // _GetIP and _GetPort split this field at its last colon; a field with no
                    // colon keeps the whole text as the IP and gets port -1.
                    string gameServerIP = _GetIP(ips[3]);
                    int gameServerPort = _GetPort(ips[3]);
                    string webServerIP = ips[4];
                    string enviromentSign = ips[5];

                    AddServerInfo(id, ips[1], gameServerIP,
                        gameServerPort, webServerIP, enviromentSign,
                        ServerState.MAX, (ServerLabel)Convert.ToInt32(ips[2]));
                }
            }

            // Every entry was just added with state MAX, so at this point the sort orders by label
            // only.
            m_ListOfServerInfo.Sort(_SortFunctor);
            _RefreshServerCacheAll();
            IsServerInfoChanged = true;
        }

        /// <summary>
        /// Unlike the list update this never clears or adds entries: each "id;state" element after
        /// the first sets the state of a server already known by that ID, and unknown IDs are
        /// skipped. Example: "7;2" sets server 7's State to the enum value 2.
        /// </summary>
        public void DeserialServerStateInfo(string[] packedServerState)
        {
            if (null == packedServerState || packedServerState.Length < 2)
                return;

            int len = packedServerState.Length;
            for (int i = 1; i < len; i++)
            {
                string packedInfo = packedServerState[i];
                if (string.IsNullOrEmpty(packedInfo))
                    continue;

                packedInfo = ZaldaDor.Net.CNetServerConfig.RemoveSpecialChar(packedInfo, '\r');
                string[] states = packedInfo.Split(';');
                if (states.Length >= 2)
                {
                    string id = states[0];
                    ServerInfo serverInfo = _GetServerInfoByID(id);
                    if (null != serverInfo)
                    {
                        serverInfo.State = (ServerState)Convert.ToInt32(states[1]);
                    }
                }
            }

            // Re-sorting here lets the new states break ties between servers that share a label.
            m_ListOfServerInfo.Sort(_SortFunctor);
            _RefreshServerCacheAll();
            IsServerInfoChanged = true;
        }
        public bool Exist(string configKey)
        {
            return m_PublicConfig.Exist(configKey);
        }

        public string GetConfigInfo(string configKey, string defaultVal)
        {
            return m_PublicConfig.GetWideStr(configKey, defaultVal);
        }

        /// <summary>
        /// "logicServerPort" bypasses the cache and comes from the selected entry, falling back to
        /// defaultVal when nothing is selected or the ID is unknown; every other key, and the
        /// string overload for all keys, read the cached settings.
        /// </summary>
        public int GetConfigInfo(string configKey, int defaultVal)
        {
            if ("logicServerPort" == configKey)
            {
                ServerInfo info = _GetServerInfoByID(selectedServerID);
                if (null == info)
                    return defaultVal;

                return info.GameServerPort;
            }

            return m_PublicConfig.GetInt(configKey, defaultVal);
        }

        public string selectedServerID
        {
            get { return m_selectedServerID; }
            set
            {
                // The cache is rebuilt only on a real change, which also ends the recursion when
                // _RefreshServerCacheAll assigns this property itself.
                if (m_selectedServerID != value)
                {
                    m_selectedServerID = value;
                    _RefreshServerCacheAll();
                }
            }
        }

        public string selectedServerName
        {
            get
            {
                // With no selection the name comes from CMiscConfig's "defaultServerName" setting;
                // a selection that is not in the list gives an empty string instead.
                if (string.IsNullOrEmpty(selectedServerID))
                    return defaultServerName;

                ServerInfo info = _GetServerInfoByID(selectedServerID);
                if (null == info)
                    return "";

                return info.Name;
            }
        }

        public bool IsSelectionChanged
        {
            get;
            set;
        }

        public bool IsServerInfoChanged
        {
            get;
            set;
        }

        public bool IsFirstTimeLinked
        {
            get;
            set;
        }

        public bool IsWaitForRegisterAccount
        {
            get;
            set;
        }

        public static string defaultServerName
        {
            get
            {
                return CMiscConfig.GetInstance().GetValue("defaultServerName", "全民乐舞送审服");
            }
        }

        /// <summary>
        /// Created on the first call and shared afterwards; the private constructor makes this the
        /// only way to obtain an instance.
        /// </summary>
        public static CServerChoice GetInstance()
        {
            if (null != s_Instance)
                return s_Instance;

            s_Instance = new CServerChoice();
            return s_Instance;
        }

        string _GetIP(string ipAndPort)
        {
            if (string.IsNullOrEmpty(ipAndPort))
                return "";

            // LastIndexOf keeps any earlier colons in the host part: "host:2001" gives "host", and
            // a text without a colon is returned whole.
            int index = ipAndPort.LastIndexOf(':');
            if (index < 0)
                return ipAndPort;

            return ipAndPort.Substring(0, index);
        }

        int _GetPort(string ipAndPort)
        {
            if (string.IsNullOrEmpty(ipAndPort))
                return -1;

            int index = ipAndPort.LastIndexOf(':');
            if (index < 0)
                return -1;

            // "host:2001" gives 2001; "host:" or a text without a colon gives -1, and a
            // non-numeric port makes Convert.ToInt32 throw.
            string portString = ipAndPort.Substring(index + 1);
            if (string.IsNullOrEmpty(portString))
                return -1;

            return Convert.ToInt32(portString);
        }

        void _RefreshServerCacheAll()
        {
            // With no servers the cache is cleared and no new selection is made.
            if (GetServerCount() <= 0)
            {
                m_PublicConfig.Clear();
                return;
            }

            ServerInfo info = _GetServerInfoByID(selectedServerID);
            if (null == info)
            {
                // A selection missing from the list falls back to the first server labelled NEW,
                // else to the first entry of the sorted list, since the MAX label is handled as
                // "index 0".
                info = _GetServerInfoByLabel(ServerLabel.NEW);
                if (null == info)
                    info = _GetServerInfoByLabel(ServerLabel.MAX);

                // Assigning through the property rebuilds the cache inside the setter for the new
                // ID; the writes below then repeat it with the same values.
                selectedServerID = (null != info) ? info.ID : "";
            }

            if (null != info)
            {
                // The IP, port, ID and environment are stored as given; the two web keys are
                // rewritten from configured URLs by _RefreshServerCache.
                _RefreshServerCache("logicServerIP", info.GameServerIP);
                _RefreshServerCache("logicServerPort", info.GameServerPort.ToString());
                _RefreshServerCache("logicServerID", selectedServerID);
                _RefreshServerCache("webServerPost", info.WebServerIPAndPort);
                _RefreshServerCache("webServerGet", info.WebServerIPAndPort);
                _RefreshServerCache("serverEnviroment", info.ServerEnviroment);
            }
        }

        void _RefreshServerCache(string serverKey, string newVal)
        {
            switch (serverKey)
            {
                case "logicServerIP":
                case "logicServerPort":
                case "logicServerID":
                case "serverEnviroment":
                    {
                        m_PublicConfig.Add(serverKey, newVal);
                        return;
                    }
                case "webServerPost":
                case "webServerGet":
                case "webLoginBroadCast":
                    break;
                // Any other key is ignored and changes nothing.
                default:
                    return;
            }

            // Web keys start from the URL configured in CNetServerConfig and have their server
            // part replaced with newVal through ReplaceServerURL; if no URL is configured for the
            // key, the cached value is left as it was.
            string originalVal = ZaldaDor.Net.CNetServerConfig.GetInstance().GetConfigString(serverKey, "");
            if (!string.IsNullOrEmpty(originalVal))
            {
                m_PublicConfig.Add(serverKey, ZaldaDor.Net.CNetServerConfig.ReplaceServerURL(originalVal, newVal));
            }
        }

        ServerInfo _GetServerInfoByID(string serverID)
        {
            if (string.IsNullOrEmpty(serverID))
                return null;

            int curCount = GetServerCount();
            for (int i = 0; i < curCount; i++)
            {
                ServerInfo curInfo = GetServerInfoByIndex(i);
                // Linear scan returning the first entry whose ID compares equal with CompareTo.
                if (null != curInfo && curInfo.ID.CompareTo(serverID) == 0)
                    return curInfo;
            }

            return null;
        }

        ServerInfo _GetServerInfoByLabel(ServerLabel label)
        {
            int count = GetServerCount();
            if (count <= 0)
                return null;

            // MAX does not search labels: it returns the head of the list, whatever its label.
            if (ServerLabel.MAX == label)
                return GetServerInfoByIndex(0);

            for (int i = 0; i < count; i++)
            {
                ServerInfo curInfo = GetServerInfoByIndex(i);
                if (null != curInfo && curInfo.Label == label)
                    return curInfo;
            }

            return null;
        }

        /// <summary>
        /// Order: null entries first, then ascending label, then ascending state, both compared by
        /// enum value. Equal pairs return 0, and List.Sort is not stable, so their relative order
        /// after sorting is not guaranteed.
        /// </summary>
        int _SortFunctor(ServerInfo lth, ServerInfo rth)
        {
            if (null == lth)
            {
                if (null == rth)
                    return 0;

                return -1;
            }
            if (null == rth)
                return 1;

            ServerLabel lthL = lth.Label;
            ServerLabel rthL = rth.Label;
            if (lthL != rthL)
            {
                if (lthL < rthL)
                    return -1;

                return 1;
            }

            ServerState lthS = lth.State;
            ServerState rthS = rth.State;
            if (lthS != rthS)
            {
                if (lthS < rthS)
                    return -1;

                return 1;
            }

            return 0;
        }

        private CServerChoice()
        {
            m_selectedServerID = "";
            m_ListOfServerInfo = new List<ServerInfo>();
            m_PublicConfig = new CDataProperty();
            IsSelectionChanged = true;
        }

        private string m_selectedServerID;
        private List<ServerInfo> m_ListOfServerInfo;
        private CDataProperty m_PublicConfig;
        private static CServerChoice s_Instance = null;
    }; // class
} // namespace ZaldaDor.Logic
