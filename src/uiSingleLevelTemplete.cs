/*
 * Shows a single award package of up to five items with a claim button, title, optional time range
 * and a recharge text. OnPageInit finds the labels, the button parts and five gift slots, and
 * records the slots' layout positions. OnEnable requests the current activity's detail. Update
 * redraws through _SetData when new ready detail arrives or the manager requests a full refresh.
 * _SetData fills the texts and the button, then SetAwardData centres the active gifts on the
 * recorded slots. OnClickAccept asks the manager to accept only while the package is claimable.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiSingleLevelTemplete : MonoBehaviour
{
    private UILabel m_resTitle;
    private UILabel m_resTime;
    private UILabel m_AwardTitle;
    private UILabel m_resDesc;

    private uiAwardcell[] GiftList;
    
    private UILabel btnDesc;
    private UISprite btnBG;
    private Transform btnRoot;
    /// <summary>
    /// Number of gift slots; the centring arithmetic in SetAwardData works against this count.
    /// </summary>
    private int max = 5;
    private Vector3[] m_GiftPos;
    private float everyLength;
    

    protected CActivityAwardSingleLevel m_CurrentActivityInfo = null;

    public void OnPageInit()
    {
        //首次打开界面或者从不显示到显示状态时，从子节点取UI元素
        m_resTitle = transform.Find("1/title 1").GetComponent<UILabel>();
        m_resTime = transform.Find("2/time").GetComponent<UILabel>();
        m_AwardTitle = transform.Find("2/title 1").GetComponent<UILabel>();
        m_resDesc = transform.Find("LabelDescription").GetComponent<UILabel>();

        btnBG = transform.Find("Awards/btn/root/bg3").GetComponent<UISprite>();
        btnDesc = transform.Find("Awards/btn/root/title").GetComponent<UILabel>();
        btnRoot = transform.Find("Awards/btn/root");

        GiftList = new uiAwardcell[5];

        GiftList[0] = transform.Find("Awards/gift1").GetComponent<uiAwardcell>();
        GiftList[1] = transform.Find("Awards/gift2").GetComponent<uiAwardcell>();
        GiftList[2] = transform.Find("Awards/gift3").GetComponent<uiAwardcell>();
        GiftList[3] = transform.Find("Awards/gift4").GetComponent<uiAwardcell>();
        GiftList[4] = transform.Find("Awards/gift5").GetComponent<uiAwardcell>();

        m_GiftPos = new Vector3[5];
        for (int i = 0; i < max; ++i )
        {
            // Positions are recorded once, so each layout pass starts from the original slots
            // rather than from positions an earlier pass has shifted.
            m_GiftPos[i] = GiftList[i].transform.localPosition;
        }

        // Average spacing between neighbouring slots, e.g. slot x values running from -200 to 200
        // give 100.
        everyLength = (m_GiftPos[4].x - m_GiftPos[0].x) / 4;
    }

    void OnEnable()
    {
        m_CurrentActivityInfo = null;

        //请求活动详细信息
        CActivityManager.GetInstance().RequestActivityDetail(CActivityManager.CurrentActivityID);
    }

    void OnDisable()
    {
    }

    void Update()
    {
        //逻辑数据类型转换
        IActivityDetail temp = CActivityManager.CurrentActivityDetail;
        // The cast is null for any other detail type, so the page waits until a single-level
        // detail is current.
        m_CurrentActivityInfo = temp != null ? temp as CActivityAwardSingleLevel : null;
        if (null == m_CurrentActivityInfo)
        {
            return;
        }

        //从详细查询指令返回时，设置一次界面数据
        if (m_CurrentActivityInfo.IsNewUpdate == true && m_CurrentActivityInfo.IsDataReady == true)
        {
            // Cleared first, so each new ready detail is drawn a single time.
            m_CurrentActivityInfo.IsNewUpdate = false;
            _SetData();
        }

        //从详细查询指令返回时，设置一次界面数据
        if (CActivityManager.GetInstance().IsNeedRefreshAll == true)
        {
            // The flag is shared on the manager and reset here after use, so one request triggers
            // one redraw.
            CActivityManager.GetInstance().IsNeedRefreshAll = false;
            _SetData();
        }
    }

    protected virtual void SetAwardData()
    {
        for (int i = 0; i < GiftList.Length; i++)
        {
            // Every slot is hidden first, so slots left from a larger earlier package don't stay
            // visible.
            GiftList[i].gameObject.SetActive(false);
        }
        //取奖励的个数
        int _AwardCount = m_CurrentActivityInfo.AwardPackage.AwardCount;
        // The free slots are split between both sides. 3 awards give _Row = 1 and _yu = 0, filling
        // slots 1 to 3. 4 awards give _Row = 0 and _yu = 1, so slots 0 to 3 each move right by
        // half a gap. AwardCount must stay within 0 to 5 to index GiftList and m_GiftPos.
        int _Row = (max - _AwardCount) / 2;
        int _yu = (max - _AwardCount) % 2;
        for (int i = 0; i < _AwardCount; ++i)
        {
            GiftList[i].gameObject.SetActive(true);
            GiftList[i].transform.localPosition = m_GiftPos[_Row + i];
            
            if(_yu == 1)
            {
                // With an odd gap, awards move half a gap from the slots starting at _Row; 2
                // awards from slots 1 and 2 end up centred around slot 2.
                GiftList[i].transform.localPosition = new Vector3(GiftList[i].transform.localPosition.x + everyLength / 2, GiftList[i].transform.localPosition.y, GiftList[i].transform.localPosition.z);
            }
            CAwardItem AwardTmp = m_CurrentActivityInfo.AwardPackage.AwardList.GetItemByIndex(i);
            GiftList[i].GetComponent<uiAwardcell>().InitPage(AwardTmp.ConfigId, AwardTmp.Amount);
        }
    }


    private void _SetData()
    {
        //设置每个页签标题
        m_resTitle.text = CActivityManager.CurrentActivityDetail.ActivityName;

        //设置每个页签活动时间
        if (CActivityConfig.GetInstance().GetString(
                CActivityManager.CurrentActivityID,
                "time_format",
                "") != "")
        {
            // The time range is shown only when the activity's "time_format" config entry is
            // non-empty; otherwise the label is cleared.
            m_resTime.text = GetTimeRange();
        }
        else
        {
            m_resTime.text = "";
        }

        //设置每个页签活动描述
        m_resDesc.text = GetDescText();

        //设置按钮信息
        CMiscHelp.SetActive(btnRoot, CActivityManager.GetInstance().SetButtonState(
            m_CurrentActivityInfo.AwardPackage.AwardState,
            btnDesc,
            btnBG,
            btnRoot.transform));

        //设置领取状态以及充值信息
        m_AwardTitle.text = "";

        // A package not yet claimable shows the "DisableAcceptDesc" text. Otherwise
        // "RechargeDiscountDesc" is formatted with the recharge amount as {0} and the discount as
        // {1}, falling back to "RechargeDesc" with only the amount. If both are empty, the title
        // stays blank.
        if (m_CurrentActivityInfo.AwardPackage.AwardState == enumAwardState.DisableAccept)
        {
            m_AwardTitle.text = CActivityConfig.GetInstance().GetString(
                CActivityManager.CurrentActivityID,
                "DisableAcceptDesc",
                "");
        }
        else
        {
            string Desc = CActivityConfig.GetInstance().GetString(
                CActivityManager.CurrentActivityID,
                "RechargeDiscountDesc",
                "");
            if (Desc != "")
            {
                m_AwardTitle.text = string.Format(Desc, m_CurrentActivityInfo.GetRechargeNum, m_CurrentActivityInfo.GetDiscount);
            }
            else
            {
                Desc = CActivityConfig.GetInstance().GetString(
                    CActivityManager.CurrentActivityID, 
                    "RechargeDesc", 
                    "");
                if (Desc != "")
                {
                    m_AwardTitle.text = string.Format(Desc, m_CurrentActivityInfo.GetRechargeNum);
                }
            }
        }

        //设置每个页签滚动列表玩家状态
        SetAwardData();
    }

    private string GetTitleRes()
    {
        return CActivityConfig.GetInstance().GetString(
            CActivityManager.CurrentActivityID,
            "name_full",
            "");
    }

    private string GetTimeRange()
    {
        if (null != m_CurrentActivityInfo)
        {
            return CActivityManager.GetInstance().GetCommonTimeRange(
            m_CurrentActivityInfo.startTime,
            m_CurrentActivityInfo.endTime);
        }

        return "";
    }

    private string GetDescText()
    {
        return CActivityManager.GetInstance().GetCommonDescText(
            CActivityManager.CurrentActivityID);
    }

    private string GetItemName()
    {
        return CActivityConfig.GetInstance().GetString(
            CActivityManager.CurrentActivityID,
            "description_cell",
            "description_cell_" + CActivityManager.CurrentActivityID);
    }

    public void OnClickAccept()
    {
        // Clicks do nothing unless the package is currently claimable.
        if (m_CurrentActivityInfo.AwardPackage.AwardState != enumAwardState.EnableAccept)
        {
            return;
        }

        CActivityManager.GetInstance().AcceptAward();
	}
}
