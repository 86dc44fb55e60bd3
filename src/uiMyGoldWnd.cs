/*
 * Shows the player's gold and animates gains. Start reads the saved previous value. Update applies
 * a pending synced value and clears its flag. A gain pushes a tween event and a one-shot event
 * that hides the effect. A direct change stops the tween and writes the value at once.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiMyGoldWnd : MonoBehaviour
{
    void Start()
    {
        m_OldGold = 0;
        m_CurGold = 0;

        //找相关的控件
        Transform valueLabelCtrl = transform.FindChild("uiRootMin/anchorRT/gold/Label_Gold");
        if (null != valueLabelCtrl)
        {
            m_labelGold = valueLabelCtrl.GetComponent<UILabel>();
        }
        //加载保存的数据
        m_OldGold = CurrencyGetManager.Gold.PreValue;
        m_CurGold = m_OldGold;
        _SetValueInternal(m_OldGold);

        //动画的根目录
        Transform animCtrl = transform.FindChild("uiRootMin/anchorRT/gold/goldFX");
        if (null != animCtrl)
        {
            m_GetAnimationRoot = animCtrl.gameObject;
            CMiscHelp.SetActive(m_GetAnimationRoot, false);
        }
    }

    void Update()
    {
        bool bIsSynch = CurrencyGetManager.Gold.IsNeedSynchData;
        if (bIsSynch)
        {
            // Clearing the flag first means each synced value is applied once.
            CurrencyGetManager.Gold.IsNeedSynchData = false;
            DirectChangeGold(CurrencyGetManager.Gold.CurValue);
        }
    }

    void DoGoldIncressAnim(int targetGold)
    {
        m_CurGold = targetGold;
        
        CMiscHelp.SetActive(m_GetAnimationRoot, true);
        CMiscHelp.ResetAnim(m_GetAnimationRoot);

        if (WaitingRoomHelper.IsShowCurrentUI)
        {
            CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, true);
        }

        IHelp.GetEventManager().StopEvent(OnGetAnimEnd);
        IHelp.GetEventManager().StopEvent(UpdateGoldAnim);
        // The old value goes in as user data, so each tick lerps from a fixed start toward
        // m_CurGold.
        IHelp.GetEventManager().Push(0.0f, 1.5f, UpdateGoldAnim, (int)m_OldGold);
        IHelp.GetEventManager().PushOnce(3.0f, OnGetAnimEnd);
    }

    void StopGoldIncressAnim()
    {
        // Jumps straight to the target, then hides the effect and the simple currency UI.
        DirectChangeGold(m_CurGold);

        OnGetAnimEnd(false, 0.0f, 0);
    }

    void OnGetAnimEnd(bool firstCall, float fTimeDelta, int userData)
    {
        CMiscHelp.SetActive(m_GetAnimationRoot, false);
        CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, false);
    }
    //直接修改金币(用在开宝箱的时候不用滚动);
    void DirectChangeGold(long target)
    {
        IHelp.GetEventManager().StopEvent(UpdateGoldAnim);
        m_OldGold = target;
        m_CurGold = target;
        _SetValueInternal(target);
    }

    void UpdateGoldAnim(bool firstCall, float fTimeDelta, int userData)
    {
        float delta = fTimeDelta;

        delta = Mathf.Clamp(delta, 0.0f, 1.0f);
        // The clamped time is the lerp factor. From 100 to 300 at 0.25, this shows 150.
        int target = Mathf.RoundToInt(Mathf.Lerp((float)userData, (float)m_CurGold, delta));

        m_OldGold = target;
        _SetValueInternal(target);
    }

    void _SetValueInternal(long value)
    {
        if (null != m_labelGold)
        {
            m_labelGold.text = CMiscHelp.ToCacheFormatFull(value);
        }
    }

    long m_OldGold = 0;
    long m_CurGold = 0;

    UILabel m_labelGold = null;
    GameObject m_GetAnimationRoot = null;
}
