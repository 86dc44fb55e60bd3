/*
 * Keeps one connection state and the logged-on user id, and moves through the login steps as
 * server replies arrive. Link records the address and waits. Each account, login or role message
 * moves the state to its waiting step only if the send worked, and the server replies then set
 * success or fall back to Linked or FirstLogin so the step can be tried again. A valid account
 * sends the server login, whose success stores the user id and sends the lobby login. A nonzero
 * m_UserID marks a logged-on session: it turns a new link into a relink and a lost link into a
 * delayed retry. Every other server message is handed to its manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Net.Protocol;

namespace ZaldaDor.Net
{
    /// <summary>
    /// Net logic: walks the login states (link, account, server, lobby) and hands each server
    /// message to the managers. A link lost after login is reported and relinked a few times, a while apart.
    /// </summary>
    public class CNetMainLogic : INetListener
    {
        /// <summary>
        /// A session may relink three times in a row before the fourth loss ends it; the count
        /// resets on each server or lobby login and on Link.
        /// </summary>
        const int MAX_RELINK_TIMES = 3;
        /// <summary>
        /// Wait given to PushOnce before each relink attempt.
        /// </summary>
        const float RELINK_DELAY = 2f;

        /// <summary>
        /// IsLinkValid and IsLinkAlive compare this with &lt;=, so enumNetState must keep Invalid
        /// below the link states and keep those below all login steps.
        /// </summary>
        enumNetState m_NetState;
        CCustomNetMsgHooker m_Hooker;
        /// <summary>
        /// 0 means no logged-on user; only a successful server login sets it to anything else.
        /// </summary>
        long m_UserID;
        /// <summary>
        /// Kept so that a relink can reach the same server.
        /// </summary>
        string m_IP;
        int m_Port;
        int m_RelinkTimes;

        public CNetMainLogic()
        {
            m_NetState = enumNetState.enumNetStateInvalid;
            // Registers itself with the net service so that link events and server messages come
            // to this object.
            CRoot.GetInstance().GetNetService().RegisterListener(this);
        }

        public enumNetState GetNetState()
        {
            return m_NetState;
        }

        public void SetNetState(enumNetState state)
        {
            m_NetState = state;
        }

        /// <summary>
        /// The property table is sent by each server on login, so it is dropped on relogin.
        /// </summary>
        public static void ClearAllCachedServerTable()
        {
            CPropDictionary.ClearAll();
        }

        public void Link(string ip, int port)
        {
            m_IP = ip;
            m_Port = port;
            m_RelinkTimes = 0;
            // Clearing the user makes the coming OnLinkSuccess a fresh link rather than a relink,
            // and cancels any pending relink retry.
            m_UserID = 0;
            m_NetState = enumNetState.enumNetStateWaittingLink;
            CRoot.GetInstance().GetNetService().Link(ip, port);
        }

        public void Close()
        {
            CRoot.GetInstance().GetNetService().Close();
            // The state goes to Invalid, so a pending relink retry does nothing.
            m_NetState = enumNetState.enumNetStateInvalid;
        }

        /// <summary>
        /// A link is asked for or up.
        /// </summary>
        public bool IsLinkValid()
        {
            // WaittingAcc or LogonLobby also counts as valid; Invalid does not.
            return enumNetState.enumNetStateWaittingLink <= m_NetState;
        }

        public bool IsLinkAlive()
        {
            // Needs both a state of Linked or later and a live service, so this is false while
            // waiting for the link.
            return enumNetState.enumNetStateLinked <= m_NetState && CRoot.GetInstance().GetNetService().IsValid();
        }

        public void Register(string account, string secret)
        {
            CMsgAccRegister msg = new CMsgAccRegister();
            msg.account = account;
            msg.secrte = secret;
            Send(msg, enumNetState.enumNetStateWaittingRegisterAcc);
        }

        public void SetUserACC(string account, string secret)
        {
            CMsgAcc msg = new CMsgAcc();
            msg.account = account;
            msg.secrte = secret;
            Send(msg, enumNetState.enumNetStateWaittingAcc);
        }

        public void LoginPrironor(string gameId, string openId, string sessionId, string whiteSign, bool bGuest)
        {
            // Without a user id, the login goes out with userId 0.
            LoginPrironor(gameId, openId, sessionId, 0, whiteSign, bGuest);
        }

        public void LoginPrironor(string gameId, string openId, string sessionId, long userId, string whiteSign, bool bGuest)
        {
            // Guest and normal logins differ only in the message type; both wait for the account
            // reply.
            if (bGuest)
            {
                CMsgPrironorAcc_Guest msg = new CMsgPrironorAcc_Guest();
                msg.gameId = gameId;
                msg.openId = openId;
                msg.sessionId = sessionId;
                msg.userId = userId;
                msg.whiteSign = whiteSign;
                Send(msg, enumNetState.enumNetStateWaittingAcc);
            }
            else
            {
                CMsgPrironorAcc msg = new CMsgPrironorAcc();
                msg.gameId = gameId;
                msg.openId = openId;
                msg.sessionId = sessionId;
                msg.userId = userId;
                msg.whiteSign = whiteSign;
                Send(msg, enumNetState.enumNetStateWaittingAcc);
            }
        }

        public void RegisterRole(CMsgCreateRole msg)
        {
            // Uses the id stored by the server login reply, or 0 if none has come.
            msg.UserID = m_UserID;
            Send(msg, enumNetState.enumNetStateWaittingCreateRole);
        }

        public void SendStageReady()
        {
            // Sent directly, so the state does not change.
            CRoot.GetInstance().GetNetService().SendMsgStruct(new CMsgClientStageReady());
        }

        public void SendCustomMsg(CDataArray dr)
        {
            CRoot.GetInstance().GetNetService().SendCustomMsg(dr);
        }

        void Send(INetMsgBaseC2S msg, enumNetState waitState)
        {
            // On a failed send the state stays as it was, so the caller can send the same step
            // again.
            if (CRoot.GetInstance().GetNetService().SendMsgStruct(msg))
            {
                m_NetState = waitState;
            }
        }

        /// <summary>
        /// Sends the lobby login with the device's binding fields, as role creation does.
        /// </summary>
        void LoginLobby()
        {
            CMsgLoginLobby msg = new CMsgLoginLobby();
            msg.UserID = m_UserID;
            CSystemTool tool = CSystemTool.GetInstance();
            CPriroNorApi api = CPriroNorApi.GetInstance();
            msg.MobilePlatform = tool.GetMobilePlatform();
            // An empty channel id goes out when the platform API is absent.
            msg.PrironorChannelId = null != api ? api.GetChannelId() : "";
            msg.GameVersion = tool.GetAppVersion();
            msg.DevicesId = tool.GetDeviceId();
            msg.OSVersion = tool.GetOSVersion();
            msg.MobileModel = tool.GetMobileModel();
            msg.ServiceProvider = tool.GetProviderName();
            msg.NetType = tool.GetNetType();
            Send(msg, enumNetState.enumNetStateWaittingLoginLobby);
        }

        /// <summary>
        /// Tells the login scene's CLogin, if it is loaded.
        /// </summary>
        static void CallLogin(string method, object value)
        {
            // Looked up by name on each call; when the object is absent the message is dropped.
            GameObject go = GameObject.Find("UI Root (2D)");
            if (null != go)
            {
                // Every component on that object with a method of this name gets the value, and
                // DontRequireReceiver keeps a missing handler from logging an error.
                go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        public override void OnLinkSuccess()
        {
            if (0 != m_UserID)
            {
                // Relink: the server restores the session of this user.
                CMsgRelink msg = new CMsgRelink();
                msg.UserID = m_UserID;
                // Linked is set before sending, so a failed relink send leaves the state at
                // Linked; a sent one waits for the lobby or relink reply, which resets the retry
                // count.
                m_NetState = enumNetState.enumNetStateLinked;
                Send(msg, enumNetState.enumNetStateWaittingLoginLobby);
                return;
            }
            m_NetState = enumNetState.enumNetStateLinked;
        }

        public override void OnLinkUnConnected()
        {
            // Read before anything changes, because the retry path depends on whether a user was
            // logged on.
            bool bLogon = 0 != m_UserID;
            m_NetState = enumNetState.enumNetStateInvalid;
            // Example: the first three losses of a logged-on session raise m_RelinkTimes to 1, 2
            // and 3 and each schedule a retry. On the fourth, 3 is not below 3, so the user is
            // cleared and the broken link hint shows.
            if (bLogon && MAX_RELINK_TIMES > m_RelinkTimes)
            {
                ++m_RelinkTimes;
                CMsgManager.GetInstance().PushHintUseTextHelp("net_link_broken_relink", true);
                m_NetState = enumNetState.enumNetStateWaittingLink;
                // Tried after a while, so a server that is soon back takes the player back.
                CRoot.GetInstance().GetEventManager().PushOnce(RELINK_DELAY, (bool bFirst, float fTime, int user) =>
                {
                    // Skips the retry when Link or Close ran in the meantime, since either the
                    // user was cleared or the state left WaittingLink.
                    if (0 != m_UserID && enumNetState.enumNetStateWaittingLink == m_NetState)
                    {
                        CRoot.GetInstance().GetNetService().Link(m_IP, m_Port);
                    }
                });
                return;
            }
            // Without a user there is no relink, and the next OnLinkSuccess starts a fresh login.
            m_UserID = 0;
            CMsgManager.GetInstance().PushHintUseTextHelp("net_link_broken", true);
        }

        public override void OnReceiverMsg(INetMsgBaseS2C msgFromS)
        {
            switch (msgFromS.GetS2CMsgID())
            {
                case enumS2C.SERVER_REGISTER:
                    {
                        byte result = ((SMsgRegister)msgFromS).result;
                        // A failed register goes back to Linked so another attempt can be sent;
                        // result 3 shows the hint keyed "register_acc_result_3".
                        m_NetState = 0 == result ? enumNetState.enumNetStateRegisterAccSuccess : enumNetState.enumNetStateLinked;
                        if (0 != result)
                        {
                            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("register_acc_result_", result), true);
                        }
                        // The login scene hears the outcome after the state and hint are set.
                        CallLogin("OnRegisterAccResult", 0 == result);
                    }
                    break;
                case enumS2C.SERVER_VALID_ACC:
                    {
                        byte result = ((SMsgAcc)msgFromS).result;
                        if (0 == result)
                        {
                            // The accepted account leads straight into the server login, which
                            // waits on SERVER_LOGIN if the send worked.
                            m_NetState = enumNetState.enumNetStateAccSuccess;
                            Send(new CMsgLogin(), enumNetState.enumNetStateWaittingLoginServer);
                        }
                        else
                        {
                            m_NetState = enumNetState.enumNetStateLinked;
                            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("login_acc_result_", result), true);
                        }
                        CallLogin("OnLoginAccResult", 0 == result);
                    }
                    break;
                case enumS2C.SERVER_LOGIN:
                    {
                        SMsgLogin msg = (SMsgLogin)msgFromS;
                        if (0 == msg.result)
                        {
                            // From here on the session counts as logged on for relinks.
                            m_UserID = msg.userID;
                            IHelp.GetMainRole().SetUserId(m_UserID);
                            m_RelinkTimes = 0;
                            m_NetState = enumNetState.enumNetStateLogonServer;
                            // The lobby login sends this id, so it is stored first.
                            LoginLobby();
                        }
                        else
                        {
                            m_NetState = enumNetState.enumNetStateLinked;
                            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("login_server_result_", msg.result), true);
                        }
                    }
                    break;
                case enumS2C.SERVER_FIRST_ENTRY:
                    m_NetState = enumNetState.enumNetStateFirstLogin;
                    // FirstLogin is also where a failed role creation returns; the login scene is
                    // told with a null value.
                    CallLogin("OnServerCallRegAvatar", null);
                    break;
                case enumS2C.SERVER_CREATE_ROLE:
                    {
                        byte result = ((SMsgCreateRoleResult)msgFromS).result;
                        // Failure goes back to FirstLogin so the role can be created again.
                        m_NetState = 0 == result ? enumNetState.enumNetStateCreateRoleSuccess : enumNetState.enumNetStateFirstLogin;
                        if (0 != result)
                        {
                            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("create_role_result_", result), true);
                        }
                    }
                    break;
                case enumS2C.SERVER_Check_Name:
                    CChangeNameManager.GetInstance().OnCheckNameResult((SMsgCheckNameResult)msgFromS);
                    break;
                case enumS2C.SERVER_LOGIN_LOBBY:
                case enumS2C.SERVER_ITEM_RELINK:
                    // A lobby login and a relink reply both end the login and clear the relink
                    // count.
                    m_NetState = enumNetState.enumNetStateLogonLobby;
                    m_RelinkTimes = 0;
                    break;
                case enumS2C.SERVER_PROPERTY_TABLE:
                    {
                        SMsgPropertyTable msg = (SMsgPropertyTable)msgFromS;
                        // Each table replaces the last one whole, and its entries are pushed in
                        // the order received.
                        CPropDictionary.ClearAll();
                        for (int i = 0; i < msg.propArray.Count; ++i)
                        {
                            CPropDictionary.Push((emUnitType)msg.propArray[i].propType, msg.propArray[i].propName);
                        }
                    }
                    break;
                case enumS2C.SERVER_ENTRY_SCENE:
                    {
                        SMsgEntryScene msg = (SMsgEntryScene)msgFromS;
                        CSceneService scene = IHelp.GetSceneManager();
                        scene.SetSceneID(msg.nSceneModel);
                        scene.SetRoomLvType(msg.nRoomLvType);
                        scene.SetRoomMainType(msg.nRoomMainType);
                        scene.SetRoleNum(msg.nEntryPlayersNum);
                        // Scene fields are set before InGame, so code waiting on that state finds
                        // them filled.
                        m_NetState = enumNetState.enumNetStateInGame;
                    }
                    break;
                case enumS2C.SERVER_SCENE_PROPERTY:
                    {
                        SMsgSceneProperty msg = (SMsgSceneProperty)msgFromS;
                        ApplyProperty(IHelp.GetSceneManager().GetSceneNetProperty(), msg.m_PropPtr, msg.m_PropBuf);
                    }
                    break;
                case enumS2C.SERVER_ADD_OBJECT:
                    {
                        SMsgAddObj msg = (SMsgAddObj)msgFromS;
                        ISceneBaseObj obj = IHelp.GetSceneManager().GetSceneBaseObj(msg.ObjectId);
                        if (null == obj)
                        {
                            // A new id becomes the main role when it matches the logged-on user,
                            // or otherwise a new role object named by its id. Existing objects are
                            // reused, and either way the sent properties are applied.
                            obj = msg.ObjectId == m_UserID ? IHelp.GetMainRole() : IHelp.GetSceneManager().CreateGameObj(msg.ObjectId.ToString(), enumSceneObjType.SCENE_OBJ_ROLE);
                            obj.SetUserId(msg.ObjectId);
                        }
                        ApplyProperty(obj.GetNetProperty(), msg._attachedProp, msg.m_PropBuf);
                    }
                    break;
                case enumS2C.SERVER_OBJECT_PROPERTY:
                    {
                        SMsgChangeProperty msg = (SMsgChangeProperty)msgFromS;
                        ISceneBaseObj obj = IHelp.GetSceneManager().GetSceneBaseObj(msg.ObjectId);
                        // Changes for objects not in the scene are dropped.
                        if (null != obj)
                        {
                            ApplyProperty(obj.GetNetProperty(), msg.m_PropPtr, msg.m_PropBuf);
                        }
                    }
                    break;
                case enumS2C.SERVER_REMOVE_OBJECT:
                    IHelp.GetSceneManager().DestroyRoleObj(((SMsgRemoveObj)msgFromS).ObjectId);
                    break;
                case enumS2C.SERVER_ROLE_AVATAR:
                    {
                        SMsgRoleAvatar msg = (SMsgRoleAvatar)msgFromS;
                        ISceneBaseObj obj = IHelp.GetSceneManager().GetSceneBaseObj(msg.userID);
                        for (int i = 0; null != obj && i < msg.avatarArray.Count; ++i)
                        {
                            // Each pair sets the property keyed by s_EuqipWords plus the avatar
                            // index to the model id; an unknown user sets nothing.
                            obj.GetNetProperty().SetInt(ISceneRole.s_EuqipWords + msg.avatarArray[i].avatarIndex, msg.avatarArray[i].avatarModel);
                        }
                    }
                    break;
                case enumS2C.SERVER_ITEM_PROPERTY:
                    {
                        // A clothing item held in the bag, else a prop; one the bag lacks is added by its
                        // config id.
                        SMsgItemPropertyChange msg = (SMsgItemPropertyChange)msgFromS;
                        CProperty prop = new CProperty();
                        // Always decoded from the bytes into a fresh property set, then turned
                        // into user properties.
                        ApplyProperty(prop, null, msg.m_PropBuf);
                        CDataProperty data = prop.ToUserProperty();
                        int serverID = msg.m_nItemServerID;
                        // A missing config id reads as 0.
                        int configID = data.GetInt("ConfigID", 0);
                        // True ends the handling here; otherwise the prop list is tried before any
                        // new item is made.
                        if (CItemManager.GetInstance().ChangeItemProperty(serverID, data))
                        {
                            break;
                        }
                        if (null != CPropManager.GetInstance().GetPropItem(serverID))
                        {
                            CPropManager.GetInstance().FreshPropItem(serverID, data);
                        }
                        else if (CShopManager.IsClothing(configID))
                        {
                            // New clothing takes its star and quality values from the shop config,
                            // with both counts set to 1.
                            CItemManager.GetInstance().AddGroupItem(new CItemData(configID, serverID, CShopConfig.GetInstance().GetFashionStarValue(configID),
                                CShopConfig.GetInstance().GetQualityLevel(configID), data, PackageItemType.Clothing, 1, 1));
                        }
                        else
                        {
                            // New props get 0 and the default quality instead.
                            CPropManager.GetInstance().AddPropItem(CPropItem.Create(configID, serverID, 0, ItemQuality.DEFAULT, data, PackageItemType.Props, 1));
                        }
                    }
                    break;
                case enumS2C.SERVER_CUSTOM:
                    if (null == m_Hooker)
                    {
                        // Built on the first custom message and kept for all later ones.
                        m_Hooker = new CCustomNetMsgHooker();
                    }
                    m_Hooker.OnCallBackCustomMsg((SMsgCustom)msgFromS);
                    break;
                case enumS2C.SERVER_SYSTEM_INFO:
                    {
                        SMsgSystemInfo msg = (SMsgSystemInfo)msgFromS;
                        // m_InfoContent is a text key, and the text found is the format string.
                        string text = CTextHelp.GetInstance().GetText(msg.m_InfoContent);
                        if (null != msg.m_Params)
                        {
                            // The params fill the {0}, {1} placeholders in order, so the text "Won
                            // {0} coins" with param 5 reads "Won 5 coins".
                            text = string.Format(text, msg.m_Params);
                        }
                        // The MessageBox bit in the type flags picks a confirm box; any other type
                        // becomes a hint.
                        if (0 != (msg.m_InfoType & (short)enumSystemInfoType.enumSystemInfoType_MessageBox))
                        {
                            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_Confirm, text, null, null);
                        }
                        else
                        {
                            CMsgManager.GetInstance().PushHint(text, false);
                        }
                    }
                    break;
                case enumS2C.SERVER_ERROR_CODE:
                    {
                        // Server error texts are keyed by the code; one marked quit ends the session.
                        string code = ((SMsgErrorCode)msgFromS).errorcode.ToString();
                        if (CTextHelp.GetInstance().IfErrorCodeNeedQuit(code))
                        {
                            // Closed first, so the state is already Invalid when the box shows.
                            Close();
                            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_Confirm, CTextHelp.GetInstance().GetText(code), null, null);
                        }
                        else
                        {
                            CMsgManager.GetInstance().PushHintUseTextHelp(code, true);
                        }
                    }
                    break;
                case enumS2C.SERVER_ROOM_LIST:
                    CRoomMananger.GetInstance().OnFreshRoomList((SMsgRoomList)msgFromS);
                    break;
                case enumS2C.SERVER_ROOM_INFO:
                    CRoomMananger.GetInstance().OnRoomInfo((SMsgRoomInfo)msgFromS);
                    break;
                case enumS2C.SERVER_CREATE_ROOM:
                    CRoomMananger.GetInstance().OnCreateResult(((SMsgCreateRoom)msgFromS).nResult);
                    break;
                case enumS2C.SERVER_ENTRY_ROOM:
                    CRoomMananger.GetInstance().OnEntryResult(((SMsgEntryRoom)msgFromS).nResult);
                    break;
                case enumS2C.SERVER_MARRYLIST:
                    OnMarryList((SMsgMarryList)msgFromS);
                    break;
                case enumS2C.SERVER_ENTRY_MARRYROOM:
                    {
                        int result = ((SMsgEntryMARRYRoom)msgFromS).nResult;
                        // Only a failed entry is reported here; result 2, for example, shows the
                        // hint "marry_entry_result_2".
                        if (0 != result)
                        {
                            CMsgManager.GetInstance().PushHintUseTextHelp(String.Concat("marry_entry_result_", result), true);
                        }
                    }
                    break;
                default:
                    // Unhandled message ids are logged rather than dropped without a trace.
                    IHelp.GetLogManager().LogAuto("[Net] No handler for " + msgFromS.GetS2CMsgID().ToString());
                    break;
            }
        }

        /// <summary>
        /// One page of wedding rooms; the room the player is in goes first.
        /// </summary>
        static void OnMarryList(SMsgMarryList msg)
        {
            // The player's id picks out their own room from this page.
            long userID = IHelp.GetMainRole().GetUserId();
            MarryListItemData myData = null;
            List<MarryListItemData> others = new List<MarryListItemData>();
            for (int i = 0; i < msg.arrMarryInfo.Length; ++i)
            {
                SMsgMarryList.MarryInfo info = msg.arrMarryInfo[i];
                MarryListItemData data = new MarryListItemData();
                data.roomId = info.roomId;
                // The number is the place in this page, counted from 1 before the player's room is
                // moved out, so that room keeps its number. With the player in the second of three
                // rooms, theirs is 2 and the others are 1 and 3.
                data.roomNo = i + 1;
                data.roomState = info.roomState;
                data.createTime = info.createTime;
                data.time = info.leftTime;
                data.lookNumCur = info.lookCur;
                data.lookNumMax = info.lookMax;
                data.userId1 = info.userId1;
                data.userName1 = info.userName1;
                data.sex1 = info.sex1;
                data.userPhoto1 = info.userPhoto1;
                data.userVip1 = info.vip1;
                data.headBox1 = info.headBox1;
                data.userId2 = info.userId2;
                data.userName2 = info.userName2;
                data.sex2 = info.sex2;
                data.userPhoto2 = info.userPhoto2;
                data.userVip2 = info.vip2;
                data.headBox2 = info.headBox2;
                if (userID == info.userId1 || userID == info.userId2)
                {
                    // If the player appears in more than one room, the last one wins; with none,
                    // myData stays null.
                    myData = data;
                }
                else
                {
                    others.Add(data);
                }
            }
            // Pages are set before InitMarryData, so the manager sees the page this list belongs
            // to.
            CMarryListManager.GetInstance().MaxPage = msg.nTotalPage;
            CMarryListManager.GetInstance().CurPage = msg.nCurPage;
            CMarryListManager.GetInstance().InitMarryData(myData, others);
        }

        /// <summary>
        /// Local messages carry a ready property, server ones its bytes.
        /// </summary>
        static void ApplyProperty(CProperty target, CProperty prop, byte[] buf)
        {
            if (null != prop)
            {
                // A ready property wins when both are given; with neither, the target is left as
                // it was.
                target.Append(prop);
            }
            else if (null != buf)
            {
                int nIndex = 0;
                // The buffer is read from its start, and the position where reading stops is not
                // used.
                target.DeserialStream(buf, ref nIndex);
            }
        }
    }
}
