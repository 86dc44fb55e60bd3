/*
 * Runs the guild challenge boss page, showing the selected boss's name, description, stars,
 * progress bar, ranking list, the player's rank and attempt counts. The selected id lives in the
 * challenge manager's CDataBossID. The page watches that id, and OnUpdateData rebuilds the widgets
 * from the manager's cached info whenever it changes. OnPageShow and the next and previous buttons
 * request the boss list for the current id. Update counts down the click cooldown, retries the
 * boss picture, applies the button flags raised by the manager and mirrors the shared paopao mode
 * flag onto the two mode selectors.
 */
#region

using ZaldaDor;
using ZaldaDor.Logic;
using UnityEngine;
using Object = UnityEngine.Object;
using ZaldaDor.DanceMode;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

#endregion

public class uiNewGuildChallenge : IMonoBase
{
    private UILabel m_bossName;
    private UILabel m_bossDescription;

    private UILabel m_myRank;

    private UILabel m_challengeCount;
    private UILabel m_curProgress;
    private UILabel m_labelLocked;

    private UILabel m_labelPrise;

    private UITexture m_bossPicture;
    private Vector3 m_bossPictureScale;

    private Transform m_bossHP;

    private DMListView m_rankList;
    private Transform m_rankEmpty;

    private Transform m_labelRank;
    private Transform m_lableRankEmpty;

    private Transform m_btnChallenge;
    private Transform m_btnChallengeGrey;
    private Transform m_btnReset;
    private Transform[] m_bossStar;

    private Transform m_classicRoot;
    private Transform m_paopaoRoot;

    /// <summary>
    /// Seconds left before next or previous clicks are accepted. OnPageInit sets it to 0, each
    /// accepted click sets it to 1, and Update subtracts frame time, so only its sign matters.
    /// </summary>
    private float cdTime = 1f;

    private float m_leftTime;

    /// <summary>
    /// True once the boss picture has loaded; OnUpdateData clears it so Update loads the new boss's
    /// picture.
    /// </summary>
    private bool m_bTextureDone;
    private NewChallengeBossData m_bossInfo;

    /// <summary>
    /// Every mode button sets this together with CPveManager.IsPaoPaoMode, so the two stay in step.
    /// </summary>
    private ENUM_KEY_MODE cur_keyMode = ENUM_KEY_MODE.KEY_MODE_CLASSICS;

    public override void OnPageInit()
    {
        cdTime = 0;

        m_leftTime = 1200f;

        m_bTextureDone = false;

        m_bossName = CMiscHelp.GetChildComponent<UILabel>(transform, "Pannel/uiRootMin/center/BOSS3/title");
        m_bossDescription = CMiscHelp.GetChildComponent<UILabel>(transform, "Pannel/uiRootMin/center/BOSS2/title");
        m_myRank = CMiscHelp.GetChildComponent<UILabel>(transform, "Pannel/uiRootMin/center/renkedu/danqianPM/paiming/title 1");
        m_challengeCount = CMiscHelp.GetChildComponent<UILabel>(transform, "Pannel/uiRootMin/center/ChallengeButton/jindu");
        m_curProgress = CMiscHelp.GetChildComponent<UILabel>(transform, "Pannel/uiRootMin/center/BOSS1/label");
        m_labelLocked = CMiscHelp.GetChildComponent<UILabel>(transform, "Pannel/uiRootMin/center/ChallengeButtonGrey/tiaozhan");
        m_labelPrise = CMiscHelp.GetChildComponent<UILabel>(transform, "Pannel/uiRootMin/center/wutuanJL/name 1");

        m_bossPicture = CMiscHelp.GetChildComponent<UITexture>(transform, "Pannel/uiRootMin/center/BOSS3/star");
        // Saved so LoadImage can restore the picture after the loading spinner has rescaled it.
        m_bossPictureScale = m_bossPicture.transform.localScale;

        m_bossHP = CMiscHelp.GetChildComponent<Transform>(transform, "Pannel/uiRootMin/center/BOSS1/title 1/bg 3");

        m_rankList = CMiscHelp.GetChildComponent<DMListView>(transform, "RankList");

        m_rankEmpty = CMiscHelp.GetChildComponent<Transform>(transform, "Pannel/uiRootMin/center/renkedu/bg1");
        m_labelRank = CMiscHelp.GetChildComponent<Transform>(transform, "Pannel/uiRootMin/center/renkedu/danqianPM/paiming");
        m_lableRankEmpty = CMiscHelp.GetChildComponent<Transform>(transform, "Pannel/uiRootMin/center/renkedu/danqianPM/empty");

        m_btnChallenge = CMiscHelp.GetChildComponent<Transform>(transform, "Pannel/uiRootMin/center/ChallengeButton");
        m_btnChallengeGrey = CMiscHelp.GetChildComponent<Transform>(transform, "Pannel/uiRootMin/center/ChallengeButtonGrey");
        m_btnReset = CMiscHelp.GetChildComponent<Transform>(transform, "Pannel/uiRootMin/center/CZButton");

        m_classicRoot = CMiscHelp.GetChildComponent<Transform>(transform, "Pannel/uiRootMin/center/gerenJL/classic/select");
        m_paopaoRoot = CMiscHelp.GetChildComponent<Transform>(transform, "Pannel/uiRootMin/center/gerenJL/paopao/select");

        // There are five star slots, found under the child names star1 to star5.
        m_bossStar = new Transform[5];

        for (var i = 0; i < m_bossStar.Length; ++i)
        {
            m_bossStar[i] =
                CMiscHelp.GetChildComponent<Transform>(transform,
                    "Pannel/uiRootMin/center/BOSS3/xingji/star" + (i + 1));
        }

        BindBtnClk("Pannel/uiRootMin/center/LRButton/L", OnClkNextBtn);
        BindBtnClk("Pannel/uiRootMin/center/LRButton/L 1", OnClkProBtn);
        BindBtnClk("Pannel/uiRootMin/center/help/helpButton", OnClkHelpBtn);

        BindBtnClk("Pannel/uiRootMin/center/ChallengeButton", OnClkStartChallenge);
        BindBtnClk("Pannel/uiRootMin/center/ChallengeButtonGrey", OnClkGreyBtn);

        BindBtnClk("Pannel/uiRootMin/center/CZButton", OnClkResetBtn);

        BindBtnClk("Pannel/uiRootMin/center/gerenJL/classic", OnClkClassicMode);
        BindBtnClk("Pannel/uiRootMin/center/gerenJL/paopao", OnClkPaoPaoMode);
        BindBtnClk("Pannel/uiRootMin/center/BOSS2/help/bg", OnClkBOSSTips);

        m_rankList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

        // This registration is undone in OnDestroy; without that, changes to the boss id would
        // keep calling into a destroyed page.
        CNewGuildChallengeManager.GetInstance().CDataBossID.AddWatcher(OnUpdateData);

        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
    }

    public override void OnPageShow()
    {
        CNewGuildChallengeManager.GetInstance().IsRatificationFull = false;

        CPveManager.GetInstance().GetGuildStage(1);

        CNewGuildChallengeManager.GetInstance().RequestChallengeBossList(
            CNewGuildChallengeManager.GetInstance().CDataBossID.Data);

        // SendMessage with DontRequireReceiver does nothing, instead of logging an error, when no
        // component has a SetWatchReturnObj method.
        Camera uicamera = IHelp.GetUICamera();
        if (null != uicamera)
        {
            ScenePersonalBtnCallBack scb = uicamera.GetComponent<ScenePersonalBtnCallBack>();
            uicamera.transform.SendMessage("SetWatchReturnObj", scb.gameObject,
                                           SendMessageOptions.DontRequireReceiver);
        }
    }

    public override void Update()
    {
        // Can go below zero without harm, because the click handlers only check whether it is
        // greater than zero.
        cdTime -= Time.deltaTime;
        if (!m_bTextureDone && m_bossInfo != null)
        {
            m_bTextureDone = LoadImage(m_bossInfo.MoudleID);
        }
        // This is a one-shot flag from the manager. Clearing it here means the challenge button is
        // shown and the count is refreshed once per raise.
        if (CNewGuildChallengeManager.GetInstance().IsNeedChangeButtonState)
        {
            CNewGuildChallengeManager.GetInstance().IsNeedChangeButtonState = false;

            CMiscHelp.SetActive(m_btnChallenge, true);
            CMiscHelp.SetActive(m_btnChallengeGrey, false);
            CMiscHelp.SetActive(m_btnReset, false);

            m_challengeCount.text = CNewGuildChallengeManager.GetInstance().AlreadyChallengeCount +
                                    "/" + CNewGuildChallengeManager.GetInstance().MaxChallengeCount;
        }

        if (m_bossInfo != null)
        {
            // Runs every frame after the flag block, so a boss at full progress always ends with
            // the grey "passed" button. Its collider is disabled so taps produce no level hint.
            if (m_bossInfo.GettedRatification >= m_bossInfo.MaxRatification)
            {
                CMiscHelp.SetActive(m_btnChallenge, false);
                CMiscHelp.SetActive(m_btnChallengeGrey, true);
                CMiscHelp.SetActive(m_btnReset, false);
                m_labelLocked.text = CTextHelp.GetInstance().GetText("guild_btn_passed");
                m_btnChallengeGrey.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                // This only changes the text and the collider; which buttons are visible still
                // comes from OnUpdateData.
                m_labelLocked.text = CTextHelp.GetInstance().GetText("guild_btn_locked");
                m_btnChallengeGrey.GetComponent<BoxCollider>().enabled = true;
            }
        }

        // Applied every frame, so the selectors stay correct even when IsPaoPaoMode is changed
        // somewhere else.
        CMiscHelp.SetActive(m_classicRoot, !CPveManager.GetInstance().IsPaoPaoMode);
        CMiscHelp.SetActive(m_paopaoRoot, CPveManager.GetInstance().IsPaoPaoMode);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        CNewGuildChallengeManager.GetInstance().CDataBossID.RemoveWatcher(OnUpdateData);
    }

    private void OnUpdateData(IEventBase evt)
    {
        NewChallengeBossData data =
            CNewGuildChallengeManager.GetInstance().RequestChallInfoByBossID(
                CNewGuildChallengeManager.GetInstance().CDataBossID.Data);
        // When no info is cached for the id, every widget keeps its old content, but the prize
        // label below is still set.
        if (data != null)
        {
            m_bossInfo = data;
            m_bTextureDone = false;
            m_bossName.text = data.BossName;
            m_bossDescription.text = data.BossDescription;

            m_challengeCount.text = data.AlreadyChallengeCount + "/" + data.MaxChallengeCount;

            OnUpdateProgress(data.GettedRatification, data.MaxRatification);

            if (data.RecRank.Count <= 0)
            {
                CMiscHelp.SetActive(m_rankList, false);
                CMiscHelp.SetActive(m_rankEmpty, true);
            }
            else
            {
                CMiscHelp.SetActive(m_rankList, true);
                CMiscHelp.SetActive(m_rankEmpty, false);
                // SetCount creates the rows before GetChild is used. Ranks are one-based, so the
                // first entry is shown as rank 1.
                m_rankList.SetCount(data.RecRank.Count);
                for (int i = 0; i < data.RecRank.Count; ++i)
                {
                    m_rankList.GetChild(i).GetComponent<uiGuildChallengeCell>().SetData(i + 1, data.RecRank[i]);
                }
            }

            for (var i = 0; i < m_bossStar.Length; ++i)
            {
                // The boss id doubles as the star count: id 3 lights star1 to star3, and any id of
                // 5 or more lights all five.
                CMiscHelp.SetActive(m_bossStar[i], (data.BossID > i));
            }

            int curGuildId = IHelp.GetMainRole().GetNetProperty().GetInt("GuildId", 0);
            // For example, 2/3 attempts on an unlocked boss shows Challenge, 3/3 shows Reset (the
            // buy page), and a locked boss shows only the grey button; counts above the maximum
            // show neither.
            CMiscHelp.SetActive(m_btnChallenge,
                data.AlreadyChallengeCount < data.MaxChallengeCount
                && !data.IsLocked);
            CMiscHelp.SetActive(m_btnReset,
                data.AlreadyChallengeCount == data.MaxChallengeCount
                && !data.IsLocked);
            CMiscHelp.SetActive(m_btnChallengeGrey, data.IsLocked);
            // A rank of zero or less means unranked and shows the empty label instead.
            CMiscHelp.SetActive(m_labelRank, (data.MyRank > 0));
            CMiscHelp.SetActive(m_lableRankEmpty, (data.MyRank <= 0));
            m_myRank.text = data.MyRank.ToString();
        }

        m_labelPrise.text = CTextHelp.GetInstance().GetText("guide_challenge_prise");

        Debug.Log("Refresh UI");
    }

    private bool LoadImage(int bossId)
    {
        bool isResourceExist = false;
        // Returns true only when the boss texture exists; otherwise it shows a spinning wait
        // texture and Update calls it again.
        Texture tex = IResourceManager.GetInstance().CreateResource("Texture/NPC/Challenge/" + bossId, true) as Texture;
        if (null == tex)
        {
            Texture texWait = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != texWait)
            {
                m_bossPicture.mainTexture = texWait;
                float fTime = Time.timeSinceLevelLoad;
                // Maps the fractional part of the time to a rotation from 360 down to 0 degrees,
                // giving one turn per second; for example, 2.25 s gives 270.
                fTime = 360.0f - 360.0f * (fTime - Mathf.Floor(fTime));
                m_bossPicture.transform.localEulerAngles = new Vector3(0, 0, fTime);
                m_bossPicture.transform.localScale = new Vector3(44, 44, 0);
            }
        }
        else
        {
            isResourceExist = true;
            m_bossPicture.mainTexture = tex;
            // Resets the rotation and scale left by the wait spinner.
            m_bossPicture.transform.localRotation = Quaternion.identity;
            m_bossPicture.transform.localScale = m_bossPictureScale;
        }

        return isResourceExist;
    }

    private void OnUpdateProgress(float curHP, float totalHP)
    {
        // A total of zero returns before any widget changes, which also avoids the division below.
        if (0.0f == totalHP)
        {
            return;
        }

        // Zero progress hides the bar completely instead of drawing it at zero width.
        if (0 == curHP)
        {
            CMiscHelp.SetActive(m_bossHP, false);
        }
        else if (curHP > totalHP)
        {
            CMiscHelp.SetActive(m_bossHP, true);
            // Progress above the total is clamped to the full width of 340.
            m_bossHP.transform.localScale = new Vector3(340, m_bossHP.transform.localScale.y, m_bossHP.transform.localScale.z);
        }
        else
        {
            CMiscHelp.SetActive(m_bossHP, true);
            // For example, 30 of 120 gives 0.25 and a bar width of 85.
            float percent = curHP / totalHP;
            m_bossHP.transform.localScale = new Vector3(340 * percent, m_bossHP.transform.localScale.y, m_bossHP.transform.localScale.z);
        }

        // The text is clamped in the same way, so 150 of 120 shows "120/120".
        m_curProgress.text = (curHP > totalHP) ? (totalHP + "/" + totalHP) : (curHP + "/" + totalHP);
    }

    private void OnClkNextBtn(GameObject go)
    {
        if (cdTime > 0)
        {
            string msg = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(msg, false);
            return;
        }

        cdTime = 1.0f;

        // Next wraps around: with 5 bosses, id 2 moves to 3 and id 5 moves back to 1.
        if (ChallengeBossTextManager.GetInstance().ChallengeBossCount() >
            CNewGuildChallengeManager.GetInstance().CDataBossID.Data)
        {
            CNewGuildChallengeManager.GetInstance().CDataBossID.Data += 1;
        }
        else
        {
            CNewGuildChallengeManager.GetInstance().CDataBossID.Data = 1;
        }

        CNewGuildChallengeManager.GetInstance().RequestChallengeBossList(
            CNewGuildChallengeManager.GetInstance().CDataBossID.Data);

        // Changing the boss always resets the mode to classic, both locally and in the shared
        // flag.
        cur_keyMode = ENUM_KEY_MODE.KEY_MODE_CLASSICS;
        CPveManager.GetInstance().IsPaoPaoMode = false;
    }

    private void OnClkProBtn(GameObject go)
    {
        if (cdTime > 0)
        {
            string msg = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(msg, false);
            return;
        }

        cdTime = 1.0f;

        // Previous wraps around as well: id 1 moves to the last boss, whose id is the value
        // ChallengeBossCount returns.
        if (CNewGuildChallengeManager.GetInstance().CDataBossID.Data > 1)
        {
            CNewGuildChallengeManager.GetInstance().CDataBossID.Data -= 1;
        }
        else
        {
            CNewGuildChallengeManager.GetInstance().CDataBossID.Data =
                ChallengeBossTextManager.GetInstance().ChallengeBossCount();
        }

        CNewGuildChallengeManager.GetInstance().RequestChallengeBossList(
            CNewGuildChallengeManager.GetInstance().CDataBossID.Data);

        cur_keyMode = ENUM_KEY_MODE.KEY_MODE_CLASSICS;
        CPveManager.GetInstance().IsPaoPaoMode = false;
    }

    /// <summary>
    /// 说明btn clk
    /// </summary>
    /// <param name="go"></param>
    private void OnClkHelpBtn(GameObject go)
    {
        // The pivot is set before the box opens so the help text is aligned to the left.
        CMsgBoxControl.GetInstance().SetPivot(UIWidget.Pivot.Left);
        CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, "guild_challenge", null);
    }

    private void OnClkStartChallenge(GameObject go)
    {
        Debug.Log("Start Challenge.");
        if (m_bossInfo != null)
        {
            CNewGuildChallengeManager.GetInstance().RequestStartChallengeBoss(m_bossInfo.BossID);
        }
    }

    private void OnClkGreyBtn(GameObject go)
    {
        // Puts the boss's required guild level into the localized hint text.
        string msg = string.Format(CTextHelp.GetInstance().GetText("guild_challenge_level", ""), m_bossInfo.NeedGuildLevel);
        CMsgManager.GetInstance().PushHint(msg, false);
    }

    private void OnClkResetBtn(GameObject go)
    {
        // Reset opens the GuildEnergy page, where more attempts can be bought.
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_GuildEnergy);
    }

    private void OnClkPaoPaoMode(GameObject go)
    {
        CPveManager.GetInstance().IsPaoPaoMode = true;
        cur_keyMode = ENUM_KEY_MODE.KEY_MODE_PAOPAO;
    }

    private void OnClkClassicMode(GameObject go)
    {
        CPveManager.GetInstance().IsPaoPaoMode = false;
        cur_keyMode = ENUM_KEY_MODE.KEY_MODE_CLASSICS;
    }

    private void OnClkBOSSTips(GameObject go)
    {
        // Opens the guide help page and also passes this page's id.
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_GuideHelp, enumPersonPage.PersonPage_NewGuildChallenge);
    }
}
