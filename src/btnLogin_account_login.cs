/// <summary>
/// 账户登陆
/// </summary>
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Net;


/// <summary>
/// Click handler for the manual account login button. It reads the input labels under its parent
/// object and hands the credentials to the CLogin component on "UI Root (2D)".
/// </summary>
public class btnLogin_account_login : MonoBehaviour {

    /// <summary>
    /// These fields hold the submitted credentials between OnClick and OnResult, because the result
    /// callback receives only a success flag.
    /// </summary>
    string m_userName;
    string m_secret;

	void Start () {	
	}

	void OnClick()
	{
        // If the "prironorApi" object carries a CPriroNorApi that is enabled, the manual form is
        // bypassed and the click does nothing.
        GameObject go = GameObject.Find("prironorApi");
        CPriroNorApi api = go.GetComponent<CPriroNorApi>();
        if (api != null && api.IsEnable()) return;

        //登陆账户
        Transform tfUserName = this.gameObject.transform.parent.Find("input_account/Label");
        UILabel uiUserName = (null != tfUserName) ? tfUserName.gameObject.GetComponent<UILabel>() : null;
        string userName = (null != uiUserName) ? uiUserName.text : "";
        // A missing label object, a missing UILabel or empty text all leave userName empty, so the
        // click ends without logging in. The secret below follows the same rule.
        if ( userName == null || userName.Length == 0 )
            return;

        //登陆密码
        Transform tfSecret = this.gameObject.transform.parent.Find("input_secret/Label");
        UILabel uiSecret = (null != tfSecret) ? tfSecret.gameObject.GetComponent<UILabel>() : null;
        string secret = (null != uiSecret) ? uiSecret.text : "";
        if ( secret == null || secret.Length == 0 )
            return;


        GameObject giLogin = GameObject.Find("UI Root (2D)");
        CLogin logic = giLogin.GetComponent<CLogin>();
        // The callback is registered before LoginAcc is called, so OnResult receives the outcome
        // even if LoginAcc reports it during the call.
        logic.RegisterFunc_LoginAcc(OnResult);
        m_userName = userName;
        m_secret = secret;
        logic.LoginAcc(userName, secret);
	}

    /// <summary>
    /// On success the callback is unregistered, and the credentials are saved as the current
    /// account only when the "Checkbox" toggle is checked. The main page is then switched to
    /// em_Page_Node, which hides its effect root. On failure both input labels are cleared.
    /// </summary>
    public void OnResult( bool bSuccess)
	{
        GameObject go = GameObject.Find("prironorApi");
        CPriroNorApi api = go.GetComponent<CPriroNorApi>();
        if (api != null && api.IsEnable()) return; 

		if(bSuccess )
		{
            GameObject giLogin = GameObject.Find("UI Root (2D)");
            CLogin logic = giLogin.GetComponent<CLogin>();
            logic.RegisterFunc_LoginAcc( null);


            Transform tfCheckbox = this.gameObject.transform.parent.Find("Checkbox");
            UICheckbox cb = (null != tfCheckbox) ? tfCheckbox.gameObject.GetComponent<UICheckbox>() : null;
            if (null != cb && cb.isChecked )
            {
                CRoot.GetInstance().GetAccManager().SetCurAcc(m_userName, m_secret );
                CRoot.GetInstance().GetAccManager().Save();
            }
            

			//进入常规登陆界面
            GameObject giMain = GameObject.Find("UI Root (2D)/Camera/Panel");
            logicLogin_main_page logicMain = (null != giMain)? giMain.GetComponent<logicLogin_main_page>() : null;
            if (null != logicMain)
            {
                logicMain.ChangePage(logicLogin_main_page.emPage.em_Page_Node);
            }
        }
		else
		{
            Transform tfUserName = this.gameObject.transform.parent.Find("input_account/Label");
            UILabel uiUserName = (null != tfUserName) ? tfUserName.gameObject.GetComponent<UILabel>() : null;
			uiUserName.text = "";

            Transform tfSecret = this.gameObject.transform.parent.Find("input_secret/Label");
            UILabel uiSecret = (null != tfSecret) ? tfSecret.gameObject.GetComponent<UILabel>() : null;
			uiSecret.text = "";
		}
	}
}
