/*
 * Runs the first-recharge reward page. OnPageShow sets the current activity ID to 2 and requests
 * details when needed. Each frame, Update watches the main role's "IsRecharge" net property and
 * requests the details again when it changes. It also applies new, ready data through OnFreshPage
 * and chooses between the countdown timer and the NPC panel. OnFreshPage fills the three award
 * units and switches between the "want" (recharge) and "get" (claim) buttons, and OnClickAccept
 * acts on whichever of the two is visible. OnPageHide resets the activity ID to -1.
 */
using UnityEngine;


using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiFstRechargeAward : MonoBehaviour {

    public void OnPageInit()
    {
        // Caches the widget lookups only once; the rest of the class reads these fields.
        if (!isPageInit)
        {
            isPageInit = true;
            m_uiRoot = transform.FindChild("uiRootMin/root").gameObject;
            m_WantRoot = transform.FindChild("uiRootMin/root/bg3new/root/Wantroot").gameObject;
            m_GetRoot = transform.FindChild("uiRootMin/root/bg3new/root/Getroot").gameObject;            
            m_BtnRoot = transform.FindChild("uiRootMin/root/bg3new").gameObject;
            m_MinLabel = transform.FindChild("uiRootMin/root/bg2/DH/countDownRoot/countMin").GetComponent<UILabel>();
            m_SecLabel = transform.FindChild("uiRootMin/root/bg2/DH/countDownRoot/countSec").GetComponent<UILabel>();
            // The array is sized by m_GiftCount, which is 3, and exactly three children are
            // assigned below.
            m_AwardRoot = new uiAwardUnit[m_GiftCount];
            m_AwardRoot[0] = transform.FindChild("uiRootMin/root/baoxiang/baoxiang").GetComponent<uiAwardUnit>();
            m_AwardRoot[1] = transform.FindChild("uiRootMin/root/baoxiang/baoxiang1").GetComponent<uiAwardUnit>();
            m_AwardRoot[2] = transform.FindChild("uiRootMin/root/baoxiang/baoxiang2").GetComponent<uiAwardUnit>();
            m_Timer = transform.Find("uiRootMin/root/bg2");
            m_NPC = transform.FindChild("uiRootMin/root/NPC");
            m_Wait = transform.FindChild("uiRootMin/root/wait").GetComponent<UITexture>();
            m_NPCParticle = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/root/1020/Particle System 5");

            m_Texture = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/root/mengmengda/JBmengmengda");
        }
    }
   
    void Update()
    {
        CActivityFstRechargeAward info = CActivityManager.CurrentActivityDetail as CActivityFstRechargeAward;
        if (info == null)
            return;
        // A change in the recharge flag, for example after a purchase, starts a new request;
        // OnFreshPage stores the new value so the request is not repeated.
        if (m_recharge != IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0))
        {
            m_recharge = IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0);
            CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);           
        }
        if (info.IsDataReady)
        {
            if (info.IsNewUpdate)
            {
                info.IsNewUpdate = false;
                OnFreshPage(info);
            }
            // IsShowNpc works as a latch: once it is set, the countdown is no longer recalculated
            // and the NPC stays visible.
            if (info.IsShowNpc)
            {
                ShowLeft(info.IsShowNpc);
            }
            else
            {
                InitLeftUiByInfo(info);
            }
        }
        else
        {
            CMiscHelp.SetLoadingAnim(m_Wait);
        }

    }

    private void InitLeftUiByInfo(CActivityFstRechargeAward recharge_info)
    {
        // After a recharge, the timer shows dashes; the NPC appears and is latched when
        // GetHourRechargeState returns 0.
        if (IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0) > 0)
        {
            if (m_MinLabel != null)
                m_MinLabel.text = "-";
            if (m_SecLabel != null)
                m_SecLabel.text = "-";
            if (recharge_info.GetHourRechargeState() == 0)
            {
                ShowLeft(true);
                recharge_info.IsShowNpc = true;
            }
            else
            {
                ShowLeft(false);
            }
        }
        else
        {
            // Without a recharge, the remaining seconds are shown as minutes and seconds; for
            // example, 125 shows "02" and "05". Zero or less switches to the NPC and latches it.
            long show_time = recharge_info.GetRemainSecond();
            if (show_time > 0)
            {
                ShowLeft(false);
                long min = show_time / 60;
                long sec = show_time % 60;
                if (m_MinLabel != null)
                    m_MinLabel.text = AddZero(min);
                if (m_SecLabel != null)
                    m_SecLabel.text = AddZero(sec);
            }
            else
            {
                ShowLeft(true);
                recharge_info.IsShowNpc = true;
            }
        }
    }

    private string AddZero(long time)
    {
        // Pads only single digits; 7 becomes "07", while 60 stays "60".
        if (time < 10)
            return "0" + time.ToString();
        else
            return time.ToString();
    }

    /// <summary>
    /// Always hides the loading spinner and the NPC particle, and shows exactly one of the timer
    /// and the NPC.
    /// </summary>
    private void ShowLeft(bool isNpc)
    {
        m_Wait.gameObject.SetActive(false);
        CMiscHelp.SetActive(m_Timer, !isNpc);
        CMiscHelp.SetActive(m_NPC, isNpc);
        if (m_NPCParticle != null)
        {
            CMiscHelp.SetActive(m_NPCParticle, false);
        }
    }

    public void OnPageShow()
    {
        // For English, the texture is moved and rescaled.
        if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
        {
            m_Texture.localPosition = new Vector3(90, 20, -2);
            m_Texture.localScale = new Vector3(370, 160, 1);
        }
        CMiscHelp.SetAvatarVisible(false);
        CActivityManager.CurrentActivityID = 2;
        CActivityFstRechargeAward info = CActivityManager.CurrentActivityDetail as CActivityFstRechargeAward;
        // Details are requested again unless ready data already shows the NPC.
        if (info != null)
        {
            if (info.IsDataReady)
            {
                if (!info.IsShowNpc)
                {
                    CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
                }
            }
            else
            {
                CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
            }
        }
        else
        {
            CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
        }
        CMiscHelp.PlayUIFadeInAnim(m_uiRoot);
    }

    private void OnPageHide()
    {
        CActivityManager.CurrentActivityID = -1;
        CMiscHelp.PlayUIFadeOutAnim(m_uiRoot, enumPersonPage.PersonPage_FstRecharge);
    }

    private void OnFreshPage(CActivityFstRechargeAward activityData)
    {
        if (activityData == null)
            return;
        // Each award unit receives the award at its own index.
        for (int i = 0; i < m_AwardRoot.Length; ++i)
        {
            if (m_AwardRoot[i] != null)
            {
                m_AwardRoot[i].SetData(activityData.GetAwardByIndex(i));
            }
        }
        if (m_WantRoot == null || m_GetRoot == null || m_BtnRoot == null)
            return;
        m_BtnRoot.SetActive(true);
        // After a recharge, GetState returning 1 hides the whole button area; any other state
        // shows the claim button. Without a recharge, the recharge button is shown.
        if (IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0) > 0)
        {
            if (activityData.GetState() == 1)
            {
                m_BtnRoot.SetActive(false);
            }
            else
            {
                m_WantRoot.SetActive(false);
                m_GetRoot.SetActive(true);
            }           
        }
        else
        {
            m_WantRoot.SetActive(true);
            m_GetRoot.SetActive(false);
        }
        m_recharge = IHelp.GetMainRole().GetNetProperty().GetFloat("IsRecharge", 0);
    }

    private void OnClickAccept()
    {
        if (m_WantRoot == null || m_GetRoot == null)
            return;
        // Claims when only the "get" button is active, and opens the recharge page when only the
        // "want" button is active; if both or neither are active, nothing happens.
        if (!m_WantRoot.activeInHierarchy && m_GetRoot.activeInHierarchy)
        {
            CActivityManager.GetInstance().AcceptAward();
            m_BtnRoot.SetActive(false);
        }
        else if(m_WantRoot.activeInHierarchy && !m_GetRoot.activeInHierarchy)
        {
            // Stops early when CurrencyGetManager reports that diamonds cannot be obtained now;
            // otherwise the click is counted before the recharge page opens.
            if(!CurrencyGetManager.CanDo(enumCurrencyType.DIAMOND))
                return;
			CInputStatistics.Increase(SIT.AddDiamond);
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
        }
        
    }

    private void OnClickToMainPage()
    {        
        Camera MyRoot3D = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != MyRoot3D)
        {
             // DontRequireReceiver means no error is raised if nothing on the UI camera object
             // handles "Return2MainPage".
             MyRoot3D.gameObject.SendMessage("Return2MainPage", SendMessageOptions.DontRequireReceiver);
        }
    }

    private GameObject m_uiRoot;
    private GameObject m_WantRoot;
    private GameObject m_GetRoot;
    private GameObject m_BtnRoot;
    private UILabel m_MinLabel;
    private UILabel m_SecLabel;
    private uiAwardUnit[] m_AwardRoot;
    private Transform m_Timer;
    private Transform m_NPC;
    private UITexture m_Wait;
    private bool isPageInit;
    private float m_recharge;
    private Transform m_NPCParticle;
    private Transform m_Texture;
    private int m_GiftCount = 3;
}
