/*
 * Drives the login scene. It takes account/password or SDK credentials from the UI and opens a
 * network link when none is alive, storing the credentials in fields meanwhile. Update polls the
 * net state every frame, and the first time it reaches Linked or later it replays the pending
 * register or login from those fields. Server results come back through OnRegisterAccResult and
 * OnLoginAccResult, which forward to callbacks set by the RegisterFunc methods. Reaching the lobby
 * state, or a server request to create a role, loads the "loading" scene once, guarded by
 * m_bWaitChange.
 */
using System.Net;
using System.Net.Sockets;

using UnityEngine;

using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework.Resource;

using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Logic;


public class CLogin : MonoBehaviour
{
	#region Member Variables

	/// <summary>
	/// Page logic for the login UI. Start dereferences it to switch to and show the main page, so
	/// it must be assigned before the scene starts.
	/// </summary>
	public logicLogin_main_page m_logicMainPage;

	/// <summary>
	/// Both callback types take only the server's success flag. Being separate delegate types, a
	/// handler for one cannot be passed to the other's RegisterFunc method.
	/// </summary>
	public delegate void _OnRegisterAccResult(bool bSuccess);

	public delegate void _OnRegisterLoginUserAccResult(bool bSuccess);

	/// <summary>
	/// Set by RegisterFunc_RegAcc and reset to null in Start. OnRegisterAccResult skips the call
	/// while it is null.
	/// </summary>
	private _OnRegisterAccResult m_funcRegisterResult;

	private _OnRegisterLoginUserAccResult m_funcLoginAcc;

    /* Begin 界面访问 */
    public  GameObject  m_btnLoginStart;    // “开始游戏”按钮。
    public  GameObject  m_btnLoginManager;  // “账户管理”按钮。
    /* End 界面访问 */

	// 是否等待Change Scene的信号。
	private bool		m_bWaitChange;

    // “账户”输入框。
    private string      m_account;

    // “密码”输入框。
    private string      m_secret;


    // SDK GameID
    private string      m_gameid;

    // SDK OpenID
    private string      m_openid;

	/// <summary>
	/// Only set by the LoginPrironor overloads that take a user id. Otherwise it keeps its earlier
	/// value, or the default 0, since Awake does not reset it.
	/// </summary>
	private long		m_userid;

    // SDK SessionId
    private string      m_sessionId;

    // SDK WhiteSign
    private string      m_whiteSign;

	/// <summary>
	/// Chooses what Update replays after linking: true after any LoginPrironor call, false after
	/// LoginAcc.
	/// </summary>
	private bool		m_bSDK;

	/// <summary>
	/// Passed as the last argument of the net control's LoginPrironor when Update replays an SDK
	/// login.
	/// </summary>
	private bool		m_bGuest;

	#endregion

	#region Member Functions

    /// <summary> Event Handler: 向外部招回已注册的账户和登录密码。
    /// </summary>
    public void RegisterFunc_RegAcc(_OnRegisterAccResult func)
    {
        m_funcRegisterResult = func;
    }

    /// <summary> Operation: 创建账户。
    /// </summary>
    public void RegisterAccount(string account, string secret)
    {
        // A registration already waiting for the server is not sent a second time.
        if (enumNetState.enumNetStateWaittingRegisterAcc == CRoot.GetInstance().GetNetControl().GetNetState())
        { // 处于等待注册新的User Account的状态下。
            return;
        }

        m_account = account;
        m_secret = secret;

        // Set before linking so that Update, on first link, calls RegisterAccount again instead of
        // logging in. Update clears it before that call, and the link is then alive, so the second
        // pass takes the else branch and sends the request.
        CServerChoice.GetInstance().IsWaitForRegisterAccount = true;
        if (false == CRoot.GetInstance().GetNetControl().IsLinkAlive())
        { // 还没有Link。调用StartLink产生Network Heartbeat。
            StartLink();
        }
        else
        { // Link has been made.
            // The account manager records the pair before the register request goes out.
            CRoot.GetInstance().GetAccManager().SetCurAcc(account, secret);
            CRoot.GetInstance().GetNetControl().Register(account, secret);
        }
    }

    /// <summary> Event From Server: 当服务器返回招回已注册的账户和登录密码。
    /// </summary>
    public void OnRegisterAccResult(bool bSuccess)
    {
        // 调用注册事件。
        if (null != m_funcRegisterResult)
        {
            m_funcRegisterResult(bSuccess);
        }
    }

    /// <summary> Event Handler: 向外部招回已注册的账户和登录密码。
    /// </summary>
    public void RegisterFunc_LoginAcc(_OnRegisterLoginUserAccResult func)
    {
        m_funcLoginAcc = func;
    }

    /// <summary> 设置显示“开始游戏”和“账户管理”按钮。
    /// </summary>
       public void ShowLoginButton(string showText)
    {
        // Only the exact string "1" shows the buttons; "0" or any other value hides them.
        bool bShow = (string.Compare("1", showText) == 0) ? true : false;

		// When disEnableLoginManager is non-zero, the account-management button stays hidden
		// whatever showText says. The start button follows bShow in both branches.
		int disShow =CNetServerConfig.GetInstance().GetConfigInt("disEnableLoginManager" ,0);
		if(disShow == 0)
		{
		        CMiscHelp.SetActive(m_btnLoginStart, bShow);
		        CMiscHelp.SetActive(m_btnLoginManager, bShow);
		}
		else
		{
		        CMiscHelp.SetActive(m_btnLoginManager, false);
		        CMiscHelp.SetActive(m_btnLoginStart, bShow);
		}
    }

    /// <summary> Operation: 登录账户。
    /// </summary>
    public void LoginAcc(string account, string secret)
    {
        // A login already waiting for the server is not repeated.
        if (enumNetState.enumNetStateWaittingAcc == CRoot.GetInstance().GetNetControl().GetNetState())
        { // 处于等待登录的状态下。
            return;
        }

        // 记录GameID
       CQuestionManger.GetInstance().GameID = CNetServerConfig.GetInstance().GetConfigString("logicServerID", "1");

        m_account = account;
        m_secret = secret;

		// Marks a plain account login, so Update's post-link replay calls LoginAcc, which then
		// finds the link alive and calls SetUserACC.
		m_bSDK = false;
        if (false == CRoot.GetInstance().GetNetControl().IsLinkAlive())
        { // 还没有Link。调用StartLink产生Network Heartbeat。
            StartLink();
        }
        else
        { // Link has been made.
            CRoot.GetInstance().GetNetControl().SetUserACC(m_account, m_secret);
        }
    }

    /// <summary>
    /// SDK login with a user id. Credentials go into fields and the question manager; then the link
    /// is started, with Update sending later, or the login is sent at once with guest set to false.
    /// </summary>
    public void LoginPrironor(string gameId, string openId, string sessionId, long userid, string whiteSign)
    {
        // 记录
       CQuestionManger.GetInstance().GameID = m_gameid = gameId;
       CQuestionManger.GetInstance().OpenID = m_openid = openId;
        m_sessionId = sessionId;
		m_userid = userid;
        m_whiteSign = whiteSign;
		m_bGuest = false;
		m_bSDK = true;

		// Only game id, open id and user id are logged; session id and sign are left out.
		IHelp.GetLogManager().LogFile("CLogin LoginAcc" + gameId + "," + openId + "," + userid.ToString());

        if (false == CRoot.GetInstance().GetNetControl().IsLinkAlive())
        {
            // 还没有Link。调用StartLink产生Network Heartbeat。
            StartLink();
        }
        else
        {
            // Link has been made.
            CRoot.GetInstance().GetNetControl().LoginPrironor(m_gameid, m_openid, m_sessionId, m_userid, m_whiteSign, false);
        }
    }

    /// <summary>
    /// Same flow without a user id. m_userid keeps whatever an earlier call stored, which matters
    /// because Update's non-THAI replay passes it.
    /// </summary>
    public void LoginPrironor(string gameId, string openId, string sessionId, string whiteSign)
    {
        // 记录
        CQuestionManger.GetInstance().GameID = m_gameid = gameId;
       CQuestionManger.GetInstance().OpenID = m_openid = openId;
        m_sessionId = sessionId;
        m_whiteSign = whiteSign;
		m_bGuest = false;
		m_bSDK = true;

		IHelp.GetLogManager().LogFile("CLogin LoginAcc" + gameId + "," + openId);

        if (false == CRoot.GetInstance().GetNetControl().IsLinkAlive())
        {
            // 还没有Link。调用StartLink产生Network Heartbeat。
            StartLink();
        }
        else
        {
            // Link has been made.
            CRoot.GetInstance().GetNetControl().LoginPrironor(m_gameid, m_openid, m_sessionId, m_whiteSign, false);
        }
    }

	/// <summary>
	/// Identical to the user-id LoginPrironor except that m_bGuest becomes true and true is passed
	/// as the guest flag.
	/// </summary>
	public void LoginPrironor_Guest(string gameId, string openId, string sessionId, long userid, string whiteSign)
	{
		// 记录
		CQuestionManger.GetInstance().GameID = m_gameid = gameId;
		CQuestionManger.GetInstance().OpenID = m_openid = openId;
		m_sessionId = sessionId;
		m_userid = userid;
		m_whiteSign = whiteSign;
		m_bGuest = true;
		m_bSDK = true;

		IHelp.GetLogManager().LogFile("CLogin LoginAcc_Guest" + gameId + "," + openId + "," + userid.ToString());

		if (false == CRoot.GetInstance().GetNetControl().IsLinkAlive())
		{
			// 还没有Link。调用StartLink产生Network Heartbeat。
			StartLink();
		}
		else
		{
			// Link has been made.
			CRoot.GetInstance().GetNetControl().LoginPrironor(gameId, openId, sessionId, userid, whiteSign, true);
		}
	}

	/// <summary>
	/// Guest login without a user id; m_userid is left unchanged.
	/// </summary>
	public void LoginPrironor_Guest(string gameId, string openId, string sessionId, string whiteSign)
	{
		// 记录
		CQuestionManger.GetInstance().GameID = m_gameid = gameId;
		CQuestionManger.GetInstance().OpenID = m_openid = openId;
		m_sessionId = sessionId;
		m_whiteSign = whiteSign;
		m_bGuest = true;
		m_bSDK = true;

		IHelp.GetLogManager().LogFile("CLogin LoginAcc_Guest" + gameId + "," + openId);

		if (false == CRoot.GetInstance().GetNetControl().IsLinkAlive())
		{
			// 还没有Link。调用StartLink产生Network Heartbeat。
			StartLink();
		}
		else
		{
			// Link has been made.
			CRoot.GetInstance().GetNetControl().LoginPrironor(gameId, openId, sessionId, whiteSign, true);
		}
	}

    /// <summary> Event From Server: 当服务器返回账户的登录结果。
    /// </summary>
    public void OnLoginAccResult(bool bSuccess)
    {
        // 调用登录事件，创建角色。
        if (null != m_funcLoginAcc)
        {
            m_funcLoginAcc(bSuccess);
        }
    }

    /// <summary> 当服务器要求创建新角色时，接收服务器消息。
    /// </summary>
    public void OnServerCallRegAvatar()
    {
        // The create-role transition runs once. Update's lobby transition checks and sets the same
        // flag, so whichever fires first wins and the other is skipped.
        if (m_bWaitChange)
        { // 正在等待转移到下一个场景。
            return;
        }

        // 开始改变场景。
        m_bWaitChange = true;

        // pre-load 主角。
        CAnimManager.GetAnimClip("misc/boy/B_Standby01");
        CAnimManager.GetAnimClip("misc/girl/G_Standby01");

       // Builds a male preview role with user id 0. It is flagged IsSimulatorRole = 1, loaded from
       // its prefab and dressed in new-role hair, coat, underwear and shoes, with the first
       // argument true selecting male items.
       ISceneRole tmpRole = (ISceneRole)IHelp.GetSceneManager().CreateGameObj("male", enumSceneObjType.SCENE_OBJ_ROLE);
        tmpRole.SetUserId(0);
        tmpRole.GetUserProperty().Add("IsSimulatorRole", 1);
        tmpRole.LoadFromPrefab("Model/boy/boy");

        // 给角色换上初始装备加入初始物品
        tmpRole.WearSubModel(CJuniorRoleModelItem.GetInstance().GetNewRoleModelItem(true, enumModelCategory.CategoryHair), true);
        tmpRole.WearSubModel(CJuniorRoleModelItem.GetInstance().GetNewRoleModelItem(true, enumModelCategory.CategoryCoat), true);
        tmpRole.WearSubModel(CJuniorRoleModelItem.GetInstance().GetNewRoleModelItem(true, enumModelCategory.CategoryUnderwear), true);
        tmpRole.WearSubModel(CJuniorRoleModelItem.GetInstance().GetNewRoleModelItem(true, enumModelCategory.CategoryShoes), true);

        // The female counterpart uses user id 1 and false for the item lookup.
        ISceneRole tmpRole1 = (ISceneRole)IHelp.GetSceneManager().CreateGameObj("female", enumSceneObjType.SCENE_OBJ_ROLE);
        tmpRole1.SetUserId(1);
        tmpRole1.GetUserProperty().Add("IsSimulatorRole", 1);
        tmpRole1.LoadFromPrefab("Model/girl/girl");

        // 给角色换上初始装备加入初始物品
        tmpRole1.WearSubModel(CJuniorRoleModelItem.GetInstance().GetNewRoleModelItem(false, enumModelCategory.CategoryHair), true);
        tmpRole1.WearSubModel(CJuniorRoleModelItem.GetInstance().GetNewRoleModelItem(false, enumModelCategory.CategoryCoat), true);
        tmpRole1.WearSubModel(CJuniorRoleModelItem.GetInstance().GetNewRoleModelItem(false, enumModelCategory.CategoryUnderwear), true);
        tmpRole1.WearSubModel(CJuniorRoleModelItem.GetInstance().GetNewRoleModelItem(false, enumModelCategory.CategoryShoes), true);

        // With UI packages enabled, both role prefab folders are pushed as protected paths before
        // the scene changes.
        if (CUIPkgService.IfEnableUIPkg())
        {
            // 保护主角的prefab存放路径
            CUIPkgService.GetInstance().PushProtectedPath("model/boy/");
            CUIPkgService.GetInstance().PushProtectedPath("model/girl/");
        }

        // Records "createrole" as the scene name before loading "loading", the same pattern Update
        // uses with "personal".
        CRoot.GetInstance().SetLoadingSceneName("createrole");

        IHelp.DoLoadLevel("loading");
    }

    #endregion

    #region Private Functions

    /// <summary> 启动连接。
    /// </summary>
    private void StartLink()
    {
        // A link already being made or already up is left alone, so repeated button presses don't
        // open a second connection.
        if (CRoot.GetInstance().GetNetControl().IsLinkValid())
        { // 在连接过程中，不应该再次连接。
            return;
        }

        {   // Start Link process.
            // Address and port come from config, with built-in defaults when the keys are absent.
            string ip = CNetServerConfig.GetInstance().GetConfigString("logicServerIP", "203.0.113.10");
            int port = CNetServerConfig.GetInstance().GetConfigInt("logicServerPort", 2001);
            // A DNS lookup is done only when logicServerDNS is non-zero.
            bool bResolve = (CNetServerConfig.GetInstance().GetConfigInt("logicServerDNS", 0) == 0) ? false : true;

            string sRealIP = string.Empty;
           bool bgDNSOverideIP = false;
            if (bgDNSOverideIP)
            {  // We are already resolved.
                sRealIP = ip;
            }
            else
            {   // We'll need to resolve it on our own.
                try
                {
                    // With lookup on, the first address from Dns.GetHostEntry is used. Any
                    // exception, including an empty address list, shows the "dnsFailed" hint and
                    // returns without calling Link.
                    sRealIP = (bResolve) ? System.Net.Dns.GetHostEntry(ip).AddressList[0].ToString() : ip;
                }
                catch
                {
                    CMsgManager.GetInstance().PushHintUseTextHelp("dnsFailed", true);
                    return;
                }
            }

            // The stored register or login is not sent here; Update sends it once the net state
            // reaches Linked or later.
            CRoot.GetInstance().GetNetControl().Link(sRealIP, port);
        }   // End Start Link process.
    }

	private void Awake()
	{
		// IsFirstTimeLinked starts true so that the first link in this scene triggers the replay.
		// IsWaitForRegisterAccount starts false so that the default replay is a login.
		m_bWaitChange = false;
		m_account = "";
		m_secret = "";
        CServerChoice.GetInstance().IsFirstTimeLinked = true;
        CServerChoice.GetInstance().IsWaitForRegisterAccount = false;
		m_bGuest = false;
		m_bSDK = false;
		m_gameid = "";
		m_openid = "";
		m_sessionId = "";
		m_whiteSign = "";
	}

        /// <summary> 初始化处理
	/// </summary>
	private void Start()
	{
		CRoot.GetInstance().OnSceneLoadedEnd();
        ShowLoginButton("1");

		// Runs after Awake, so a callback registered before Start is dropped here.
		m_funcRegisterResult = null;
		m_funcLoginAcc = null;

        // 初始化账户管理
        CRoot.GetInstance().GetAccManager();

        // 配置
        CAppOSHelp.SetMiscSetting();

        // 初始化界面
        m_logicMainPage.ChangePage(logicLogin_main_page.emPage.em_Page_Main);

        // 显示首页
        m_logicMainPage.OnFirstMainPage();
	}

	/// <summary> 进行消息的驱动更新。
	/// </summary>
	private void Update()
	{
        // The state is read once per frame and used for both the link replay and the lobby check.
        enumNetState eLinkState = CRoot.GetInstance().GetNetControl().GetNetState();

		// 当连接完成时，立即进行登录操作
        if (CServerChoice.GetInstance().IsFirstTimeLinked &&
            enumNetState.enumNetStateLinked <= eLinkState)
        {
            // Cleared first so the replay happens once per scene. The test relies on every state
            // from Linked onward comparing greater than or equal to Linked.
            CServerChoice.GetInstance().IsFirstTimeLinked = false;
            if (CServerChoice.GetInstance().IsWaitForRegisterAccount)
            { // 处理注册账户后需要连接的情况。
                CServerChoice.GetInstance().IsWaitForRegisterAccount = false;
                this.RegisterAccount(m_account, m_secret);
            }
            else
            { // 连接后执行登录操作。
				if (m_bSDK)
                {
                    // When the current language is "THAI", the overload without a user id is used.
                    // Otherwise m_userid is sent, which is 0 if no user-id overload ran.
                    if (string.Compare("THAI", DMResourceInterface.GetCurrentLanguage()) == 0)
                    {
                        CRoot.GetInstance().GetNetControl().LoginPrironor(m_gameid, m_openid, m_sessionId, m_whiteSign, m_bGuest);
                    }
                    else
                    {
                        CRoot.GetInstance().GetNetControl().LoginPrironor(m_gameid, m_openid, m_sessionId, m_userid, m_whiteSign, m_bGuest);
                    }
				}
                else
                {
                    // LoginAcc now finds the link alive and sends the stored pair through
                    // SetUserACC.
                    LoginAcc(m_account, m_secret);
                }
            }
        }

        // The root's tick is driven from here with each frame's delta time.
        CRoot.GetInstance().OnTick(Time.deltaTime);

		if (false == m_bWaitChange &&
			enumNetState.enumNetStateLogonLobby == eLinkState)
		{ // 转移到主城场景。
			m_bWaitChange = true;
            // Scene objects are destroyed before "personal" is recorded and "loading" is loaded;
            // the flag set just above stops this from repeating on later frames.
            IHelp.GetSceneManager().DestroyAll(false);
            CRoot.GetInstance().SetLoadingSceneName("personal");
            IHelp.DoLoadLevel("loading");
		}
	}

	#endregion
}
