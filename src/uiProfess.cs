/*
 * Shows a profession page between a sender and a receiver, as seen by the sender, the receiver or
 * an onlooker. OnPageInit caches the widgets, and Awake and Update load four gift icons.
 * SetProfessNames picks the layout for the local player and starts a once-per-second countdown.
 * Timer moves a label and a progress bar and hides the page once the countdown runs out.
 * SetTxtInfo adds messages to a scrolling list, and OnClickBtn sends each button press to the
 * profession manager by the button's object name.
 */
using UnityEngine;
using ZaldaDor.Logic;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

public class uiProfess : MonoBehaviour
{
    private UILabel mLabelTo;
    private UILabel mLabelFrom;
    /// <summary>
    /// Countdown length in seconds. SetProfessNames sets it to 30 before any timer starts, so the
    /// first value is replaced before Timer divides by it.
    /// </summary>
    private int mWaitTime = 31;
    private GameObject mLeftContainer;
    private GameObject mRightContainer;
    private GameObject mBtnAccept;
    private GameObject mBtnRefuse;
    private GameObject mBtnClose;
    private DMListView mDMListView;
    /// <summary>
    /// Every message shown so far, starting with the padding row from Awake. It is never cleared,
    /// so each SetTxtInfo call rewrites the whole list from it.
    /// </summary>
    private List<string> mContents;
    private string mToName;
    private string mFromName;
    private long mToId;
    private long mFromId;

    private UILabel mLabelProfessInfo;
    private UILabel mLabelTimer;
    private GameObject mProgress;

    /// <summary>
    /// -1 means no countdown is running. Timer and OnDestroy set it back to -1 after killing the
    /// timer.
    /// </summary>
    private int mCountDownTimerID = -1;
    private UITexture mTexture1;
    /// <summary>
    /// Stays false until SetTextureIcon returns true for this icon, and Update keeps retrying while
    /// it is false.
    /// </summary>
    private bool mLoaded1 = false;

    private UITexture mTexture2;
    private bool mLoaded2 = false;

    private UITexture mTexture3;
    private bool mLoaded3 = false;

    private UITexture mTexture4;
    private bool mLoaded4 = false;
    private string path1;
    private string path2;
    private string path3;
    private string path4;

    private bool isPageInit = false;
    /// <summary>
    /// A float, so that mTimeElapsed / mWaitTime in Timer is not integer division. It is reset only
    /// on the first OnPageInit and when a countdown ends.
    /// </summary>
    private float mTimeElapsed = 0;
    /// <summary>
    /// Runs its lookups once, guarded by isPageInit, and later calls do nothing. SetProfessNames
    /// and SetTxtInfo use these cached widgets, so this must run before either of them.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit == false)
        {
            isPageInit = true;
            mDMListView = transform.Find("Panel/Buttom/PanelList").GetComponent<DMListView>();
            mLabelTo = transform.Find("Panel/uiRootMin/Center/LabelTo").GetComponent<UILabel>();
            mLabelFrom = transform.Find("Panel/uiRootMin/Center/LabelFrom").GetComponent<UILabel>();
            mLeftContainer = transform.Find("Panel/uiRootMin/Left").gameObject;
            mRightContainer = transform.Find("Panel/uiRootMin/Right").gameObject;
            mBtnAccept = transform.Find("Panel/uiRootMin/Center/Buttons/Btn_Accept").gameObject;
            mBtnRefuse = transform.Find("Panel/uiRootMin/Center/Buttons/Btn_Refuse").gameObject;
            mBtnClose = transform.Find("Panel/uiRootMin/uiRoot/btn_close").gameObject;
            mLabelProfessInfo = transform.Find("Panel/uiRootMin/Center/NR").GetComponent<UILabel>();
            mLabelTimer = transform.Find("Panel/uiRootMin/Center/NR1").GetComponent<UILabel>();
            mProgress = transform.Find("Panel/uiRootMin/Center/gdt").gameObject;
            mTexture1 = transform.Find("Panel/uiRootMin/Left/Buttons/1001/iconTexture").GetComponent<UITexture>();
            mTexture2 = transform.Find("Panel/uiRootMin/Left/Buttons/1002/iconTexture").GetComponent<UITexture>();
            mTexture3 = transform.Find("Panel/uiRootMin/Left/Buttons/1003/iconTexture").GetComponent<UITexture>();
            mTexture4 = transform.Find("Panel/uiRootMin/Left/Buttons/1004/iconTexture").GetComponent<UITexture>();

            mDMListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
            mCountDownTimerID = -1;
            mTimeElapsed = 0;
        }
    }

    void Awake()
    {
        mContents = new List<string>();

        // The path order follows the buttons 1001 to 1004, which OnClickBtn maps to Gift(1)
        // through Gift(4).
        path1 = CShopManager.GetIconPath((int)enumGift.GIFT_ROSE);
        path2 = CShopManager.GetIconPath((int)enumGift.GIFT_LILY);
        path3 = CShopManager.GetIconPath((int)enumGift.GIFT_PERFUME);
        path4 = CShopManager.GetIconPath((int)enumGift.GIFT_CRYSTAL);
        mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, path1, new Vector3(75, 75, 1));
        mLoaded2 = CMiscHelp.SetTextureIcon(mTexture2, path2, new Vector3(75, 75, 1));
        mLoaded3 = CMiscHelp.SetTextureIcon(mTexture3, path3, new Vector3(75, 75, 1));
        mLoaded4 = CMiscHelp.SetTextureIcon(mTexture4, path4, new Vector3(75, 75, 1));

        // Padding entry, so the list's first row holds no message text.
        mContents.Add("   ");
    }

    /// <summary>
    /// Retries every frame for each icon whose last SetTextureIcon call returned false. Once an
    /// icon's call returns true, it is not tried again.
    /// </summary>
    void Update()
    {
        if (mLoaded1 == false)
        {
            mLoaded1 = CMiscHelp.SetTextureIcon(mTexture1, path1, new Vector3(75, 75, 1));
        }

        if (mLoaded2 == false)
        {
            mLoaded2 = CMiscHelp.SetTextureIcon(mTexture2, path2, new Vector3(75, 75, 1));
        }

        if (mLoaded3 == false)
        {
            mLoaded3 = CMiscHelp.SetTextureIcon(mTexture3, path3, new Vector3(75, 75, 1));
        }

        if (mLoaded4 == false)
        {
            mLoaded4 = CMiscHelp.SetTextureIcon(mTexture4, path4, new Vector3(75, 75, 1));
        }
    }

    /// <summary>
    /// Appends the message and then rebuilds the list: it deletes every row, recreates one row per
    /// stored entry, refills them all and scrolls to the newest one.
    /// </summary>
    public void SetTxtInfo(string txt)
    {
        mContents.Add(txt);
        mDMListView.DeleteAll();
        mDMListView.SetCount(mContents.Count);
        
        for (int i = 0; i < mContents.Count; i++)
        {
            // Row i shows mContents[i], and the text goes to the label on the row's first child.
            mDMListView.GetChild(i).GetChild(0).GetComponent<UILabel>().text = mContents[i];
        }
        mDMListView.MoveToEnd();
	}

    /// <summary>
    /// Stores both ids and names, then picks a layout by comparing them with the local player's id.
    /// Because fromId is checked first, the sender layout wins if both ids match. The sender gets
    /// the gift buttons, the receiver gets Accept and Refuse, and anyone else gets the right-hand
    /// buttons and Close.
    /// </summary>
    public void SetProfessNames(long toId, string to, long fromId, string from)
    {
        mToId = toId;
        mFromId = fromId;
        mToName = to;
        mFromName = from;
        // NGUI colour markup: the hex code colours the name and "[-]" ends the colour.
        mLabelTo.text = "[ff00ae]" + mToName + "[-]";
        mLabelFrom.text = "[ff00ae]" + mFromName + "[-]";
        mWaitTime = 30;

        long id = ZaldaDor.CRoot.GetInstance().GetSceneService().GetMainRole().GetUserId();
        // The local player is the sender, so only the gift buttons are visible.
        if (fromId == id)
        {
            mLeftContainer.SetActive(true);
            mRightContainer.SetActive(false);
            mBtnAccept.SetActive(false);
            mBtnRefuse.SetActive(false);
            mBtnClose.SetActive(false);
            mLabelProfessInfo.text = string.Format(CTextHelp.GetInstance().GetText("prodess_info1"), mToName);
        }
        else if (toId == id)
        {
            mLeftContainer.SetActive(false);
            mRightContainer.SetActive(false);
            mBtnAccept.SetActive(true);
            mBtnRefuse.SetActive(true);
            mBtnClose.SetActive(false);
            mLabelProfessInfo.text = string.Format(CTextHelp.GetInstance().GetText("prodess_info2"), mFromName);
        }
        else
        {
            mLeftContainer.SetActive(false);
            mRightContainer.SetActive(true);
            mBtnAccept.SetActive(false);
            mBtnRefuse.SetActive(false);
            mBtnClose.SetActive(true);
            mLabelProfessInfo.text = string.Format(CTextHelp.GetInstance().GetText("prodess_info3"), mToName, mFromName);
        }
        // Started only after mWaitTime is reset, so the tick count and Timer's arithmetic both use
        // 30; the one tick more is the one that closes the page. A countdown still running from an
        // earlier profession is killed first, so the one id kept names the only timer running.
        CTimerManager.GetInstance().KillTimer(mCountDownTimerID);
        mCountDownTimerID = CTimerManager.GetInstance().CreateTimer(1.0f, Timer, mWaitTime + 1);
    }

    void Timer()
    {
        // text
        // The remaining time is formatted before mTimeElapsed is incremented, so the first tick
        // shows the full 30 and the label lags the bar by one step.
        mLabelTimer.text = string.Format(CTextHelp.GetInstance().GetText("prodess_info4"), (mWaitTime - mTimeElapsed));
        // progress
        float width = 0;
        mTimeElapsed++;
        // For example, after tick 15 the width is 530 * 15 / 30 = 265. After tick 31 it would be
        // 549.67, which the clamp below cuts to 530.
        width = 530 * (mTimeElapsed / mWaitTime);
        // The lower bound of 0.001 keeps the bar's x scale from ever being zero.
        width = Mathf.Clamp(width, 0.001f, 530);
        if (mProgress != null)
        {
            mProgress.transform.localScale = new Vector3(width,6,1);
        }

        // With mWaitTime at 30, this first holds on tick 31, the last of the 31 ticks the timer
        // was created with; that tick's label shows 0. Resetting mTimeElapsed lets the next
        // countdown start from zero.
        if (mWaitTime < mTimeElapsed)
        {
            mTimeElapsed = 0;
            CTimerManager.GetInstance().KillTimer(mCountDownTimerID);
            mCountDownTimerID = -1;
            CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_Profess);
            ZaldaDor.IHelp.GetSoundManager().AutoPlayPause(true);
        }
    }

    /// <summary>
    /// Dispatches on the clicked object's name. These names match the hierarchy paths used in
    /// OnPageInit, so renaming a widget silently drops its action.
    /// </summary>
    void OnClickBtn(GameObject go)
    {
        switch (go.name)
        {
            case "btn_close":
                {
                    CProfessManager.GetInstance().QuiteRoom();
                    break;
                }
            case "1001":
                {
                    CProfessManager.GetInstance().Gift(1);
                    break;
                }
            case "1002":
                {
                    CProfessManager.GetInstance().Gift(2);
                    break;
                }
            case "1003":
                {
                    CProfessManager.GetInstance().Gift(3);
                   
                    break;
                }
            case "1004":
                {
                    CProfessManager.GetInstance().Gift(4);
                   
                    break;
                }
            case "Btn_Accept":
                {
                    // mFromId comes from SetProfessNames, so the answer goes to the sender
                    // recorded there.
                    CProfessManager.GetInstance().ProfessRequest(mFromId, true);
                    break;
                }
            case "Btn_Refuse":
                {
                    CProfessManager.GetInstance().ProfessRequest(mFromId, false);
                    break;
                }
            case "2001":
                {
                    CProfessManager.GetInstance().Boo(1);
                    // Hiding the right-hand container allows one vote until SetProfessNames shows
                    // it again.
                    mRightContainer.SetActive(false);
                    break;
                }
            case "2002":
                {
                    CProfessManager.GetInstance().Boo(0);
                    mRightContainer.SetActive(false);
                    break;
                }
        }
    }

    /// <summary>
    /// Kills a countdown that is still running, so Timer is not called on a destroyed page.
    /// </summary>
    void OnDestroy()
    {
        if (mCountDownTimerID != -1)
        {
            CTimerManager.GetInstance().KillTimer(mCountDownTimerID);
            mCountDownTimerID = -1;
        }
        mLabelTo = null;
        mLabelFrom = null;
        mWaitTime = 0;
        mLeftContainer = null;
        mRightContainer = null;
        mBtnAccept = null;
        mBtnRefuse = null;
    }
}
