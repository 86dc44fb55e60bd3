/*
 * Switches the login screen between its main, register, account, activation-code and server-choice
 * panels by toggling the assigned GameObjects. Every page request goes through ChangePage, which
 * sets each panel's active state for that page and then notifies the panel that is shown. The
 * effect root is shown for every page except em_Page_Node. The private OnReturn methods each
 * request one page; OnReturnServerChoice leads to the account page, not the server-choice page.
 */
using UnityEngine;

public class logicLogin_main_page : MonoBehaviour
{
    /// <summary>
    /// These panels are set in the Inspector. ActivePage skips any that are unassigned, but
    /// ChangePage sends messages directly to the main, register, account and activation panels, so
    /// those must be assigned for the pages that message them.
    /// </summary>
    public GameObject m_pageMain;
    public GameObject m_pageAccount;
    public GameObject m_pageRegister;
    public GameObject m_pageActivation;
    public GameObject m_pageServerChoice;
    public GameObject m_effectRoot;

    /// <summary>
    /// em_Page_Node is -1 and the rest count up from 0, so em_Page_ServerChoice is 4. Requesting
    /// em_Page_Node leaves the panels as they are and only hides the effect root.
    /// </summary>
    public enum emPage
    {
        em_Page_Node = -1,
        em_Page_Main = 0,
        em_Page_Register,
        em_Page_Account,
        em_Page_ActivationCode,
        em_Page_ServerChoice
    };

    /// <summary>
    /// Initializes only the location manager; no page is changed here.
    /// </summary>
    public void OnFirstMainPage()
    {
        ZaldaDor.IHelp.GetLocationManager().InitLocation();
    }

    void OnReturnServerChoice()
    {
        ChangePage(emPage.em_Page_Account);
    }

    void OnReturnLogin()
    {
        ChangePage(emPage.em_Page_Account);
    }
    void OnReturnRegister()
    {
        ChangePage(emPage.em_Page_Register);
    }
    void OnReturnMainPage()
    {
        ChangePage(emPage.em_Page_Main);
    }
    void OnReturnActivationInputWnd()
    {
        ChangePage(emPage.em_Page_ActivationCode);
    }

    /// <summary>
    /// Register, Account and ActivationCode keep m_pageMain active beneath their panel and send it
    /// OnDisactiveMsg before opening that panel with OnOpen. ServerChoice also keeps m_pageMain
    /// active but sends no message.
    /// </summary>
    public void ChangePage(emPage page)
    {
        switch (page)
        {
            case emPage.em_Page_Main:
                ActivePage(m_pageAccount, false);
                ActivePage(m_pageRegister, false);
                ActivePage(m_pageMain, true);
                ActivePage(m_pageActivation, false);
                ActivePage(m_pageServerChoice, false);

                // DontRequireReceiver lets a panel without an OnActiveMsg handler ignore the
                // message without a Unity error.
                m_pageMain.SendMessage("OnActiveMsg", SendMessageOptions.DontRequireReceiver);
                break;

            case emPage.em_Page_Register:
                ActivePage(m_pageAccount, false);
                ActivePage(m_pageMain, true);
                ActivePage(m_pageRegister, true);
                ActivePage(m_pageActivation, false);
                ActivePage(m_pageServerChoice, false);
                m_pageMain.SendMessage("OnDisactiveMsg", SendMessageOptions.DontRequireReceiver);
                m_pageRegister.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
                break;

            case emPage.em_Page_Account:
                ActivePage(m_pageRegister, false);
                ActivePage(m_pageMain, true);
                ActivePage(m_pageAccount, true);
                ActivePage(m_pageActivation, false);
                ActivePage(m_pageServerChoice, false);
                m_pageMain.SendMessage("OnDisactiveMsg", SendMessageOptions.DontRequireReceiver);
                m_pageAccount.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
                break;
            case emPage.em_Page_ActivationCode:
                ActivePage(m_pageRegister, false);
                ActivePage(m_pageMain, true);
                ActivePage(m_pageAccount, false);
                ActivePage(m_pageActivation, true);
                ActivePage(m_pageServerChoice, false);
                m_pageMain.SendMessage("OnDisactiveMsg", SendMessageOptions.DontRequireReceiver);
                m_pageActivation.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
                break;
            case emPage.em_Page_ServerChoice:
                ActivePage(m_pageRegister, false);
                ActivePage(m_pageMain, true);
                ActivePage(m_pageAccount, false);
                ActivePage(m_pageActivation, false);
                ActivePage(m_pageServerChoice, true);
                break;
            case emPage.em_Page_Node:
                break;

            // This branch is reached only by integer values outside -1..4 cast to emPage. It hides
            // every panel, and the effect root is still shown because the value is not
            // em_Page_Node.
            default:
                ActivePage(m_pageMain, false);
                ActivePage(m_pageAccount, false);
                ActivePage(m_pageRegister, false);
                ActivePage(m_pageActivation, false);
                ActivePage(m_pageServerChoice, false);
                break;
        }

        // Runs after the switch for every page. For example, em_Page_Account shows the effect
        // root, while em_Page_Node, requested after a successful account login, hides it.
        ActivePage(m_effectRoot, emPage.em_Page_Node != page );
    }

    /// <summary>
    /// Null-safe SetActive used for every panel and for the effect root.
    /// </summary>
    void ActivePage(GameObject obj, bool bActive)
    {
        if ( null != obj)
        {
            obj.SetActive( bActive ); 
        }
    }
}
