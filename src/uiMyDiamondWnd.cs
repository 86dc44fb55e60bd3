/*
 * Shows the diamond balance in a label and animates it toward a new value, mirroring the
 * bind-diamond window but reading CurrencyGetManager.Diamond. Start shows PreValue.
 * DoDiamondIncressAnim is invoked by name through SendMessage; it interpolates from the displayed
 * value to the target over repeated UpdateDiamondAnim ticks, and a 3-second one-shot hides the
 * effect and the simple currency UI. Update snaps to CurValue whenever IsNeedSynchData is raised,
 * and StopDiamondIncressAnim jumps straight to the target.
 */
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;


public class uiMyDiamondWnd : MonoBehaviour
{
    /// <summary>
    /// Value currently on the label, written by every tick, and the start point of the next
    /// count-up.
    /// </summary>
    private long m_OldDiamond;
    private long m_CurDiamond;
    private UILabel m_labelDiamond;

    private GameObject m_GetAnimationRoot;
    
	void Start ()
	{
        m_OldDiamond = 0;
        m_CurDiamond = 0;
        Transform labelDiamond = transform.FindChild("uiRootMin/anchorRT/diamond/Label_Gold");
        if (null != labelDiamond)
        {
            m_labelDiamond = labelDiamond.GetComponent<UILabel>();
        }

        m_OldDiamond = (int)CurrencyGetManager.Diamond.PreValue;
        m_CurDiamond = m_OldDiamond;
        _SetValueInternal(m_OldDiamond);
        
        // The effect root starts hidden and is shown only while a count-up runs.
        Transform chilNode = transform.FindChild("uiRootMin/anchorRT/diamond/diamondFX");
        if (null != chilNode)
        {
            m_GetAnimationRoot = chilNode.gameObject;
            CMiscHelp.SetActive(m_GetAnimationRoot, false);
        }
        
	}

	void Update ()
	{
        if (CurrencyGetManager.Diamond.IsNeedSynchData)
        {
            // The flag is cleared before use, so each sync request is applied once.
            CurrencyGetManager.Diamond.IsNeedSynchData = false;
            DirectChangeDiamond((int)CurrencyGetManager.Diamond.CurValue);
        }
	}

    /// <summary>
    /// 钻石动画
    /// </summary>
    private void DoDiamondIncressAnim(int targetDiamond)
    {
        m_CurDiamond = targetDiamond;
        CMiscHelp.SetActive(m_GetAnimationRoot, true);
        CMiscHelp.ResetAnim(m_GetAnimationRoot);
        if (WaitingRoomHelper.IsShowCurrentUI)
        {
            CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, true);
        }
        // Cancelling both events first makes a repeated gain restart the timers rather than run
        // two interpolations at once.
        IHelp.GetEventManager().StopEvent(OnGetAnimEnd);
        IHelp.GetEventManager().StopEvent(UpdateDiamondAnim);
        IHelp.GetEventManager().Push(0, 1.5f, UpdateDiamondAnim, (int)m_OldDiamond);
        IHelp.GetEventManager().PushOnce(3f, OnGetAnimEnd);

    }
    private void StopDiamondIncressAnim()
    {
        DirectChangeDiamond(m_CurDiamond);
        OnGetAnimEnd(false, 0.0f, 0);
    }
    private void OnGetAnimEnd(bool firstCall, float fTimeDelta, int userData)
    {
        CMiscHelp.SetActive(m_GetAnimationRoot, false);
        CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, false);
    }

    private void DirectChangeDiamond(long target)
    {
        // Stopping the ticks keeps a pending one from overwriting the synced value.
        IHelp.GetEventManager().StopEvent(UpdateDiamondAnim);
        m_OldDiamond = target;
        m_CurDiamond = target;
        _SetValueInternal(target);
    }

    private void UpdateDiamondAnim(bool firstCall, float fTimeDelta, int userData)
    {
        // With start 40, target 100 and progress 0.5, the label shows 70. At progress 0.99 or more
        // it shows the target exactly.
        long showValue = 0;
        if (0.99f <= fTimeDelta)
        {
            showValue = m_CurDiamond;
        }
        else
        {
            double fPercent = Mathf.Clamp(fTimeDelta, 0.0f, 1.0f);
            double midValue = userData * (1 - fPercent) + fPercent * m_CurDiamond;
            showValue = (int)midValue;
        }
        m_OldDiamond = showValue;
        _SetValueInternal(showValue);
    }
    private void _SetValueInternal(long value)
    {
        if (null != m_labelDiamond)
        {
            m_labelDiamond.text = value.ToCacheFormatFull();
        }
    }
}
