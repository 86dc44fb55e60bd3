/*
 * Shows the player's energy as value over maximum and animates changes to it. Start reads the
 * saved previous value and the list of page ids from the NeedShowPhysical config. Update applies
 * any pending synced value and decides whether the energy root is visible. A gain tweens the label
 * from the old value to the target through two event-manager callbacks. A direct change stops that
 * tween and sets the value at once.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiMyEnergyWnd : MonoBehaviour
{
    void Start()
    {
        m_OldEnergy = 0;
        m_CurEnergy = 0;
        
        //找相关的控件

        m_EnergyRoot = transform.FindChild("uiRootMin/anchorRT/heart");		


        Transform valueLabelCtrl = transform.FindChild("uiRootMin/anchorRT/heart/Label_heart");
        if(null != valueLabelCtrl)
        {
            m_labelEnergy = valueLabelCtrl.GetComponent<UILabel>();
        }

        //加载保存的数据
        m_OldEnergy = (int)CurrencyGetManager.Energy.PreValue;
        m_CurEnergy = m_OldEnergy;
        _SetValueInternal(m_OldEnergy);

        //动画的根目录
        Transform animCtrl = transform.FindChild("uiRootMin/anchorRT/heart/heartFX");
        if(null != animCtrl)
        {
            m_GetAnimationRoot = animCtrl.gameObject;
            CMiscHelp.SetActive(m_GetAnimationRoot, false);
        }

        string MiscConfigPageId = CMiscConfig.GetInstance().GetValue("NeedShowPhysical", "-1");
        // Split always returns at least one element, so the id array is always built; the default
        // string gives a single entry.
        string[] NeedShowPhysicalPages = MiscConfigPageId.Split('_');
        if (NeedShowPhysicalPages.Length > 0)
        {
            m_PageIdsNeedShowPhysical = new int[NeedShowPhysicalPages.Length];
            for (int i = 0; i < m_PageIdsNeedShowPhysical.Length; i++)
            {
                CMiscHelp.ToInt(NeedShowPhysicalPages[i], ref m_PageIdsNeedShowPhysical[i]);
            }
        }
    }

    void Update()
    {
        bool bIsSynch = CurrencyGetManager.Energy.IsNeedSynchData;
        if (bIsSynch)
        {
            // The flag is cleared before CurValue is applied, so each sync is applied once.
            CurrencyGetManager.Energy.IsNeedSynchData = false;
            DirectChangeEnergy((int)CurrencyGetManager.Energy.CurValue);
        }

        isNeedShowPhysical = false;
        if (m_PageIdsNeedShowPhysical.Length > 0)
        {
            for (int i = 0; i < m_PageIdsNeedShowPhysical.Length; i++)
            {
                // The first matching page also caches its window root under the UI camera. After
                // that, the cached root being active keeps the energy shown on any page.
                if ((int)CWndController.GetInstance().ActivePage == m_PageIdsNeedShowPhysical[i])
                {
                    isNeedShowPhysical = true;

                    //此处是为了兼容PVE,没有超过,就别做了
                    if (m_PVERoot == null)
                    {
                        m_PVERoot = IHelp.GetUICamera().transform.Find(CWndConfig.GetInstance().GetWndName((enumPersonPage)m_PageIdsNeedShowPhysical[i]));
                    }
                    break;
                }
            }
        }
        if ((m_PVERoot != null) && m_PVERoot.gameObject.activeSelf)
        {
            isNeedShowPhysical = true;
        }
        // Visibility follows the page rules only for CN_SIMPLIFIED. Every other language always
        // shows the energy root.
        if (string.Compare("CN_SIMPLIFIED", DMResourceInterface.GetCurrentLanguage()) == 0)
        {
            CMiscHelp.SetActive(m_EnergyRoot, isNeedShowPhysical);
        }
        else
        {
            CMiscHelp.SetActive(m_EnergyRoot, true);
        }
    }

    void DoEnergyIncressAnim(int targetEnergy)
    {
        m_CurEnergy = targetEnergy;

        CMiscHelp.SetActive(m_GetAnimationRoot, true);
        CMiscHelp.ResetAnim(m_GetAnimationRoot);
        if (WaitingRoomHelper.IsShowCurrentUI)
        {
            CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, true);
        }

        // Stopping both pending callbacks first lets a new gain restart, instead of stacking
        // tweens or hiding the effect early.
        IHelp.GetEventManager().StopEvent(OnGetAnimEnd);
        IHelp.GetEventManager().StopEvent(UpdateEnergyAnim);
        // The start value is passed as user data so that every tick lerps from the same fixed
        // start. It cannot use m_OldEnergy, because each tick overwrites that field.
        IHelp.GetEventManager().Push(0.0f, 1.5f, UpdateEnergyAnim, (int)m_OldEnergy);
        IHelp.GetEventManager().PushOnce(3.0f, OnGetAnimEnd);
    }

    void StopEnergyIncressAnim()
    {
        DirectChangeEnergy(m_CurEnergy);

        OnGetAnimEnd(false, 0.0f, 0);
    }

    void OnGetAnimEnd(bool firstCall, float fTimeDelta, int userData)
    {
        CMiscHelp.SetActive(m_GetAnimationRoot, false);

        CMiscHelp.SetActive(CurrencyGetManager.CurrencyUISimple, false);
    }

    //直接修改能量(用在开宝箱的时候不用滚动);
    void DirectChangeEnergy(long target)
    {
        // Stopping the tween first keeps a later tick from overwriting the new value.
        IHelp.GetEventManager().StopEvent(UpdateEnergyAnim);
        m_OldEnergy = target;
        m_CurEnergy = target;
        _SetValueInternal(target);
    }

    void UpdateEnergyAnim(bool firstCall, float fTimeDelta, int userData)
    {
        float delta = fTimeDelta;

        delta = Mathf.Clamp(delta, 0.0f, 1.0f);
        // The time is clamped to 0..1 and used as the lerp factor. From 10 to 30 at 0.5, this
        // shows 20.
        int target = Mathf.RoundToInt(Mathf.Lerp((float)userData, (float)m_CurEnergy, delta));

        m_OldEnergy = target;
        _SetValueInternal(target);
    }

    void _SetValueInternal(long value)
    {
        if (null != m_labelEnergy)
        {
            m_labelEnergy.text = CMiscHelp.ToCacheFormatFull(value) + "/" + CEnergyManager.GetInstance().MaxEnergyValue;
        }
    }
    
    bool isNeedShowPhysical;
    int[] m_PageIdsNeedShowPhysical;
    long m_OldEnergy = 0;
    long m_CurEnergy = 0;

    Transform m_EnergyRoot = null;
    UILabel m_labelEnergy = null;
    GameObject m_GetAnimationRoot = null;
    Transform m_PVERoot = null;
}
