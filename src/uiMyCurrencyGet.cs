/*
 * Plays the popup that announces a gained currency, then hands the new value to the on-screen
 * counters. InitCurrencyVal parses an underscore-separated string, shows the one root matching the
 * type code, sets that currency's IsShowing flag, fills the label, plays a sound and schedules a
 * one-shot end callback. Each end callback hides all roots, clears the flag, sends a
 * Do*IncressAnim message carrying the second field to both CurrencyGetManager.CurrencyUISimple and
 * the currency's logic script, and closes the popup page. OnShowNext and OnDestroy clear the flags
 * early, and OnPageInit must run before InitCurrencyVal because it caches every node and clip used
 * there.
 */
using System;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;
using ZaldaDor.Framework.Resource;

public class uiMyCurrencyGet : MonoBehaviour
{
    /// <summary>
    /// Amount label inside the gold root; the other three value labels follow the same layout under
    /// their own roots.
    /// </summary>
    private UILabel m_GoldVal;
    private AudioClip m_midi;//播放的声音
    /// <summary>
    /// Multiplier badge shown only for gold gains that carry a surprise type.
    /// </summary>
    private Transform m_RateTimes;

    private UILabel m_BindDiamondVal;
    private AudioClip m_midi2;//播放的声音

    private UILabel m_DiamondVal;
    private AudioClip m_midi3;//播放的声音

    private UILabel m_EnergyVal;
    private AudioClip m_midi4;//播放的声音

    //各种货币展示
    private Transform m_goldroot;
    private Transform m_diamondroot;
    private Transform m_binddiamondroot;
    private Transform m_heartroot;

    /// <summary>
    /// Guards OnPageInit so the node lookups and audio loads happen only once per instance.
    /// </summary>
    private bool isPageInit = false;
    /// <summary>
    /// Type code from the last InitCurrencyVal call. It stays 0 if that method never ran, in which
    /// case OnDestroy clears the gold flag.
    /// </summary>
    private int currencyType = 0;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            //根据不同物品，显示不同节点
            m_goldroot = transform.GetChildComponent<Transform>("uiGoldGet");
            m_diamondroot = transform.GetChildComponent<Transform>("uiDiamondGet");
            m_binddiamondroot = transform.GetChildComponent<Transform>("uiBindDiamondGet");
            m_heartroot = transform.GetChildComponent<Transform>("uiHeartGet");
            // Each of these four label paths must exist: Transform.Find returns null for a missing
            // path, and the chained GetComponent call then fails.
            m_GoldVal = transform.Find("uiGoldGet/panel/uiMin/txt/LabelGold").GetComponent<UILabel>();
            m_midi = IResourceManager.GetInstance().GetAudioClip("uiGoldGet/Midi/GetGold");
            m_RateTimes = transform.Find("uiGoldGet/panel/Multiple");

            m_BindDiamondVal = transform.Find("uiBindDiamondGet/panel/uiMin/txt/LabelGold").GetComponent<UILabel>();
            m_midi2 = IResourceManager.GetInstance().GetAudioClip("uiBindDiamondGet/Midi/GetGold");

            m_DiamondVal = transform.Find("uiDiamondGet/panel/uiMin/txt/LabelGold").GetComponent<UILabel>();
            m_midi3 = IResourceManager.GetInstance().GetAudioClip("uiDiamondGet/Midi/GetGold");

            m_EnergyVal = transform.Find("uiHeartGet/panel/uiMin/txt/LabelGold").GetComponent<UILabel>();
            m_midi4 = IResourceManager.GetInstance().GetAudioClip("uiHeartGet/Midi/GetGold");
        }
    }

    /// <summary>
    /// RPC回调操作。完成时
    /// </summary>
    private void OnShowNext()
    {
        // Each root is checked on its own. For every active root, the flag is cleared, the root is
        // hidden, and the matching window found under the UI camera is told to stop its count-up
        // and jump to its target.
        if (m_goldroot != null && m_goldroot.gameObject.activeSelf)
        {
            CurrencyGetManager.Gold.IsShowing = false;
            CMiscHelp.SetActive(m_goldroot, false);
            //如果UI退出了，没有销毁，通知它，别等了，自杀吧
            Camera ui = IHelp.GetUICamera();
            if (null != ui)
            {
                uiMyGoldWnd single = null != ui ? (uiMyGoldWnd)ui.transform.GetComponentInChildren<uiMyGoldWnd>() : null;
                if (null != single)
                {
                    // SendMessage reaches the private StopGoldIncressAnim by name, and
                    // DontRequireReceiver keeps the call silent if no such method exists.
                    single.transform.SendMessage("StopGoldIncressAnim", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        if (m_binddiamondroot != null && m_binddiamondroot.gameObject.activeSelf)
        {
            CurrencyGetManager.BindDiamond.IsShowing = false;
            CMiscHelp.SetActive(m_binddiamondroot, false);
            //如果UI退出了，没有销毁，通知它，别等了，自杀吧
            Camera ui = IHelp.GetUICamera();
            if (null != ui)
            {
                uiMyBindDiamondWnd single = null != ui ? (uiMyBindDiamondWnd)ui.transform.GetComponentInChildren<uiMyBindDiamondWnd>() : null;
                if (null != single)
                {
                    // On uiMyBindDiamondWnd this snaps the label to its target and hides the
                    // effect and the simple currency UI.
                    single.transform.SendMessage("StopBindDiamondIncressAnim", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        if (m_diamondroot != null && m_diamondroot.gameObject.activeSelf)
        {
            CurrencyGetManager.Diamond.IsShowing = false;
            CMiscHelp.SetActive(m_diamondroot, false);
            //如果UI退出了，没有销毁，通知它，别等了，自杀吧
            Camera ui = IHelp.GetUICamera();
            if (null != ui)
            {
                uiMyDiamondWnd single = null != ui ? (uiMyDiamondWnd)ui.transform.GetComponentInChildren<uiMyDiamondWnd>() : null;
                if (null != single)
                {
                    single.transform.SendMessage("StopDiamondIncressAnim", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        if (m_heartroot != null && m_heartroot.gameObject.activeSelf)
        {
            CurrencyGetManager.Energy.IsShowing = false;
            CMiscHelp.SetActive(m_heartroot, false);
            //如果UI退出了，没有销毁，通知它，别等了，自杀吧
            Camera ui = IHelp.GetUICamera();
            if (null != ui)
            {
                uiMyEnergyWnd single = null != ui ? (uiMyEnergyWnd)ui.transform.GetComponentInChildren<uiMyEnergyWnd>() : null;
                if (null != single)
                {
                    single.transform.SendMessage("StopEnergyIncressAnim", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Only the flag of the last shown type is cleared, which covers a popup that is destroyed
        // before its end callback runs.
        if (currencyType == 0)
        {
            CurrencyGetManager.Gold.IsShowing = false;
        }
        else if (currencyType == 3)
        {
            CurrencyGetManager.BindDiamond.IsShowing = false;
        }
        else if (currencyType == 1)
        {
            CurrencyGetManager.Diamond.IsShowing = false;
        }
        else if (currencyType == 2)
        {
            CurrencyGetManager.Energy.IsShowing = false;
        }
    }

    public void InitCurrencyVal(string strVal)
    {
        //值的组成：数量_结束时间_类型

        string[] datas = strVal.Split(new char[] { '_' });
        // The type is parsed first because it selects the branch. A code outside 0 to 3 matches no
        // branch, so nothing is shown or scheduled.
        CMiscHelp.ToInt(datas[2], ref currencyType);
        if (currencyType == 0)//金币货币
        {
            int showVal = 0;
            CMiscHelp.ToInt(datas[0], ref showVal);
            int ltTime = 0;
            CMiscHelp.ToInt(datas[1], ref ltTime);
            //等待房 多开时 (currencyType)
            //中间房自己开启
            if (WaitingRoomHelper.IsShowCurrentUI)
            {
                CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, true);
            }
            // After this call only the root for this type is active.
            _RootActiveControl();
            CurrencyGetManager.Gold.IsShowing = true;
            CMiscHelp.ResetAnim(this.gameObject);
            m_GoldVal.text = string.Format(CTextHelp.GetInstance().GetText("uiCurrencyGet_coin"), showVal.ToCacheFormatFull());
            if (null != m_midi)
            {
                IHelp.GetSoundManager().PlayOnce(m_midi);
            }
            //乘倍奖励
            m_RateTimes.gameObject.SetActive(false);
            int srpRateType = CExchangeManager.GetInstance().SurpriseType;
            if (null != m_RateTimes && srpRateType > 0)
            {
                // SurpriseType is reset to 0 once it is read, so the badge applies to this gain
                // only.
                CExchangeManager.GetInstance().SurpriseType = 0;
                Transform childGiftBG = m_RateTimes.FindChild("giftBG");
                UISprite background = null != childGiftBG ? childGiftBG.GetComponent<UISprite>() : null;
                string strResName = GetResourceName(srpRateType);
                if (null != background && !string.IsNullOrEmpty(strResName))
                {
                    background.spriteName = strResName;
                    m_RateTimes.gameObject.SetActive(true);
                }
            }
            //(因为是静态全局类，要注册时间使用)
            IHelp.GetEventManager().StopEvent(OnGoldGetAnimEnd);
            IHelp.GetEventManager().PushOnce(2.4f, OnGoldGetAnimEnd, ltTime);
        }
        else if (currencyType == 3)//绑定钻石货币
        {
            int showVal = 0;
            CMiscHelp.ToInt(datas[0], ref showVal);
            int ltTime = 0;
            CMiscHelp.ToInt(datas[1], ref ltTime);
            //等待房 多开时 (currencyType)
            //中间房自己开启
            if (WaitingRoomHelper.IsShowCurrentUI)
            {
                CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, true);
            }
            _RootActiveControl();
            CurrencyGetManager.BindDiamond.IsShowing = true;
            CMiscHelp.ResetAnim(this.gameObject);
            m_BindDiamondVal.text = string.Format(CTextHelp.GetInstance().GetText("uiCurrencyGet_binddiamond"), showVal.ToCacheFormatFull());
            if (null != m_midi2)
            {
                IHelp.GetSoundManager().PlayOnce(m_midi2);
            }
            //(因为是静态全局类，要注册时间使用)
            IHelp.GetEventManager().StopEvent(OnBindDiamondGetAnimEnd);
            // The same 2.4-second delay is used as for gold, and the stop-before-push again keeps
            // a single pending callback.
            IHelp.GetEventManager().PushOnce(2.4f, OnBindDiamondGetAnimEnd, ltTime);
        }
        else if (currencyType == 1)//钻石货币
        {
            int showVal = 0;
            CMiscHelp.ToInt(datas[0], ref showVal);
            int ltTime = 0;
            CMiscHelp.ToInt(datas[1], ref ltTime);
            //等待房 多开时 (currencyType)
            //中间房自己开启
            if (WaitingRoomHelper.IsShowCurrentUI)
            {
                CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, true);
            }
            _RootActiveControl();
            CurrencyGetManager.Diamond.IsShowing = true;
            CMiscHelp.ResetAnim(this.gameObject);
            m_DiamondVal.text = string.Format(CTextHelp.GetInstance().GetText("uiCurrencyGet_diamond"), showVal.ToCacheFormatFull());
            if (null != m_midi3)
            {
                IHelp.GetSoundManager().PlayOnce(m_midi3);
            }
            //(因为是静态全局类，要注册时间使用)
            IHelp.GetEventManager().StopEvent(OnDiamondGetAnimEnd);
            // A repeated diamond gain likewise replaces the pending callback rather than adding
            // another.
            IHelp.GetEventManager().PushOnce(2.4f, OnDiamondGetAnimEnd, ltTime);
        }
        else if (currencyType == 2)//体力货币
        {
            int showVal = 0;
            CMiscHelp.ToInt(datas[0], ref showVal);
            int ltTime = 0;
            CMiscHelp.ToInt(datas[1], ref ltTime);
            //增加体力。(体力获取无提示文字，不做处理)
            IHelp.GetEventManager().PushOnce(0, OnEnergyGetAnimEnd, ltTime);
        }
    }

    /// <summary>
    /// 金币获取动画播放完
    /// </summary>
    private void OnGoldGetAnimEnd(bool firstCall, float fTimeDelta, int userData)
    {
        // All roots are hidden, not just the gold one, so the popup is blank before the page is
        // closed.
        DisActiveAllRoot();
        CurrencyGetManager.Gold.IsShowing = false;
        Transform CurrencyUISimple = CurrencyGetManager.CurrencyUISimple;
        if (null != CurrencyUISimple)
        {
            // Either receiver may be absent. Both are null-checked, and DontRequireReceiver keeps
            // a missing handler silent.
            CurrencyUISimple.SendMessage("DoGoldIncressAnim", userData, SendMessageOptions.DontRequireReceiver);
        }
        MonoBehaviour DTrans = CurrencyGetManager.GetLogicScript(enumCurrencyType.GOLD);
        if (null != DTrans)
        {
            DTrans.transform.SendMessage("DoGoldIncressAnim", userData, SendMessageOptions.DontRequireReceiver);
        }

        // The popup page is closed only after both counters have been sent the new value.
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_CurrencyGet);
    }
    /// <summary>
    /// 绑定钻石获取动画播放完
    /// </summary>
    private void OnBindDiamondGetAnimEnd(bool firstCall, float fTimeDelta, int userData)
    {
        // This follows the gold callback with the bind-diamond flag and message;
        // uiMyBindDiamondWnd receives userData as its count-up target.
        DisActiveAllRoot();
        CurrencyGetManager.BindDiamond.IsShowing = false;
        Transform CurrencyUISimple = CurrencyGetManager.CurrencyUISimple;
        if (null != CurrencyUISimple)
        {
            CurrencyUISimple.SendMessage("DoBindDiamondIncressAnim", userData, SendMessageOptions.DontRequireReceiver);
        }
        MonoBehaviour DTrans = CurrencyGetManager.GetLogicScript(enumCurrencyType.BINDDIAMOND);
        if (null != DTrans)
        {
            DTrans.transform.SendMessage("DoBindDiamondIncressAnim", userData, SendMessageOptions.DontRequireReceiver);
        }

        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_CurrencyGet);
    }

    /// <summary>
    /// 钻石获取动画播放完
    /// </summary>
    private void OnDiamondGetAnimEnd(bool firstCall, float fTimeDelta, int userData)
    {
        // This follows the gold callback with the diamond flag and message; uiMyDiamondWnd
        // receives userData as its count-up target.
        DisActiveAllRoot();
        CurrencyGetManager.Diamond.IsShowing = false;
        Transform CurrencyUISimple = CurrencyGetManager.CurrencyUISimple;
        if (null != CurrencyUISimple)
        {
            CurrencyUISimple.SendMessage("DoDiamondIncressAnim", userData, SendMessageOptions.DontRequireReceiver);
        }
        MonoBehaviour DTrans = CurrencyGetManager.GetLogicScript(enumCurrencyType.DIAMOND);
        if (null != DTrans)
        {
            DTrans.transform.SendMessage("DoDiamondIncressAnim", userData, SendMessageOptions.DontRequireReceiver);
        }

        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_CurrencyGet);
    }

    /// <summary>
    /// 体力获取动画播放完
    /// </summary>
    private void OnEnergyGetAnimEnd(bool firstCall, float fTimeDelta, int userData)
    {
        // This follows the gold callback with the energy flag and message. It is also how the
        // energy branch of InitCurrencyVal reaches the counters, with no popup shown.
        DisActiveAllRoot();
        CurrencyGetManager.Energy.IsShowing = false;
        Transform CurrencyUISimple = CurrencyGetManager.CurrencyUISimple;
        if (null != CurrencyUISimple)
        {
            CurrencyUISimple.SendMessage("DoEnergyIncressAnim", userData, SendMessageOptions.DontRequireReceiver);
        }
        MonoBehaviour DTrans = CurrencyGetManager.GetLogicScript(enumCurrencyType.ENERGY);
        if (null != DTrans)
        {
            DTrans.transform.SendMessage("DoEnergyIncressAnim", userData, SendMessageOptions.DontRequireReceiver);
        }

        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_CurrencyGet);
    }

    private void _RootActiveControl()
    {
        // For codes 0 to 3 exactly one root ends up active, and any other code hides all four.
        CMiscHelp.SetActive(m_goldroot, currencyType == 0);
        CMiscHelp.SetActive(m_binddiamondroot, currencyType == 3);
        CMiscHelp.SetActive(m_diamondroot, currencyType == 1);
        CMiscHelp.SetActive(m_heartroot, currencyType == 2);
    }
    private void DisActiveAllRoot()
    {
        CMiscHelp.SetActive(m_goldroot, false);
        CMiscHelp.SetActive(m_binddiamondroot, false);
        CMiscHelp.SetActive(m_diamondroot, false);
        CMiscHelp.SetActive(m_heartroot, false);
    }

    /// <summary>
    /// Doubles the type by a left shift, so 1 gives "X2" and 2 gives "X4". Any other value gives an
    /// empty name, which InitCurrencyVal treats as no badge.
    /// </summary>
    private string GetResourceName(int surprizeType)
    {
        int margin = surprizeType;
        switch (margin)
        {
            case 1:
            case 2:
                return "X" + (surprizeType << 1);
            default:
                return "";
        }
    }
}
