/*
 * Drives the login start screen. OnPageInit caches its widgets and the three parallax characters
 * once. Start saves this page's UI-camera path and picks a random background. Update moves the
 * background and characters from the 2D gyroscope value, reacts to a changed server choice, and
 * animates or times out the waiting spinner. Login clicks go through the CPriroNorApi component
 * when it is enabled; otherwise they log in with the stored account through CLogin, register
 * OnResult as the callback and enter the waiting state, which OnResult or the timeout ends.
 */
using ZaldaDor;
using ZaldaDor.Framework.Gyroscope;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class uiLoginMain : MonoBehaviour
{

    /// <summary>
    /// Background sprites of the account and start buttons, dimmed and restored together by
    /// OnDisactiveMsg and OnActiveMsg.
    /// </summary>
    private UISprite[] m_SpriteList;
    private UITexture m_WaitingAnim;
    private UILabel m_LastLoginedServerName;

    private bool m_isPageInit = false;
    private UITexture m_background;
    private UILabel m_text;

    /// <summary>
    /// Pairs a moved transform with its local position at page init, so each frame's offset is
    /// added to the original rather than to the previous frame's result.
    /// </summary>
    private class stGyroscopeItem
    {
        public Transform m_transTarget;
        public Vector3 m_posOrg;
    }

    /// <summary>
    /// Each stays null when its child is not found under the NPC root, and Update then skips it.
    /// </summary>
    private stGyroscopeItem m_girl1 = null;
    private stGyroscopeItem m_girl2 = null;
    private stGyroscopeItem m_boy = null;

    private float m_TimeLabor;
    /// <summary>
    /// Time.timeSinceLevelLoad when waiting began, or -1 while not waiting; Update compares it
    /// against the network timeout.
    /// </summary>
    private float m_waitedTime;
    private bool m_isWaiting;
    
	public void OnPageInit() 
	{
        // The guard makes repeated calls do nothing, so the lookups and the waiting reset run once
        // per instance.
        if (m_isPageInit)
            return;

        m_isPageInit = true;
		m_SpriteList = new UISprite[2];
		m_SpriteList[0] = CMiscHelp.GetChildComponent<UISprite>(transform, "otherRoot/GroupRight/btn_account/Background/Background");
		m_SpriteList[1] = CMiscHelp.GetChildComponent<UISprite>(transform, "otherRoot/GroupBottom/btn_start/Background/Background");
        m_text = CMiscHelp.GetChildComponent<UILabel>(transform, "otherRoot/GroupLeft/text/textTotal");

        // The total text label is shown only when the current language is exactly CN_SIMPLIFIED.
        if (0 == String.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()))
        {
            CMiscHelp.SetActive(m_text, true);
        }
        else
        {
            CMiscHelp.SetActive(m_text, false);
        }

        // The NPC characters and the background sit under the UIRoot's bottom camera rather than
        // under this page, so they are looked up from the root.
        UIRoot uiRootNode = CMiscHelp.GetParentComponent<UIRoot>(transform);

        Transform tGyroscopeListRoot = CMiscHelp.GetChildComponent<Transform>(uiRootNode.transform, "Camera_UIBottom/Panel/Summer/Summer/NPC");
        m_background = CMiscHelp.GetChildComponent<UITexture>(uiRootNode.transform, "Camera_UIBottom/Panel/bgRoot/BG");
        if (null != tGyroscopeListRoot)
        {
            Transform tGirl1 = tGyroscopeListRoot.Find("girl01");
            if (null != tGirl1)
            {
                m_girl1 = new stGyroscopeItem();
                m_girl1.m_transTarget = tGirl1;
                m_girl1.m_posOrg = tGirl1.localPosition;
            }
            Transform tGirl2 = tGyroscopeListRoot.Find("girl02");
            if (null != tGirl2)
            {
                m_girl2 = new stGyroscopeItem();
                m_girl2.m_transTarget = tGirl2;
                m_girl2.m_posOrg = tGirl2.localPosition;
            }
            Transform tBoy = tGyroscopeListRoot.Find("boy");
            if (null != tBoy)
            {
                m_boy = new stGyroscopeItem();
                m_boy.m_transTarget = tBoy;
                m_boy.m_posOrg = tBoy.localPosition;
            }
        }

        // Scene and button effect objects are shown only on high-quality devices.
        bool isEnable = CAppOSHelp.IsHighQuality();
        CMiscHelp.SetActive(transform.Find("bgRoot/uiScene"), isEnable);
        CMiscHelp.SetActive(transform.Find("otherRoot/GroupRight/root/buttonEffect/fxRoot"), isEnable);
        CMiscHelp.SetActive(transform.Find("otherRoot/GroupRight/root/buttonEffect/btnFxRoot"), isEnable);

        // 等待动画.
        m_WaitingAnim = CMiscHelp.GetChildComponent<UITexture>(transform, "waiting/anim");
        m_LastLoginedServerName = CMiscHelp.GetChildComponent<UILabel>(transform, "otherRoot/GroupBottom/btn_Server/root/djname");

        // The page starts with the spinner hidden and not waiting; the server button appears only
        // when at least one server is available.
        _SetWaitingState(false);
        CMiscHelp.SetActive(transform.Find("otherRoot/GroupBottom/btn_Server"), (CServerChoice.GetInstance().GetServerCount() >= 1));
    }    

    private void ShowBackground()
    {
        // Picks a random image registered under the login key; with none, or with no background
        // widget, the current texture stays.
        DynamicImageUnit imageUnit = CDynamicImageManager.GetInstance().GetRandomImageUnit("login");
        if (null == imageUnit || null == m_background)
            return;

        Texture tex = IHelp.GetResManager().GetTexture(imageUnit.Path);
        m_background.mainTexture = tex;
    }

    /// <summary>
    /// Path of this page from the UI camera, saved in Start so the static timeout callback can find
    /// the page again.
    /// </summary>
    private static string s_transformPath;

    /// <summary>
    /// Message-box callback for the timeout prompt. On confirm it finds the page by the saved path
    /// and sends it OnClickGoLoginInGame to retry; cancel, an unsaved path or a missing page does
    /// nothing.
    /// </summary>
    public static void OnLoginAfterOutOfTime(bool bConfirmed,CDataArray userData)
    {
        if (!bConfirmed || s_transformPath==null)
        {
            return;
        }
        Transform loginTransform = CMiscHelp.FindTransFromUICamera(s_transformPath);
        if (null == loginTransform)
        {
            return;
        }
        loginTransform.SendMessage("OnClickGoLoginInGame", SendMessageOptions.DontRequireReceiver);
    }

	void Start ()
	{
        m_TimeLabor = Time.timeSinceLevelLoad;
        s_transformPath = CMiscHelp.FindTransNameFromUICamera(transform);
        ShowBackground();
        CGyroscope2DHelp.Run();

        // On Android and iPhone with the UI package feature on, the dynamic font of the
        // Features/fontPre prefab is removed from UIFont's private static _fontList through
        // reflection, then the font and the prefab are destroyed; any exception is swallowed so
        // Start still completes.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (CUIPkgService.IfEnableUIPkg())
            {
                try
                {
                    GameObject fontObj = Resources.Load("Features/fontPre") as GameObject;
                    if (null != fontObj)
                    {
                        UIFont font = fontObj.GetComponent<UIFont>();
                        Font dynFont = font.dynamicFont;
                        if (null != dynFont)
                        {
                            Type fontType = typeof(UIFont);
                            if (fontType != null)
                            {
                                FieldInfo fieldInfo = fontType.GetField("_fontList", BindingFlags.NonPublic | BindingFlags.Static);
                                if (fieldInfo != null)
                                {
                                    List<Font> fontList = (List<Font>)fieldInfo.GetValue(null);
                                    if (fontList != null)
                                    {
                                        fontList.Remove(dynFont);
                                    }
                                }
                            }

                            UnityEngine.Object.DestroyImmediate(dynFont, true);
                        }
                        UnityEngine.Object.DestroyImmediate(fontObj, true);
                    }
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Stops the gyroscope helper started in Start.
    /// </summary>
    private void OnDestroy()
    {
        CGyroscope2DHelp.Stop();
    }

    void Update()
    {
        // Offsets are applied only on frames where the gyroscope helper reports an update.
        if (CGyroscope2DHelp.OnUpdate())
        {
            Vector2 curVersor = CGyroscope2DHelp.CurValue;

            if (null != m_background)
            {
                // The background's x and y are set outright from the value, not added to an
                // original position; a value of (0.5, -0.5) puts it at (74, -49).
                Vector3 curPos = m_background.transform.localPosition;
                curPos.x = 148.0f * curVersor.x;
                curPos.y = 98.0f * curVersor.y;
                m_background.transform.localPosition = curPos;
            }

            if (null != m_girl1)
            {
                Vector3 curPos = Vector3.zero;
                // Both girls move twice as far as the boy per unit of the value, which layers the
                // parallax; z is kept from the original.
                curPos.x = m_girl1.m_posOrg.x + 0.08f * curVersor.x;
                curPos.y = m_girl1.m_posOrg.y + 0.04f * curVersor.y;
                curPos.z = m_girl1.m_posOrg.z;
                m_girl1.m_transTarget.localPosition = curPos;
            }

            if (null != m_girl2)
            {
                Vector3 curPos = Vector3.zero;
                curPos.x = m_girl2.m_posOrg.x + 0.08f * curVersor.x;
                curPos.y = m_girl2.m_posOrg.y + 0.04f * curVersor.y;
                curPos.z = m_girl2.m_posOrg.z;
                m_girl2.m_transTarget.localPosition = curPos;
            }

            if (null != m_boy)
            {
                Vector3 curPos = Vector3.zero;
                curPos.x = m_boy.m_posOrg.x + 0.04f * curVersor.x;
                curPos.y = m_boy.m_posOrg.y + 0.02f * curVersor.y;
                curPos.z = m_boy.m_posOrg.z;
                m_boy.m_transTarget.localPosition = curPos;
            }
        }

        // The flag is cleared first so this block runs once per change. The connection is then
        // closed, IsFirstTimeLinked is set, the new server name is shown, and the configured
        // logicServerID (default 1) is passed to CPriroNorApi.
        if (CServerChoice.GetInstance().IsSelectionChanged)
        {
            CServerChoice.GetInstance().IsSelectionChanged = false;

            CServerChoice.GetInstance().IsFirstTimeLinked = true; 
            CRoot.GetInstance().GetNetControl().Close();
            m_LastLoginedServerName.text = CServerChoice.GetInstance().selectedServerName;
            CPriroNorApi prironorApi = GameObject.Find("prironorApi").GetComponent<CPriroNorApi>();
            if (prironorApi != null)
            {
                prironorApi.SetServerID(ZaldaDor.Net.CNetServerConfig.GetInstance().GetConfigString("logicServerID", "1"));
            }
        }

        if (m_isWaiting)
        {
            // Once the network timeout has passed, the spinner stops and a confirm/cancel box
            // offers a retry through OnLoginAfterOutOfTime.
            if (Time.timeSinceLevelLoad - m_waitedTime > ZaldaDor.Common.NET_MESSAGE_OVER_TIME)
            {
                _SetWaitingState(false);
                CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("Server_No_Response"), new OnMsgBoxClkCallBack(OnLoginAfterOutOfTime), null);
            }
            else
            {
                // Turns the spinner once per second. The angle is 360 minus 360 times the
                // fractional second, so at 2.25 s it is 270, and it falls toward 0 before
                // wrapping.
                float fDegree = Time.timeSinceLevelLoad;
                fDegree = 360.0f - (360.0f * (fDegree - Mathf.Floor(fDegree)));
                m_WaitingAnim.transform.localEulerAngles = new Vector3(0.0f, 0.0f, fDegree);
            }
        }
    }

    /// <summary>
    /// Dims both button backgrounds to 30% opacity, skipping any that were not found; OnActiveMsg
    /// restores full opacity.
    /// </summary>
    private void OnDisactiveMsg()
	{
        for (int i = 0; i < m_SpriteList.Length; i++ )
        {
            if (null != m_SpriteList[i])
                m_SpriteList[i].alpha = 0.3f;
        }
    }

    private void OnActiveMsg()
	{
        for (int i = 0; i < m_SpriteList.Length; i++)
        {
            if (null != m_SpriteList[i])
                m_SpriteList[i].alpha = 1.0f;
        }
	}

    /// <summary>
    /// Ignored while waiting. When CPriroNorApi is enabled, its OnClkLogoutOK is called instead of
    /// showing the account page.
    /// </summary>
    private void OnClkOpenAccPage()
    {
        if (m_isWaiting)
        {
            return;
        }

        CPriroNorApi prironorApi = GameObject.Find("prironorApi").GetComponent<CPriroNorApi>();
        if (prironorApi != null && prironorApi.IsEnable())
        {
            prironorApi.OnClkLogoutOK(true,null);
            return;
        }
        GameObject loginPage = GameObject.Find("UI Root (2D)/Camera/Panel");
        logicLogin_main_page logicPage = (null != loginPage) ? loginPage.GetComponent<logicLogin_main_page>() : null;
        if (null != logicPage)
        {
            logicPage.ChangePage(logicLogin_main_page.emPage.em_Page_Account);
        }
    }

    /// <summary>
    /// Refreshes the server name label each time the page becomes active.
    /// </summary>
    private void OnEnable()
    {
        m_LastLoginedServerName.text = CServerChoice.GetInstance().selectedServerName;
    }

    private void OnClickServerList()
    {
        GameObject loginPage = GameObject.Find("UI Root (2D)/Camera/Panel");
        logicLogin_main_page logicPage = (null != loginPage) ? loginPage.GetComponent<logicLogin_main_page>() : null;
        if (null != logicPage)
        {
            logicPage.ChangePage(logicLogin_main_page.emPage.em_Page_ServerChoice);
        }
    }

    /// <summary>
    /// Ignored while waiting. When CPriroNorApi is enabled, login is handed to its ShowLogin.
    /// Otherwise a stored account with a non-empty name and password is logged in through CLogin
    /// and waiting starts; without one, the account page opens.
    /// </summary>
    private void OnClickGoLoginInGame()
    {
        if (m_isWaiting)
        {
            return;
        }

        CPriroNorApi prironorApi = GameObject.Find("prironorApi").GetComponent<CPriroNorApi>();
        if (prironorApi != null && prironorApi.IsEnable())
        {
            prironorApi.ShowLogin("");
            return;
        }
        string acc = "";
        string pwd = "";
        CRoot.GetInstance().GetAccManager().GetCurAcc(ref acc,ref pwd);
        if (acc.Length > 0 && pwd.Length > 0)
        {
            CLogin loginScript = GameObject.Find("UI Root (2D)").GetComponent<CLogin>();
            loginScript.RegisterFunc_LoginAcc(new CLogin._OnRegisterLoginUserAccResult(OnResult));
            loginScript.LoginAcc(acc, pwd);
            _SetWaitingState(true);
        }
        else
        {
            OnClkOpenAccPage();
        }        
    }

    private void ShowLoginButton(string showText)
    {
        CLogin loginScript = GameObject.Find("UI Root (2D)").GetComponent<CLogin>();
        if (null != loginScript)
        {
            loginScript.ShowLoginButton(showText);
        }
    }

    /// <summary>
    /// Expects a comma-separated reply of four fields, such as a,b,c,42. The first three go to
    /// LoginPrironor, and outside THAI the fourth is also parsed as a 64-bit integer; a different
    /// count is only logged. OnResult is registered before the call, and waiting starts after it.
    /// </summary>
    private void OnLoginFinished(string msg)
    {
        string[] vecRecivedMsg = msg.Split(',');
        if (4 != vecRecivedMsg.Length)
            IHelp.GetLogManager().LogFile("Valid login data");

        CLogin loginScript = GameObject.Find("UI Root (2D)").GetComponent<CLogin>();
        loginScript.RegisterFunc_LoginAcc(new CLogin._OnRegisterLoginUserAccResult(OnResult));
        if (0 == String.Compare("THAI", DMResourceInterface.GetCurrentLanguage()))
            loginScript.LoginPrironor(vecRecivedMsg[0], vecRecivedMsg[1], vecRecivedMsg[2], CRoot.GetInstance().GetAccManager().GetWhiteSign());
        else
            loginScript.LoginPrironor(vecRecivedMsg[0], vecRecivedMsg[1], vecRecivedMsg[2], Int64.Parse(vecRecivedMsg[3]), CRoot.GetInstance().GetAccManager().GetWhiteSign());
        _SetWaitingState(true);
        Debug.Log("OnLoginFinished wait server result");
    }

    /// <summary>
    /// Same handling as OnLoginFinished, for the guest reply.
    /// </summary>
    private void OnLoginFinished_Guest(string msg)
    {
        string[] vecRecivedMsg = msg.Split(',');
        if (4 != vecRecivedMsg.Length)
            IHelp.GetLogManager().LogFile("Valid login data");

        CLogin loginScript = GameObject.Find("UI Root (2D)").GetComponent<CLogin>();
        loginScript.RegisterFunc_LoginAcc(new CLogin._OnRegisterLoginUserAccResult(OnResult));
        if (0 == String.Compare("THAI", DMResourceInterface.GetCurrentLanguage()))
            loginScript.LoginPrironor(vecRecivedMsg[0], vecRecivedMsg[1], vecRecivedMsg[2], CRoot.GetInstance().GetAccManager().GetWhiteSign());
        else
            loginScript.LoginPrironor(vecRecivedMsg[0], vecRecivedMsg[1], vecRecivedMsg[2], Int64.Parse(vecRecivedMsg[3]), CRoot.GetInstance().GetAccManager().GetWhiteSign());
        _SetWaitingState(true);
        Debug.Log("OnLoginFinished wait server result");
    }

    /// <summary>
    /// Leaves the waiting state on any result. On success it unregisters itself from CLogin and
    /// switches to the node page; a failure leaves the page as it is.
    /// </summary>
    public void OnResult(bool bSuccess)
	{
        Debug.Log("RegisterFunc_LoginAcc result : " + bSuccess); 
        _SetWaitingState(false);
		if (bSuccess)
        {
            CLogin loginScript = GameObject.Find("UI Root (2D)").GetComponent<CLogin>();
            loginScript.RegisterFunc_LoginAcc(null);

            // 切换页面.
            GameObject loginPage = GameObject.Find("UI Root (2D)/Camera/Panel");
            logicLogin_main_page logicPage = (null != loginPage)?loginPage.GetComponent<logicLogin_main_page>():null;
            if (null != logicPage)
            {
                logicPage.ChangePage(logicLogin_main_page.emPage.em_Page_Node);
            }
        }
    }

    /// <summary>
    /// Single place that sets the waiting flag, its start time (-1 when off) and the spinner
    /// visibility together.
    /// </summary>
    private void _SetWaitingState(bool startWating)
    {
        m_isWaiting = startWating;
        m_waitedTime = (startWating ? Time.timeSinceLevelLoad : -1);
        CMiscHelp.SetActive(m_WaitingAnim, startWating);
    }
}
