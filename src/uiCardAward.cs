/*
 * Card reward panel. Enabling it requests details of the current activity. Each frame it waits
 * until that data is ready and newly updated, then shows either the award page or the recharge
 * page, chosen by the remaining-day count. Clicks either accept the award or open recharge.
 */
using UnityEngine;
using ZaldaDor.Logic;

/// <summary>
/// 月卡界面
/// </summary>
public class uiCardAward : MonoBehaviour 
{
    public Transform		m_awardPage;
    public Transform		m_rechargePage;
    public UILabel			m_leftDay;
    public UILabel			m_awardCount;

    void Awake() 
    {
    }

	void Start () 
    {
	}
	
	void Update () 
    {
        // Polled every frame; the panel redraws only when the shared detail reports fresh, ready
        // data.
        IActivityDetail activityInfo = CActivityManager.CurrentActivityDetail;
        if (null == activityInfo)
            return;
        if (activityInfo.IsNewUpdate && activityInfo.IsDataReady)
        {
            OnFreshPage(activityInfo);
        }
	}

    void OnEnable()
    {
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
    }

    protected void OnFreshPage(IActivityDetail activityInfo)
    {
        // The explicit cast requires the current activity to be a CCardActivity; any other type
        // throws InvalidCastException.
        CCardActivity cardInfo = (CCardActivity)activityInfo;
        // A negative remaining-day count selects the recharge page, while zero still shows the
        // award page. For example, -1 gives recharge and 0 gives award.
        if (0 > cardInfo.getLeftDayNum())
        {
            m_awardPage.gameObject.SetActive(false);
            m_rechargePage.gameObject.SetActive(true);
        }
        else
        {
            m_awardCount.text = cardInfo.getAwardCount().ToString();
            m_leftDay.text = cardInfo.getLeftDayNum().ToString();

            m_awardPage.gameObject.SetActive(true);
            m_rechargePage.gameObject.SetActive(false);

            // State 0 enables the accept button; any other state shows the claimed mark and hides
            // the button.
            SetAcceptBtnEnale(0 == cardInfo.getState());
        }

        // Clearing the flag stops Update from redrawing every frame until the next update arrives.
        activityInfo.IsNewUpdate        = false;
    }

    void SetAcceptBtnEnale(bool bEnable)
    {
        m_awardPage.FindChild("Awards/bg3").GetComponent<UISprite>().spriteName = (bEnable ? "GetButton" : "getMark");
        m_awardPage.FindChild("Awards/bg3/btn").gameObject.SetActive(bEnable);
    }

    void OnClickAccept()
    {
        if( enabled )
        {
            // The button is hidden before the request is sent, so it cannot be clicked again
            // meanwhile.
            SetAcceptBtnEnale(false);
            CActivityManager.GetInstance().AcceptAward();
        }
    }
    void OnClickRecharge()
    {
        // Leaves without counting or opening anything when CanDo rejects diamonds.
        if (!CurrencyGetManager.CanDo(enumCurrencyType.DIAMOND))
            return;

        CInputStatistics.Increase(SIT.AddDiamond);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
    }
}
