/*
 * Shows one membership level row, with four award cells, a claim button in one of three states,
 * and a time label. The list index is 0-based and the level it shows is index + 1. Update polls
 * the player's membership level and the member manager's flags each frame, and calls initUI to
 * rebuild the button and label whenever either one changes.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiActivityMemberCell : MonoBehaviour
{
    /// <summary>
    /// Starts at -1, which no real level matches, so the first Update always runs initUI.
    /// </summary>
    private int m_MemberLevel = -1;
    private int mGetState = 0;

    private uiActivityMemberAwardCell Obj1;
    private uiActivityMemberAwardCell Obj2;
    private uiActivityMemberAwardCell Obj3;
    private uiActivityMemberAwardCell Obj4;

    private bool isPageInit = false;
    private UILabel m_timeLabel;
    private int m_index;
    private string mLeftTime;

    private Transform CurGetBtnRoot;
    private Transform CurAlreadyGetBtnRoot;
    private Transform CurGrayBtnRoot;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            Obj1 = CMiscHelp.GetChildComponent<uiActivityMemberAwardCell>(transform, "root/gift1new");
            Obj2 = CMiscHelp.GetChildComponent<uiActivityMemberAwardCell>(transform, "root/gift2new");
            Obj3 = CMiscHelp.GetChildComponent<uiActivityMemberAwardCell>(transform, "root/gift3new");
            Obj4 = CMiscHelp.GetChildComponent<uiActivityMemberAwardCell>(transform, "root/gift4new");

            CurGetBtnRoot = CMiscHelp.GetChildComponent<Transform>(transform, "root/BtnRoot/CurBtnRoot/GetRoot");
            CurAlreadyGetBtnRoot = CMiscHelp.GetChildComponent<Transform>(transform, "root/BtnRoot/CurBtnRoot/AlreadyGetRoot");
            CurGrayBtnRoot = CMiscHelp.GetChildComponent<Transform>(transform, "root/BtnRoot/CurBtnRoot/GrayRoot");

            m_timeLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "root/timeLabel");
            
        }
        transform.GetComponent<DMListViewItem>().indexChanged = IndexChanged;
    }
    void Start()
    {
        initUI(m_index + 1);
    }
    /// <summary>
    /// SetIndex uses its argument, so storing m_index afterwards does not affect the awards shown.
    /// Later initUI calls use the stored value.
    /// </summary>
    void IndexChanged(int index)
    {
        SetIndex(index);
        m_index = index;
    }
    /// <summary>
    /// Fills the four cells from the awards configured for level index + 1. The returned list needs
    /// at least four entries.
    /// </summary>
    void SetIndex(int index)
    {
        List<MemberAwardUnit> infoList = MemberAwardConfig.GetInstance().GetMemberAward(index + 1);

        Obj1.SetItemDetail(infoList[0]);
        Obj2.SetItemDetail(infoList[1]);
        Obj3.SetItemDetail(infoList[2]);
        Obj4.SetItemDetail(infoList[3]);
    }

    void Update()
    {
        int level = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
        if (MemberManager.GetInstance().isNeedUpdateMemberReturn)
        {
            MemberManager.GetInstance().isNeedUpdateMemberReturn = false;
        }

        if (level != m_MemberLevel)
        {
            m_MemberLevel = level;
            initUI(m_index + 1);
        }
        // The change flag is cleared only by the row for the player's own level. Rows for other
        // levels leave it set until that row sees it.
        if (MemberManager.GetInstance().ActivityMemberChanged)
        {
            if ((m_index + 1) == m_MemberLevel)
            {
                MemberManager.GetInstance().ActivityMemberChanged = false;
                initUI(m_index + 1);
            }
        }
    }

    /// <summary>
    /// When the player's level equals this row's level, the row shows either a claim button
    /// (GetState 0) or an already-claimed button, plus the time left. Every other row, and every
    /// row when the player has no membership, shows the gray button with the level's text. For
    /// example, at level 2 only the second row can claim.
    /// </summary>
    public void initUI(int index)
    {
        m_MemberLevel = IHelp.GetMainRole().GetNetProperty().GetInt("mbship_lv", 0);
        if (m_MemberLevel > 0)
        {
            mGetState = MemberManager.GetInstance().GetState;

            if (index == m_MemberLevel)
            {
                if (mGetState == 0)
                {
                    CMiscHelp.SetActive(CurGetBtnRoot, true);
                    CMiscHelp.SetActive(CurAlreadyGetBtnRoot, false);
                    CMiscHelp.SetActive(CurGrayBtnRoot, false);
                }
                else
                {
                    CMiscHelp.SetActive(CurGetBtnRoot, false);
                    CMiscHelp.SetActive(CurAlreadyGetBtnRoot, true);
                    CMiscHelp.SetActive(CurGrayBtnRoot, false);
                }

                // More than one day left shows a day count under the time1 text. Otherwise an hour
                // count is shown under the time2 text.
                if (MemberManager.GetInstance().LeftTime > MemberManager.ONE_DAY_SECOND)
                {
                    mLeftTime = CTextHelp.GetInstance().GetText("member_left_time1_" + (m_index + 1)) + MemberManager.GetInstance().LeftDay;
                }
                else
                {
                    mLeftTime = CTextHelp.GetInstance().GetText("member_left_time2_" + (m_index + 1)) + MemberManager.GetInstance().LeftHour;
                }
                
                if (mLeftTime != "")
                {
                    m_timeLabel.text = mLeftTime;
                    CMiscHelp.SetActive(m_timeLabel, true);
                }
            }
            else
            {
                CMiscHelp.SetActive(CurGetBtnRoot, false);
                CMiscHelp.SetActive(CurAlreadyGetBtnRoot, false);
                CMiscHelp.SetActive(CurGrayBtnRoot, true);
                m_timeLabel.text = CTextHelp.GetInstance().GetText("member_left_time1_" + index);
                CMiscHelp.SetActive(m_timeLabel, true);
            }
        }
        else
        {
            CMiscHelp.SetActive(CurGetBtnRoot, false);
            CMiscHelp.SetActive(CurAlreadyGetBtnRoot, false);
            CMiscHelp.SetActive(CurGrayBtnRoot, true);
            m_timeLabel.text = CTextHelp.GetInstance().GetText("member_left_time1_" + index);
            CMiscHelp.SetActive(m_timeLabel, true);
        }
    }

    /// <summary>
    /// A player with membership level 0 only gets a hint. Otherwise two separate requests are sent,
    /// one for each gift type.
    /// </summary>
    void OnClickGift()
    {
        string msg;
        if (m_MemberLevel == 0)
        {
            msg = CTextHelp.GetInstance().GetText("member_get_error");
            CMsgManager.GetInstance().PushHint(msg, false);
            return;
        }
        CDataArray datas = new CDataArray();
        datas.Push((int)(ZaldaDor.Net.CustomClient.CustomClient_REQUEST_MEMBER_DAIMOND));
        datas.Flush();
        IHelp.GetLogManager().Log("get member gift");

        CDataArray datasDiamond = new CDataArray();
        datasDiamond.Push((int)(ZaldaDor.Net.CustomClient.CustomClient_REQUEST_MEMBER_GIFT));
        datasDiamond.Flush();
        IHelp.GetLogManager().Log("get member daimond");
    }
}
