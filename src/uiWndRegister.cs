/*
 * Account registration window. It slides in from the right over 0.3 seconds and submits a new
 * account through CLogin, returning to the main page on success.
 */
using System;
using UnityEngine;

public class uiWndRegister : MonoBehaviour
{
    public UILabel m_Account;
    public UILabel m_Secret0;
    public UILabel m_Secret1;
    /// <summary>
    /// Animation clock in seconds, -1 when idle; the slide runs from x = 480 to 0, so halfway
    /// through it is at 240.
    /// </summary>
    private float m_TimeLabor;
    
    private void Awake()
    {
        m_TimeLabor = -1.0f;
        ZaldaDor.Framework.Misc.CMiscHelp.EnableDefaultValue(m_Account);
    }

    private void OnOpen()
    {
        m_TimeLabor = 0.0f;
        Update();
    }

    private void Update()
    {
        if (-0.5f > m_TimeLabor)
        {
            return;
        }

        m_TimeLabor += Time.deltaTime;
        float labor = (m_TimeLabor / 0.3f);
        if (1.0f < labor)
        {
            labor = 1.0f;
            m_TimeLabor = -1.0f;
        }

        Vector3 vecTmp = transform.localPosition;
        vecTmp.x = Mathf.Lerp(480.0f, 0.0f, labor);
        transform.localPosition = vecTmp;
    }

    private void OnClkRegister()
    {
        // Clicks are ignored while the slide is running.
        if (0.0f < m_TimeLabor)
        {
            return;
        }

        string userName = m_Account.text;
        if (null == userName || 0 == userName.Length)
        {
            return;
        }

        string secret0 = m_Secret0.text;
        string secret1 = m_Secret1.text;
        // Both password fields must be non-empty and equal; otherwise both are cleared and nothing
        // is sent.
        if (null == secret0 || 0 == secret0.Length || null == secret1 || 0 == secret1.Length || 0 != String.Compare(secret0, secret1))
        {
            m_Secret0.text = "";
            m_Secret1.text = "";
            return;
        }

        CLogin loginScript = GameObject.Find("UI Root (2D)").GetComponent<CLogin>();
        loginScript.RegisterFunc_RegAcc(new CLogin._OnRegisterAccResult(OnResult));
        loginScript.RegisterAccount(userName, secret0);
    }

    public void OnResult(bool bSuccess)
    {
        // On success only the callback is unregistered and the page changes; unlike the login
        // window, no account is saved here. A failure clears all three fields.
        if (bSuccess)
        {
            CLogin loginScript = GameObject.Find("UI Root (2D)").GetComponent<CLogin>();
            loginScript.RegisterFunc_RegAcc(null);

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
            m_Account.text = "";
            m_Secret0.text = "";
            m_Secret1.text = "";
        }
    }
}
