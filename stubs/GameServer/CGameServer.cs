// Stand-in for the game's servers, not the real ones: on 127.0.0.1 only, it answers the client's
// web look-ups over HTTP and the game protocol over TCP, each reply built from the request and
// the small in-memory state below. It never charges: store and billing answers are unpaid.
// To answer another message, add a method and register it in the constructor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;

public partial class CGameServer
{
    class CAccount
    {
        public string Secret;
        public long UserID;
        public string Name;
        public short Sex;
        // A new role starts with this gold and no diamonds; the diamonds it spends are counted.
        public long Gold = 1000;
        int m_Diamond;
        public int Diamond { get { return m_Diamond; } set { Spent += Math.Max(0, m_Diamond - value); m_Diamond = value; } }
        // Counted from the stand-in's start, for the top lists: diamonds spent, gifts received, its songs' scores, speaker and
        // horn lines sent.
        public long Spent, Charm, Score, Horns;
        public int Level = 1, Experience;
        // Energy ("Tili", up to MAX_ENERGY) and the energy purchases made (CGameServerLobby.cs).
        public int Energy = 20, EnergyBought;
        // The uses of the dance props (s_DanceProps) left to the role (CGameServerItems.cs).
        public int[] DancePropUses = { DANCE_PROP_USES, DANCE_PROP_USES, DANCE_PROP_USES };
    }

    class CQuestion
    {
        public int id;
        public string userId;
        public int type;
        public string content;
        public string createTime;
        public int status;
        public int isRead;
        public List<Dictionary<string, string>> chats = new List<Dictionary<string, string>>();
    }

    // Properties the server sends its objects with: index in this table, name, unit type.
    static readonly string[] s_PropNames = { "Name", "Sex", "Level", "Vip", "GCash", "DCash", "ConfigID", "Amount", "EquipState",
        "RoomName", "RoomPwd", "RoomHost", "RoomMainType", "RoomLvType", "MusicId", "MusicLevel", "StageModel", "PlayMode", "KeyMode", "State", "RoomId", "ReadyState", "ValidTime",
        "GuildId", "FruitGCash", "FruitScore", "EmbedGemId", "GuildContribute", "RoomHostId1", "RoomHostId2", "RoomHostName1", "RoomHostName2",
        "RoomHostSex1", "RoomHostSex2", "WatchNum", "WatchNumMax", "TeamId", "ModelID", "Fashion", "LoadState", "PosPoint",
        "IsPVEAward1", "Tili", "MaxTili", "BuyTiliCount", "BuyDay", "RemainHitCount", "RemainPerfCount", "RemainExpCount", "HeadPhoto" };
    static readonly byte[] s_PropTypes = { 5, 2, 2, 2, 6, 2, 2, 2, 2, 5, 5, 6, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 6, 6, 2, 2, 6, 6, 5, 5, 2, 2, 2, 2, 2, 2, 2, 2, 2,
        2, 2, 2, 2, 2, 2, 2, 2, 6 };

    TcpListener m_Tcp;
    TcpListener m_Http;
    Dictionary<short, Action<CServerLink, CWireReader>> m_Handlers = new Dictionary<short, Action<CServerLink, CWireReader>>();
    Dictionary<int, Action<CServerLink, List<object>>> m_CustomHandlers = new Dictionary<int, Action<CServerLink, List<object>>>();
    Dictionary<string, Func<Dictionary<string, string>, string>> m_WebHandlers = new Dictionary<string, Func<Dictionary<string, string>, string>>();

    Dictionary<string, CAccount> m_Accounts = new Dictionary<string, CAccount>();
    List<CServerLink> m_Links = new List<CServerLink>();
    List<CQuestion> m_Questions = new List<CQuestion>();
    // In the client's own form (Application.version): CAutoUpdate compares versions of as many parts.
    string m_AppVersion = "1.0";
    string m_Notice = "Welcome to the stand-in server.";
    // The activity posters the lobby shows on entering (logicActivityPic): their names, each a blank picture.
    static readonly string[] s_Posters = { "poster1.png", "poster2.png" };
    static readonly byte[] s_BlankPicture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
    // User ids run on across the stand-ins of one process, so a client that keeps data by user id
    // (tests run many stand-ins) never meets an old role's data under a new role.
    static long s_LastUserID = 10000;
    int m_NextQuestionID = 1;
    // A speaker or world line takes one of its prop from the bag, else costs this gold (as the cost boxes say).
    const int SPEAKER_PROP = 20001, WORLD_HORN_PROP = 20002, CHAT_LINE_GOLD = 10;
    // The world chat channel each role is in.
    const int WORLD_CHANNELS = 90;
    Dictionary<long, int> m_ChatChannels = new Dictionary<long, int>();

    public int TcpPort { get; private set; }
    public int HttpPort { get; private set; }

    public CGameServer()
    {
        m_Handlers[(short)enumC2S.CLIENT_REGISTER] = OnRegister;
        m_Handlers[(short)enumC2S.CLIENT_VALID_ACC] = OnValidAcc;
        m_Handlers[(short)enumC2S.CLIENT_LOGIN_DSKY] = OnValidPlatformAcc;
        m_Handlers[(short)enumC2S.CLIENT_LOGIN_GUEST] = OnValidPlatformAcc;
        m_Handlers[(short)enumC2S.CLIENT_LOGIN] = OnLogin;
        m_Handlers[(short)enumC2S.CLIENT_LOGIN_LOBBY] = OnLoginLobby;
        m_Handlers[(short)enumC2S.CLIENT_CREATE_ROLE] = OnCreateRole;
        m_Handlers[(short)enumC2S.CLIENT_Check_Name] = OnCheckName;
        m_Handlers[(short)enumC2S.CLIENT_RELINK] = OnRelink;
        m_Handlers[(short)enumC2S.CLIENT_BEAT_HEART] = (link, r) => { };
        m_Handlers[(short)enumC2S.CLIENT_CUSTOM] = OnCustom;

        m_CustomHandlers[1016] = (link, units) => OnChatPublic(link, units, CustomServer.CustomServer_CHAT_PUBLIC_RESULT, SPEAKER_PROP);
        m_CustomHandlers[1021] = (link, units) => OnChatPublic(link, units, CustomServer.CustomServer_TRUMPET_CHAT_RESULT, WORLD_HORN_PROP);
        m_CustomHandlers[1022] = OnChatPrivate;
        m_CustomHandlers[(int)CustomClient.CustomClient_ENTRY_CHNL] = OnEnterChannel;
        RegisterActivities();
        RegisterRewards();
        RegisterItems();
        RegisterTasks();
        RegisterWorkshop();
        RegisterMagic();
        RegisterLobby();
        RegisterGuilds();
        RegisterGuildManage();
        RegisterGuildBosses();
        RegisterRooms();
        RegisterStage();
        RegisterFriends();
        RegisterProfess();
        RegisterFamily();
        RegisterRanks();
        RegisterPve();
        RegisterQualifying();
        RegisterIdols();
        RegisterCouples();
        RegisterRedBags();
        RegisterMail();
        RegisterCards();
        RegisterPhotos();
        RegisterWishes();
        RegisterPets();
        RegisterLevelAwards();
        RegisterFruit();

        m_WebHandlers["/version"] = q => m_AppVersion;
        // The broadcast address (notice_N.html) names the notice's file; the posters' list is
        // activity_N.html under the web address (webServerGet), their pictures under /s/activity/.
        m_WebHandlers["/s/notice/notice_1.html"] = q => "notice.txt";
        m_WebHandlers["/s/notice/notice.txt"] = q => m_Notice;
        m_WebHandlers["/activity/activity_1.html"] = q => string.Join(",", s_Posters);
        m_WebHandlers["/serverlist"] = q => "list\n1;stand-in;" + (int)ZaldaDor.Logic.ServerLabel.NEW + ";127.0.0.1:" + TcpPort + ";127.0.0.1:" + HttpPort + ";t\n";
        m_WebHandlers["/serverstate"] = q => "state\n1;1\n";
        m_WebHandlers["/question/list"] = OnQuestionList;
        m_WebHandlers["/question/detail"] = OnQuestionDetail;
        m_WebHandlers["/question/add"] = OnQuestionAdd;
        m_WebHandlers["/question/reply"] = OnQuestionReply;
        m_WebHandlers["/question/delete"] = q => Result(1 == m_Questions.RemoveAll(x => x.id.ToString() == Get(q, "id")));
        m_WebHandlers["/question/signs"] = q => m_Questions.Exists(x => 1 == x.isRead && x.userId == Get(q, "userId")) ? "1" : "0";
        m_WebHandlers["/question/signsremove"] = OnQuestionSignsRemove;
    }

    /// <summary>
    /// Listens on 127.0.0.1; a port of 0 takes a free one (see TcpPort and HttpPort).
    /// </summary>
    public void Start(int tcpPort, int httpPort)
    {
        m_Tcp = new TcpListener(IPAddress.Loopback, tcpPort);
        m_Tcp.Start();
        TcpPort = ((IPEndPoint)m_Tcp.LocalEndpoint).Port;
        m_Http = new TcpListener(IPAddress.Loopback, httpPort);
        m_Http.Start();
        HttpPort = ((IPEndPoint)m_Http.LocalEndpoint).Port;
        Accept(m_Tcp, client =>
        {
            CServerLink link = new CServerLink(client);
            lock (this) { m_Links.Add(link); }
            link.Run(OnMessage);
            // Under the handlers' lock, as their leave: a link closing beside it saw the links half changed (a null one).
            lock (this) { m_Links.Remove(link); OnQualifyStop(link, null); LeaveRoom(link.UserID); }
        });
        Accept(m_Http, ServeHttp);
    }

    public void Stop()
    {
        m_Tcp.Stop();
        m_Http.Stop();
        CloseLinks();
    }

    /// <summary>
    /// Drops every client link, as a server does when it kicks or loses its players.
    /// </summary>
    public void CloseLinks()
    {
        lock (this)
        {
            foreach (CServerLink link in m_Links.ToArray())
            {
                link.Close();
            }
        }
    }

    static void Accept(TcpListener listener, Action<TcpClient> serve)
    {
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // A stopped listener throws (a socket error, or not listening): the loop ends.
            }
        }) { IsBackground = true }.Start();
    }

    void OnMessage(CServerLink link, byte[] body)
    {
        CWireReader r = new CWireReader(body);
        short id = r.Short();
        Action<CServerLink, CWireReader> handler;
        lock (this)
        {
            if (m_Handlers.TryGetValue(id, out handler))
            {
                handler(link, r);
            }
            else
            {
                Console.WriteLine("[GameServer] no handler for message " + id);
            }
        }
    }

    // A role's own entry of a per-role table, made empty the first time it is asked for.
    static T PerRole<T>(Dictionary<long, T> table, long userID) where T : new()
    {
        T entry;
        if (!table.TryGetValue(userID, out entry))
        {
            table[userID] = entry = new T();
        }
        return entry;
    }

    static CWireWriter Msg(enumS2C id)
    {
        return new CWireWriter((short)id);
    }

    #region game protocol
    void OnRegister(CServerLink link, CWireReader r)
    {
        string account = r.Str();
        string secret = r.Str();
        bool bFree = !m_Accounts.ContainsKey(account);
        if (bFree)
        {
            m_Accounts[account] = new CAccount { Secret = secret, UserID = System.Threading.Interlocked.Increment(ref s_LastUserID) };
        }
        link.Send(Msg(enumS2C.SERVER_REGISTER).Byte((byte)(bFree ? 0 : 1)));
    }

    /// <summary>
    /// Result 0 accepts; 1 is a wrong secret, 2 an unknown account.
    /// </summary>
    void OnValidAcc(CServerLink link, CWireReader r)
    {
        r.Int();
        string account = r.Str();
        string secret = r.Str();
        CAccount acc;
        byte result = !m_Accounts.TryGetValue(account, out acc) ? (byte)2 : acc.Secret != secret ? (byte)1 : (byte)0;
        link.Account = 0 == result ? account : null;
        link.Send(Msg(enumS2C.SERVER_VALID_ACC).Byte(result));
    }

    /// <summary>
    /// Platform and guest sign-in: the account is the platform's open id, made on first use;
    /// a sign-in without a session is refused (1).
    /// </summary>
    void OnValidPlatformAcc(CServerLink link, CWireReader r)
    {
        r.Int();
        string account = "open:" + r.Str();
        r.Str();
        bool bOk = r.Str().Length > 0;
        if (bOk && !m_Accounts.ContainsKey(account))
        {
            m_Accounts[account] = new CAccount { Secret = "", UserID = System.Threading.Interlocked.Increment(ref s_LastUserID) };
        }
        link.Account = bOk ? account : null;
        link.Send(Msg(enumS2C.SERVER_VALID_ACC).Byte((byte)(bOk ? 0 : 1)));
    }

    void OnLogin(CServerLink link, CWireReader r)
    {
        if (null == link.Account)
        {
            link.Send(Msg(enumS2C.SERVER_LOGIN).Byte(1).Long(0));
            return;
        }
        link.UserID = m_Accounts[link.Account].UserID;
        // An older link of the same user is put out: told the account logged in elsewhere (server
        // text 2), then dropped a moment later, so that the client reads the code before the drop.
        foreach (CServerLink old in m_Links.ToArray())
        {
            if (old != link && old.UserID == link.UserID)
            {
                old.UserID = 0;
                old.Account = null;
                old.Send(Msg(enumS2C.SERVER_ERROR_CODE).Int(2));
                System.Threading.Tasks.Task.Delay(1000).ContinueWith(t => old.Close());
                Console.WriteLine("[GameServer] user " + link.UserID + " logged in again: the older link is put out");
            }
        }
        link.Send(Msg(enumS2C.SERVER_LOGIN).Byte(0).Long(link.UserID));
    }

    void OnLoginLobby(CServerLink link, CWireReader r)
    {
        CAccount acc = FindUser(r.Long());
        if (null == acc || acc.UserID != link.UserID)
        {
            link.Send(Msg(enumS2C.SERVER_ERROR_CODE).Int(1));
        }
        else if (null == acc.Name)
        {
            link.Send(Msg(enumS2C.SERVER_FIRST_ENTRY));
        }
        else
        {
            EnterLobby(link, acc);
        }
    }

    void OnCreateRole(CServerLink link, CWireReader r)
    {
        CAccount acc = FindUser(r.Long());
        short sex = r.Short();
        r.Int();
        string name = r.Str();
        bool bTaken = null == acc || string.IsNullOrEmpty(name) || null != acc.Name || FindName(name);
        link.Send(Msg(enumS2C.SERVER_CREATE_ROLE).Byte((byte)(bTaken ? 1 : 0)));
        if (!bTaken)
        {
            acc.Name = name;
            acc.Sex = sex;
            EnterLobby(link, acc);
        }
    }

    /// <summary>
    /// Result 0 with the name when no role has it yet, 1 when it is taken or empty.
    /// </summary>
    void OnCheckName(CServerLink link, CWireReader r)
    {
        string name = r.Str();
        if (string.IsNullOrEmpty(name) || FindName(name))
        {
            link.Send(Msg(enumS2C.SERVER_Check_Name).Byte(1));
            return;
        }
        link.Send(Msg(enumS2C.SERVER_Check_Name).Byte(0).Str(name));
    }

    void OnRelink(CServerLink link, CWireReader r)
    {
        CAccount acc = FindUser(r.Long());
        if (null == acc)
        {
            link.Send(Msg(enumS2C.SERVER_ERROR_CODE).Int(1));
            return;
        }
        link.UserID = acc.UserID;
        link.Account = FindAccountName(acc);
        link.Send(Msg(enumS2C.SERVER_ITEM_RELINK).Int(0));
        Console.WriteLine("[GameServer] user " + acc.UserID + " relinked");
    }

    /// <summary>
    /// Property table, the player's own object, then the lobby entry.
    /// </summary>
    void EnterLobby(CServerLink link, CAccount acc)
    {
        CWireWriter table = Msg(enumS2C.SERVER_PROPERTY_TABLE).Short((short)s_PropNames.Length);
        for (int i = 0; i < s_PropNames.Length; ++i)
        {
            table.Str(s_PropNames[i]).Byte(s_PropTypes[i]);
        }
        link.Send(table);
        link.Send(Msg(enumS2C.SERVER_ADD_OBJECT).Long(acc.UserID).Short(1).Int(0)
            .Short(16).Short(0).Str(acc.Name).Short(1).Int(acc.Sex).Short(2).Int(acc.Level).Short(3).Int(0).Short(4).Long(acc.Gold).Short(5).Int(acc.Diamond)
            .Short((short)Array.IndexOf(s_PropNames, "GuildId")).Int(GuildOf(acc.UserID))
            .Short((short)Array.IndexOf(s_PropNames, "GuildContribute")).Int(Contribution(acc.UserID))
            .Short((short)Array.IndexOf(s_PropNames, "Fashion")).Int(Fashion(acc.UserID))
            .Short((short)Array.IndexOf(s_PropNames, "Tili")).Int(acc.Energy).Short((short)Array.IndexOf(s_PropNames, "MaxTili")).Int(MAX_ENERGY)
            .Short((short)Array.IndexOf(s_PropNames, "BuyTiliCount")).Int(acc.EnergyBought)
            .Short((short)Array.IndexOf(s_PropNames, s_DancePropUses[0])).Int(acc.DancePropUses[0])
            .Short((short)Array.IndexOf(s_PropNames, s_DancePropUses[1])).Int(acc.DancePropUses[1])
            .Short((short)Array.IndexOf(s_PropNames, s_DancePropUses[2])).Int(acc.DancePropUses[2])
            .Short((short)Array.IndexOf(s_PropNames, "HeadPhoto")).Long(HeadPhoto(acc.UserID)));
        link.Send(Msg(enumS2C.SERVER_LOGIN_LOBBY));
        LoginDays(acc.UserID).Add(DateTime.Today);
        SendTasks(link);
    }

    void OnCustom(CServerLink link, CWireReader r)
    {
        List<object> units = r.Units();
        Action<CServerLink, List<object>> handler;
        if (units.Count > 0 && (units[0] is int || units[0] is short || units[0] is ushort) && m_CustomHandlers.TryGetValue(Convert.ToInt32(units[0]), out handler))
        {
            handler(link, units);
        }
        else
        {
            Console.WriteLine("[GameServer] no handler for custom message " + (units.Count > 0 ? units[0] : "-"));
        }
    }

    /// <summary>
    /// Public chat and the world trumpet (text, the speaker's count of lines): paid with the
    /// channel's prop, else with gold; a speaker line goes to every player online, a world line to
    /// the roles in the sender's channel; the sender also gets the result (0 sent, 1 not sent, 2 cannot pay).
    /// </summary>
    void OnChatPublic(CServerLink link, List<object> units, CustomServer resultID, int prop)
    {
        CAccount acc = FindUser(link.UserID);
        if (null == acc || units.Count < 2 || !(units[1] is string))
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)resultID, 1));
            return;
        }
        int lines = Math.Max(1, Arg(units, 2));
        if (Owned(link.UserID, prop) >= lines)
        {
            TakeFromBag(link, prop, lines);
        }
        else if (acc.Gold >= (long)CHAT_LINE_GOLD * lines)
        {
            acc.Gold -= (long)CHAT_LINE_GOLD * lines;
            SendMoney(link, acc);
        }
        else
        {
            link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)resultID, 2));
            return;
        }
        acc.Horns += lines;
        // Slots as CCustomMsgProcChat.OnChatPublic stores them: red bag, sender id, name, sex,
        // VIP level, photo, status, member level, text, idol, robot.
        CWireWriter chat = Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CHAT_PUBLIC,
            0, acc.UserID, acc.Name, (int)acc.Sex, 0, HeadPhoto(acc.UserID), 0, 0, (string)units[1], 0, 0);
        // A world line is scene chat to the channel ("scene" and its number), as the voice SDK's channel.
        CServerLink[] links = m_Links.ToArray();
        if (WORLD_HORN_PROP == prop)
        {
            int channel;
            lock (m_ChatChannels)
            {
                m_ChatChannels.TryGetValue(link.UserID, out channel);
                links = Array.FindAll(links, l => m_ChatChannels.TryGetValue(l.UserID, out int c) && c == channel);
            }
            string info = CYunvaSDK.SerialUserInfo(HeadPhoto(acc.UserID), (int)acc.Sex, 0, 0, acc.Name, 0, acc.UserID);
            chat = Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CHAT_SCENE, acc.UserID, new CYunvaSDK.ChatContent(false,
                CYunvaSDK.CHAT_TYPE_SCENE + channel, CYunvaSDK.CHAT_MSG_TEXT, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), acc.UserID.ToString(), "", info, (string)units[1]).Serialize());
        }
        foreach (CServerLink other in links)
        {
            if (0 != other.UserID)
            {
                other.Send(chat);
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)resultID, 0));
    }

    /// <summary>
    /// Private chat: receiver id, the same as text, the serialised chat content. The receiver gets it if
    /// online and keeps it as a letter in its mailbox (unless it blocked the sender), the sender gets its copy.
    /// </summary>
    void OnChatPrivate(CServerLink link, List<object> units)
    {
        if (units.Count < 4 || !(units[1] is long) || !(units[3] is string))
        {
            return;
        }
        KeepLetter((long)units[1], link.UserID, (string)units[3]);
        foreach (CServerLink other in m_Links.ToArray())
        {
            if (other.UserID == (long)units[1])
            {
                other.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CHAT_PRIVATE_CALL, link.UserID, (string)units[3]));
            }
        }
        link.Send(Msg(enumS2C.SERVER_CUSTOM).Units((int)CustomServer.CustomServer_CHAT_PRIVATE_ME, (long)units[1], (string)units[3]));
    }

    /// <summary>
    /// Request: a world channel (1..90, 0 lets the server choose: the first). Answer: serial, the
    /// channel, result (0 in, 1 no such channel); then each role online in the channel it left and
    /// the one it entered gets that channel's count.
    /// </summary>
    void OnEnterChannel(CServerLink link, List<object> units)
    {
        int channel = 0 == Arg(units, 1) ? 1 : Arg(units, 1);
        if (channel < 1 || channel > WORLD_CHANNELS)
        {
            link.Send(Custom((int)CustomServer.CustomServer_ENTRY_CHAT_CHNL, 0, channel, 1));
            return;
        }
        int left;
        lock (m_ChatChannels)
        {
            m_ChatChannels.TryGetValue(link.UserID, out left);
            m_ChatChannels[link.UserID] = channel;
        }
        link.Send(Custom((int)CustomServer.CustomServer_ENTRY_CHAT_CHNL, 0, channel, 0));
        SendChannelCount(left);
        SendChannelCount(channel);
    }

    void SendChannelCount(int channel)
    {
        CServerLink[] links;
        lock (m_ChatChannels)
        {
            links = Array.FindAll(m_Links.ToArray(), l => m_ChatChannels.TryGetValue(l.UserID, out int c) && c == channel);
        }
        foreach (CServerLink l in links)
        {
            l.Send(Custom((int)CustomServer.CustomServer_PUMSGCHNL, channel, links.Length));
        }
    }

    CAccount FindUser(long userID)
    {
        foreach (CAccount acc in m_Accounts.Values)
        {
            if (acc.UserID == userID)
            {
                return acc;
            }
        }
        return null;
    }

    string FindAccountName(CAccount acc)
    {
        foreach (KeyValuePair<string, CAccount> kv in m_Accounts)
        {
            if (kv.Value == acc)
            {
                return kv.Key;
            }
        }
        return null;
    }

    bool FindName(string name)
    {
        foreach (CAccount acc in m_Accounts.Values)
        {
            if (acc.Name == name)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region web look-ups
    /// <summary>
    /// One plain HTTP/1.1 request per connection; query and form fields go to the path's handler.
    /// </summary>
    void ServeHttp(TcpClient client)
    {
        using (client)
        {
            try
            {
                Stream stream = client.GetStream();
                string[] head = ReadHead(stream).Split("\r\n");
                string[] request = head[0].Split(' ');
                int length = 0;
                foreach (string line in head)
                {
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        length = int.Parse(line.Substring(15).Trim());
                    }
                    else if (line.StartsWith("Expect:", StringComparison.OrdinalIgnoreCase))
                    {
                        stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    }
                }
                byte[] body = new byte[length];
                for (int read = 0; read < length; )
                {
                    int n = stream.Read(body, read, length - read);
                    read += n > 0 ? n : length;
                }
                string[] url = request[1].Split(new char[] { '?' }, 2);
                Dictionary<string, string> fields = new Dictionary<string, string>();
                ParseFields(fields, url.Length > 1 ? url[1] : "");
                ParseFields(fields, Encoding.UTF8.GetString(body));
                Func<Dictionary<string, string>, string> handler;
                byte[] bytes;
                bool bFound;
                lock (this)
                {
                    bFound = m_WebHandlers.TryGetValue(url[0].ToLower(), out handler);
                    bytes = bFound ? Encoding.UTF8.GetBytes(handler(fields))
                        : url[0].StartsWith("/s/activity/") && Array.IndexOf(s_Posters, url[0].Substring(12)) >= 0 ? s_BlankPicture
                        : OnPhotoWeb(url[0], body);
                    bFound |= null != bytes;
                }
                bytes = bytes ?? new byte[0];
                string answerHead = string.Format("HTTP/1.1 {0}\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n",
                    bFound ? "200 OK" : "404 Not Found", bytes.Length);
                stream.Write(Encoding.ASCII.GetBytes(answerHead));
                stream.Write(bytes);
            }
            catch (Exception e)
            {
                Console.WriteLine("[GameServer] web: " + e.Message);
            }
        }
    }

    // The request line and headers, up to the empty line.
    static string ReadHead(Stream stream)
    {
        List<byte> head = new List<byte>();
        int b;
        while ((b = stream.ReadByte()) >= 0)
        {
            head.Add((byte)b);
            int c = head.Count;
            if (c >= 4 && '\n' == head[c - 1] && '\r' == head[c - 2] && '\n' == head[c - 3])
            {
                return Encoding.UTF8.GetString(head.ToArray(), 0, c - 4);
            }
        }
        return Encoding.UTF8.GetString(head.ToArray());
    }

    static void ParseFields(Dictionary<string, string> fields, string text)
    {
        foreach (string pair in text.Split('&'))
        {
            string[] kv = pair.Split(new char[] { '=' }, 2);
            if (kv[0].Length > 0)
            {
                fields[kv[0]] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
        }
    }

    static string Get(Dictionary<string, string> q, string key)
    {
        string v;
        return q.TryGetValue(key, out v) ? v : "";
    }

    static string Result(bool bOk)
    {
        return bOk ? "{\"code\":1}" : "{\"code\":0,\"msg\":\"\"}";
    }

    static string Now()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    CQuestion FindQuestion(string id)
    {
        return m_Questions.Find(x => x.id.ToString() == id);
    }

    string OnQuestionList(Dictionary<string, string> q)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        foreach (CQuestion x in m_Questions.FindAll(x => x.userId == Get(q, "userId")))
        {
            list.Add(new Dictionary<string, object> { { "id", x.id }, { "content", x.content }, { "createTime", x.createTime },
                { "status", x.status }, { "type", x.type }, { "isRead", x.isRead } });
        }
        return JsonSerializer.Serialize(new Dictionary<string, object> { { "code", 1 }, { "data", list } });
    }

    string OnQuestionDetail(Dictionary<string, string> q)
    {
        CQuestion x = FindQuestion(Get(q, "fid"));
        if (null == x)
        {
            return Result(false);
        }
        return JsonSerializer.Serialize(new Dictionary<string, object> { { "code", 1 }, { "data", x.chats } });
    }

    string OnQuestionAdd(Dictionary<string, string> q)
    {
        if (string.IsNullOrEmpty(Get(q, "content")))
        {
            return Result(false);
        }
        CQuestion x = new CQuestion { id = m_NextQuestionID++, userId = Get(q, "userId"), content = Get(q, "content"), createTime = Now() };
        int.TryParse(Get(q, "type"), out x.type);
        // fUser 0: a line the player wrote (the client shows any other as the service's).
        x.chats.Add(new Dictionary<string, string> { { "fUser", "0" }, { "content", x.content }, { "createTime", x.createTime } });
        m_Questions.Add(x);
        return Result(true);
    }

    string OnQuestionReply(Dictionary<string, string> q)
    {
        CQuestion x = FindQuestion(Get(q, "fid"));
        if (null == x || string.IsNullOrEmpty(Get(q, "content")))
        {
            return Result(false);
        }
        x.chats.Add(new Dictionary<string, string> { { "fUser", "0" }, { "content", Get(q, "content") }, { "createTime", Now() } });
        return Result(true);
    }

    string OnQuestionSignsRemove(Dictionary<string, string> q)
    {
        CQuestion x = FindQuestion(Get(q, "fid"));
        if (null != x)
        {
            x.isRead = 0;
        }
        return Result(null != x);
    }
    #endregion
}
