/*
 * Account login window. It slides in from the left over 0.3 seconds when opened and fills its
 * fields from the stored account. On a successful CLogin login it saves the entered account and
 * switches to the main page.
 */
using System;
using UnityEngine;

public class uiWndLoginAcc : MonoBehaviour
{
    public UILabel m_Account;
    public UILabel m_Secret;
    /// <summary>
    /// Animation clock in seconds; -1 means idle, and Update treats anything below -0.5 as not
    /// animating.
    /// </summary>
    private float m_TimeLabor;
    private string m_userName;
    private string m_secret;

    private void Awake()
    {
        m_TimeLabor = -1.0f;
        m_userName = string.Empty;
        m_secret = string.Empty;
    }

    private void OnOpen()
    {
        // Restarting the clock and calling Update at once places the window at its start position
        // in the same frame.
        m_TimeLabor = 0.0f;
        Update();

        string account = "";
        string secret = "";
        ZaldaDor.CRoot.GetInstance().GetAccManager().GetCurAcc(ref account, ref secret);
        if (!String.IsNullOrEmpty(account))
        {
            m_Account.text = account;
        }

        if (!String.IsNullOrEmpty(secret))
        {
            m_Secret.text = secret;
        }
    }

    private void Update()
    {
        if (-0.5f > m_TimeLabor)
        {
            return;
        }

        m_TimeLabor += Time.deltaTime;
        // Progress is elapsed time over 0.3 s, clamped at 1, which also resets the clock to idle;
        // after 0.15 s the window is at x = -240.
        float labor = (m_TimeLabor / 0.3f);
        if (1.0f < labor)
        {
            labor = 1.0f;
            m_TimeLabor = -1.0f;
        }

        Vector3 vecTmp = transform.localPosition;
        vecTmp.x = Mathf.Lerp(-480.0f, 0.0f, labor);
        transform.localPosition = vecTmp;
    }

    private void OnClickLonginAcc()
    {
        // Clicks are ignored while the slide-in is still running.
        if (0.0f < m_TimeLabor)
        {
            return;
        }

        string userName = m_Account.text;
        if (null == userName || 0 == userName.Length)
        {
            return;
        }

        string secret = m_Secret.text;
        if (null == secret || 0 == secret.Length)
        {
            return;
        }

        CLogin loginScript = GameObject.Find("UI Root (2D)").GetComponent<CLogin>();
        loginScript.RegisterFunc_LoginAcc(new CLogin._OnRegisterLoginUserAccResult(OnResult));
        // The entered values are kept so that OnResult saves the ones actually used for this
        // login.
        m_userName = userName;
        m_secret = secret;
        loginScript.LoginAcc(userName, secret);
    }

    public void OnResult(bool bSuccess)
    {
        if (bSuccess)
        {
            CLogin loginScript = GameObject.Find("UI Root (2D)").GetComponent<CLogin>();
            loginScript.RegisterFunc_LoginAcc(null);
            // 通知保存登陆结果.
            ZaldaDor.CRoot.GetInstance().GetAccManager().SetCurAcc(m_userName, m_secret);
            ZaldaDor.CRoot.GetInstance().GetAccManager().Save();

            // 切换页面.
            GameObject loginPage = GameObject.Find("UI Root (2D)/Camera/Panel");
            logicLogin_main_page logicPage = (null != loginPage)?loginPage.GetComponent<logicLogin_main_page>():null;
            if (null != logicPage)
            {
                logicPage.ChangePage(logicLogin_main_page.emPage.em_Page_Main);
            }
        }
        else
        {
            // A failed login clears both fields.
            m_Account.text = "";
            m_Secret.text = "";
        }
    }
}
