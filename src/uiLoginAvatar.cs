/*
 * Runs the role-creation form: choosing a sex, typing or randomizing a name, and submitting a
 * create-role message to the server. m_activeSex is -1 until a sex button is clicked, then 0 for
 * male or 1 for female. That value drives the random-name request, the random button's visibility
 * and the sex put into the message. Each sex click also forwards OnActiveMale or OnActiveFemale to
 * the 3D root. Update copies a new random name into the label whenever CChangeNameManager flags
 * one.
 */
using UnityEngine;
using System.Security.Cryptography;
using ZaldaDor;
using ZaldaDor.Net;
using ZaldaDor.Net.Protocol;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Plugin;

public class uiLoginAvatar : MonoBehaviour
{
    public UILabel LabelName;
    public GameObject Obj3DRoot;
    public Transform BtnRandomName;

    int m_activeSex;
    /// <summary>
    /// This holds the label's text as captured in Awake; submitting that exact text is rejected in
    /// the same way as an empty name.
    /// </summary>
    string m_InitString;

    void Awake() 
    {
        m_activeSex = -1;
        m_InitString = LabelName.text;

        InitInputNameLength();

        CMiscHelp.EnableDefaultValue(LabelName);
    }

	// Use this for initialization
	void Start () 
    {
        CRoot.GetInstance().OnSceneLoadedEnd();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The flag is cleared before the label is written, so each new name is applied once.
        if (CChangeNameManager.GetInstance().IsNeedRefreshName)
        {
            CChangeNameManager.GetInstance().IsNeedRefreshName = false;
            LabelName.text = CChangeNameManager.GetInstance().NewName;
        }
	}

    void InitInputNameLength()
    {
        if (LabelName != null)
        {
            UIInput input = CMiscHelp.GetParentComponent<UIInput>(LabelName.transform);
            if (input != null)
            {
                // Simplified Chinese uses the changeNameMax setting (default "6,0") and every
                // other language uses changeNameMaxEN (default "14,0"). The string is passed to
                // SetInputLimit unchanged.
                if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
                {
                    string str = CMiscConfig.GetInstance().GetValue("changeNameMax", "6,0");
                    CMiscHelp.SetInputLimit(input, str);
                }
                else
                {
                    string str = CMiscConfig.GetInstance().GetValue("changeNameMaxEN", "14,0");
                    CMiscHelp.SetInputLimit(input, str);
                }
            }
        }
    }

    /// <summary>
    /// Runs after Awake and on every re-enable. It forgets the chosen sex, so the player must pick
    /// again before submitting, and it re-evaluates the random button against both name libraries.
    /// </summary>
    void OnEnable()
    {
        m_activeSex = -1;
        RefreshRandomButtonState();
    }

    void OnClkChooseMale()
    {
        ChooseSex(true);
        Obj3DRoot.SendMessage("OnActiveMale", SendMessageOptions.DontRequireReceiver); 
    }

    void OnClkChooseFemale()
    {
        ChooseSex(false);
        Obj3DRoot.SendMessage("OnActiveFemale", SendMessageOptions.DontRequireReceiver); 
    }

    /// <summary>
    /// The checks run in order: a sex is chosen, the name is neither empty nor the initial label
    /// text, and the name passes the sensitive-word check. The first failure shows its message key
    /// and stops the submit.
    /// </summary>
    void OnClkSubmit()
    {
        if (0 > m_activeSex) 
        {
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, "SexCantEmpty", null);
            return;
        }

        string name = LabelName.text;
        if (string.IsNullOrEmpty(name) || string.Compare(m_InitString, name) == 0)
        {
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, "NameCantEmpty", null);
            return;
        }
        if (!CSensitiveWordManager.GetInstance().IfRoleNameValid(name))
        {
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, "role_name_invalid_client", null);
            return;
        }

        // m_activeSex is 0 or 1 here. A value of 0 gives bIsMale true, which RegisterAvatar turns
        // back into Sex 0, and a value of 1 gives Sex 1.
        RegisterAvatar(name, (0 == m_activeSex)? true : false, m_activeSex);
    }

    /// <summary>
    /// With no sex chosen, -1 is passed. This call sets no label itself; Update copies NewName once
    /// the manager raises IsNeedRefreshName.
    /// </summary>
    void OnClkRandom()
    {
        CChangeNameManager.GetInstance().GetRandomName(m_activeSex, true, 3);
    }


    void ChooseSex(bool bMale)
    {
        int sex = (bMale) ? 0 : 1;
        // Clicking the current sex again returns early without refreshing the random button,
        // although the click handlers still forward the 3D message.
        if (m_activeSex == sex) return;

        m_activeSex = sex;
        RefreshRandomButtonState();
    }

    /// <summary>
    /// Before a choice is made, the button shows if either name library (0 or 1) has names. After a
    /// choice, only that sex's library counts.
    /// </summary>
    void RefreshRandomButtonState()
    {
        bool bHave = true;
        if (m_activeSex < 0)
        {
            bHave = (!CRandomRoleName.GetInstance().IsEmptyNameLib(0) ||
                     !CRandomRoleName.GetInstance().IsEmptyNameLib(1));
        }
        else
        {
            bHave = (!CRandomRoleName.GetInstance().IsEmptyNameLib(m_activeSex));
        }
        CMiscHelp.SetActive(BtnRandomName, bHave);
    }

    /// <summary>
    /// Does nothing when the prironorApi object has no CPriroNorApi component. Otherwise it fills
    /// the create-role message with the name, sex, device, version, channel and handset details,
    /// logs them and passes the message to the net control's RegisterRole.
    /// </summary>
    void RegisterAvatar(string name, bool bIsMale, int nModelID)
    {
        GameObject go = GameObject.Find("prironorApi");
        CPriroNorApi api = go.GetComponent<CPriroNorApi>();
        if (api == null) return;

        CMsgCreateRole msgCreateRole = new CMsgCreateRole();
        msgCreateRole.Sex = (short)((bIsMale) ? 0 : 1);
        msgCreateRole.Name = name;
        msgCreateRole.DevicesId = CSystemTool.GetInstance().GetDeviceId();
        msgCreateRole.GameVersion = CSystemTool.GetInstance().GetAppVersion();

        //渠道号
        msgCreateRole.PrironorChannelId = api.GetChannelId();
        //1进行注册时，上传MobileModel字段，为手机机型（eg:  M9)
        msgCreateRole.MobileModel = CSystemTool.GetInstance().GetMobileModel();

        //MobilePlatform表示该手机的手机平台。（eg: android, iphone）
        msgCreateRole.MobilePlatform = CSystemTool.GetInstance().GetMobilePlatform();

        //进行注册时，上传NetType字段表示客户端所在的网络类型（eg：WiFi，WLAN，TDMA4...）
        msgCreateRole.NetType = CSystemTool.GetInstance().GetNetType();

        //进行注册时，上传OSVersion，表示手机的版本号，
        msgCreateRole.OSVersion = CSystemTool.GetInstance().GetOSVersion();

        //进行注册时，上传ServiceProvider表示手机的运营商名称（eg: CHINA MOIBLE, UNICOM, TELECOM）
        msgCreateRole.ServiceProvider = CSystemTool.GetInstance().GetProviderName();

        Debug.Log("CreateRole devicesId:" + msgCreateRole.DevicesId + ", AppVersion:" + msgCreateRole.GameVersion +
            ", prironorChannelId:" + msgCreateRole.PrironorChannelId + ", mobileModel:" + msgCreateRole.MobileModel + ", MobilePlatform:"
            + msgCreateRole.MobilePlatform + ", netType:" + msgCreateRole.NetType + ", OSVersion:" + msgCreateRole.OSVersion + ", Provider:" + msgCreateRole.ServiceProvider);

        CRoot.GetInstance().GetNetControl().RegisterRole(msgCreateRole);
    }
}
