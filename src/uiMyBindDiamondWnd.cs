/*
 * Shows the bind-diamond balance in a label and animates it counting up to a new value. Start
 * seeds the label from CurrencyGetManager.BindDiamond.PreValue. DoBindDiamondIncressAnim is
 * reached by name through SendMessage from the currency-get popup; it schedules repeated
 * UpdateBindDiamondAnim ticks that interpolate from the shown value to the target, plus a one-shot
 * OnGetAnimEnd that hides the effect. Update polls IsNeedSynchData and snaps straight to CurValue,
 * cancelling any running count-up, so m_OldbindDiamond always matches what the label shows.
 */
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;


public class uiMyBindDiamondWnd : MonoBehaviour
{
    /// <summary>
    /// Last value written to the label, updated on every tick, and the start point of the next
    /// count-up.
    /// </summary>
    private long m_OldbindDiamond;
    /// <summary>
    /// Target of the current count-up, reused by StopBindDiamondIncressAnim to jump straight to the
    /// end.
    /// </summary>
    private long m_CurbindDiamond;
    private UILabel m_labelBindDiamond;
    //图片上的特效根节点
    private GameObject m_GetAnimationRoot;
    
	void Start ()
	{
        m_OldbindDiamond = 0;
        m_CurbindDiamond = 0;
        Transform labelBindDiamond = transform.FindChild("uiRootMin/anchorRT/binddiamond/Label_binddiamond");
        if (null != labelBindDiamond) { m_labelBindDiamond = labelBindDiamond.GetComponent<UILabel>(); }

        // The label is looked up first, because _SetValueInternal silently does nothing while it
        // is missing.
        m_OldbindDiamond = CurrencyGetManager.BindDiamond.PreValue;
        m_CurbindDiamond = m_OldbindDiamond;
        _SetValueInternal(m_OldbindDiamond);
        //缓存特效的根节点
        Transform chilNode = transform.FindChild("uiRootMin/anchorRT/binddiamond/diamondFX");
        if (null != chilNode)
        {
            m_GetAnimationRoot = chilNode.gameObject;
            CMiscHelp.SetActive(m_GetAnimationRoot, false);
        }
	}

	void Update ()
	{
        //接收消息标记，直接更改并停掉动画
        if (CurrencyGetManager.BindDiamond.IsNeedSynchData)
        {
            // The flag is cleared before the value is applied, so each raise of the flag is
            // handled exactly once.
            CurrencyGetManager.BindDiamond.IsNeedSynchData = false;
            DirectChangeBindDiamond(CurrencyGetManager.BindDiamond.CurValue);
        }
	}
    /// <summary>
    /// 绑定钻石动画
    /// </summary>
    private void DoBindDiamondIncressAnim(int targetDiamond)
    {
        m_CurbindDiamond = targetDiamond;
        CMiscHelp.SetActive(m_GetAnimationRoot, true);
        CMiscHelp.ResetAnim(m_GetAnimationRoot);
        if (WaitingRoomHelper.IsShowCurrentUI)
        {
            CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, true);
        }
        // Both events are stopped before new ones are pushed, so a second gain during a running
        // animation restarts the timers instead of stacking a second interpolation; the start
        // value is the currently displayed one.
        IHelp.GetEventManager().StopEvent(OnGetAnimEnd);
        IHelp.GetEventManager().StopEvent(UpdateBindDiamondAnim);
        IHelp.GetEventManager().Push(0, 1.5f, UpdateBindDiamondAnim, (int)m_OldbindDiamond);
        IHelp.GetEventManager().PushOnce(3f, OnGetAnimEnd);

    }
    private void StopBindDiamondIncressAnim()
    {
        DirectChangeBindDiamond(m_CurbindDiamond);
        OnGetAnimEnd(false, 0.0f, 0);
    }
    private void OnGetAnimEnd(bool firstCall, float fTimeDelta, int userData)
    {
        CMiscHelp.SetActive(m_GetAnimationRoot, false);
        CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, false);
    }

    private void DirectChangeBindDiamond(long target)
    {
        // Stopping the interpolation first keeps a pending tick from overwriting the snapped
        // value.
        IHelp.GetEventManager().StopEvent(UpdateBindDiamondAnim);
        m_OldbindDiamond = target;
        m_CurbindDiamond = target;
        _SetValueInternal(target);
    }
    /// <summary>
    /// 更新绑定钻石动画
    /// </summary>
    private void UpdateBindDiamondAnim(bool firstCall, float fTimeDelta, int userData)
    {
        // fTimeDelta is treated as progress from 0 to 1, with userData as the start value. For
        // example, start 100, target 200 and progress 0.25 gives 100*0.75 + 0.25*200 = 125, and
        // from 0.99 onward the exact target is shown.
        int showValue = 0;
        if (0.99f <= fTimeDelta)
        {
            showValue = (int)m_CurbindDiamond;
        }
        else
        {
            double fPercent = Mathf.Clamp(fTimeDelta, 0.0f, 1.0f);
            double midValue = userData * (1 - fPercent) + fPercent * m_CurbindDiamond;
            showValue = (int)midValue;
        }
        m_OldbindDiamond = showValue;
        _SetValueInternal(showValue);
    }
    private void _SetValueInternal(long value)
    {
        if (null != m_labelBindDiamond)
        {
            m_labelBindDiamond.text = value.ToCacheFormatFull();
        }
    }
}
