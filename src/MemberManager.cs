/*
 * Lazily created singleton holding membership state that other code sets and polls: remaining
 * time, price string, update step times and change flags. It also runs purchase and reward-return
 * flows. Buying stores the item id, price and title, checks that recharge is enabled and records a
 * statistic. It then shows a confirm box whose callback starts the recharge with the stored values
 * and hides the renew window if present. Member return rewards are requested by VIP level; the
 * reply is parsed into memberReturn and signalled through isNeedUpdateMemberReturn.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Framework.Misc;

public class MemberManager
{
    /// <summary>
    /// Backing field of Changed; only that property reads or writes it.
    /// </summary>
    private bool mDataChanged = false;

    //==================以下是购买相关================
    private int mBuyId = 0;
    private string mBuyPrice = "";
    private string mBuyTitle = "";

    /// <summary>
    /// Set true after a member return reply is parsed and never cleared in this class, so whoever
    /// consumes the list must reset it.
    /// </summary>
    public bool isNeedUpdateMemberReturn = false;

    private string mPrice = "18,78,90";           // 会员价格, 逗号分隔的三个价格组成的字符串， 如"18,78,90"

    private int mLeftTime;
    private int updateTime_OneStep;
    private int updateTime_TwoStep;

    private int mGetState;
    private static MemberManager s_Instance;

    public static MemberManager GetInstance()
    {
        if (s_Instance != null)
        {
            return s_Instance;
        }

        s_Instance = new MemberManager();

        return s_Instance;
    }

    private MemberManager()
    {
        memberReturn = new List<CAwardItem>();
    }

    public void RequestMemberInfo()
    {
        CDataArray arrayData = new CDataArray();
        arrayData.Push((int)D2S_MSGID.MSGID_GET_VIP_INFO);
        arrayData.Flush();
    }

    /// <summary>
    /// Levels 1 and below have no effect and return an empty string. Higher levels map to 2000 plus
    /// the level minus one, so level 3 gives "2002".
    /// </summary>
    public string GetMemberEffectName(int memberLevel)
    {
        if (memberLevel <= 1)
        {
            return "";
        }

        // 用ID作为特效名                    
        return (2000 + (memberLevel - 1)).ToString();
    }

    /// <summary>
    /// Returns 0 when the recharge config has no unit for the level, otherwise the unit id.
    /// </summary>
    public int GetMemberRechargeID(enumMemberLevel memberLevel)
    {
        CRechargeUnit unit = CRechargeConfig.GetUnitByMemberLevel(memberLevel);
        if (unit == null)
        {
            return 0;
        }

        return unit.ID;
    }

    public static readonly int ONE_HOUR_SECOND = 60 * 60;
    public static readonly int ONE_DAY_SECOND = 60 * 60 * 24;

    public bool IsMatch(enumMemberLevel level)
    {
        // Reads the main role's mbship_lv network property, defaulting to 0, and compares it as an
        // enum with the requested level.
        enumMemberLevel mymLevel = (enumMemberLevel)IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);

        if (mymLevel != level)
        {
            return false;
        }

        return true;
    }

    public bool ActivityMemberChanged
    {
        get;
        set;
    }

    public bool Changed
    {
        get { return mDataChanged; }
        set { mDataChanged = value; }
    }

    public int LeftTime
    {
        get { return mLeftTime; }
        set { mLeftTime = value; }
    }

    public int LeftDay
    {
        get
        {
            // Rounds up, so any part of a day counts as a whole one: 90000 seconds is about 1.04
            // days and gives 2, while 0 seconds gives 0.
            float dLeftday = (float)LeftTime / (float)ONE_DAY_SECOND;

            return Mathf.CeilToInt(dLeftday);
        }
    }

    public int LeftHour
    {
        get
        {
            // Same rounding up by the hour: 3601 seconds gives 2 and 3600 gives 1.
            float dLeftHour = (float)LeftTime / (float)ONE_HOUR_SECOND;

            return Mathf.CeilToInt(dLeftHour);
        }
    }

    public string Price
    {
        get { return mPrice; }
        set { mPrice = value; }
    }

    public int UpdateTime_OneStep
    {
        get { return updateTime_OneStep; }
        set { updateTime_OneStep = value; }
    }

    public int UpdateTime_TwoStep
    {
        get { return updateTime_TwoStep; }
        set { updateTime_TwoStep = value; }
    }

    public int GetState
    {
        get { return mGetState; }
        set { mGetState = value; }
    }
    /// <summary>
    /// The purchase fields are stored before the recharge check, so they are set even when only the
    /// hint is shown. type selects buy (1), continue (2) or update (3) text, and mPage selects one
    /// of three texts; update has texts only for pages 2 and 3. Any other combination leaves
    /// content empty.
    /// </summary>
    public void Buy(int id, int type, int mPage, string _mBuyPrice, string _mBuyTitle)
    {
        mBuyId = id;
        mBuyPrice = _mBuyPrice;
        mBuyTitle = _mBuyTitle;
        if (CNetServerConfig.GetInstance().GetConfigInt("enableRecharge", 0) == 0)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("RechargeNotOpen", true);
            return;
        }
        CInputStatistics.Increase(SIT.RequestRecharge, id, (int)CRechargeManager.GetInstance().RequestFrom);

        string content = "";
        if(type == 1)
        {
            if(mPage == 1)
            {
                content = CTextHelp.GetInstance().GetText("member_sure_buy_1");
                mBuyTitle = CTextHelp.GetInstance().GetText("member_buy_title_1");
            } else if(mPage == 2)
            {
                content = CTextHelp.GetInstance().GetText("member_sure_buy_2");
                mBuyTitle = CTextHelp.GetInstance().GetText("member_buy_title_2");
            } else if(mPage == 3)
            {
                content = CTextHelp.GetInstance().GetText("member_sure_buy_3");
                mBuyTitle = CTextHelp.GetInstance().GetText("member_buy_title_3");
            }
        } else if(type == 2)
        {
            if(mPage == 1)
            {
                content = CTextHelp.GetInstance().GetText("member_sure_continue_1");
                mBuyTitle = CTextHelp.GetInstance().GetText("member_buy_title_1");
            } else if (mPage == 2)
            {
                content = CTextHelp.GetInstance().GetText("member_sure_continue_2");
                mBuyTitle = CTextHelp.GetInstance().GetText("member_buy_title_2");
            } else if (mPage == 3)
            {
                content = CTextHelp.GetInstance().GetText("member_sure_continue_3");
                mBuyTitle = CTextHelp.GetInstance().GetText("member_buy_title_3");
            }
        } else if( type == 3)
        {
            if(mPage == 2)
            {
                content = CTextHelp.GetInstance().GetText("member_sure_update_1");
            } else if( mPage == 3)
            {
                content = CTextHelp.GetInstance().GetText("member_sure_update_2");
            }
        }
        // Whatever title was picked above, the title used for the recharge is the configured
        // unit's Title for mBuyId.
        CRechargeUnit unit = CRechargeConfig.GetUnitByID(mBuyId);
        mBuyTitle = unit.Title;
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, content, OnMsgBoxClkCallBack);
    }

    /// <summary>
    /// Cancel does nothing. On confirm the recharge starts with the fields stored by Buy. The renew
    /// page is hidden only when a Wnd_ActivityMemberRenew child exists under the UI camera.
    /// </summary>
    private void OnMsgBoxClkCallBack(bool bConfirmed, CDataArray userData)
    {
        if(!bConfirmed)
        {
            return;
        }
        CRechargeManager.GetInstance().ProcessRecharge(mBuyId, mBuyPrice, mBuyTitle, "");
        Camera cam = CRoot.GetInstance().GetCamera().GetUICamera();
        if(null != cam)
        {
            Transform rnew = cam.transform.Find("Wnd_ActivityMemberRenew");
            if(null != rnew)
            {
                CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ActivityMenberRenew);
            }
        }
    }

    public void RequestMemberReturn(int vipLevel)
    {
        CDataArray arrayData = new CDataArray();

        arrayData.Push((int)D2S_MSGID.D2S_MSGID_GET_MEMBER_RETURN);
        arrayData.Push(vipLevel);

        arrayData.Flush();
    }

    /// <summary>
    /// Replaces the previous list. Fields are read from index 1 upward, each GetInt defaulting to
    /// 0: a count, then type, data1 and data2 per item. A count of 2 therefore consumes indices 1
    /// through 7. A missing count reads as 0 and yields an empty list, but the update flag is still
    /// raised.
    /// </summary>
    public void GetMemberReturn(CDataArray msg)
    {
        if(msg == null)
        {
            return;
        }
        memberReturn.Clear();
        int position = 0;

        int tCount = msg.GetInt(++position, 0);
        for(int index = 0; index < tCount; ++index)
        {
            int tType = msg.GetInt(++position, 0);
            int tData1 = msg.GetInt(++position, 0);
            int tData2 = msg.GetInt(++position, 0);
            CAwardItem tItem = new CAwardItem(tType, tData1, tData2);
            memberReturn.Add(tItem);
        }
        isNeedUpdateMemberReturn = true;
    }

    /// <summary>
    /// Created empty in the constructor and only ever cleared or filled afterwards, so it is never
    /// null; only this class can replace it.
    /// </summary>
    public List<CAwardItem> memberReturn
    {
        get;private set;
    }
}
