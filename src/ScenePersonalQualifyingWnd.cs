/*
 * Drives the personal qualifying window, which has a mode list, a rules panel, a ranking panel and
 * a matching panel. ChagePageType decides which of these are visible. OnPageInit must run first
 * because every other method uses the children it caches. OnEnable subscribes to
 * CQualifyingManager events and OnDisable removes them. Those events rebuild the mode list, open
 * the match page, trigger the cooldown skip on a mode cell, or return to the select page. Leaving
 * the window while queued asks the manager to stop matching.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class ScenePersonalQualifyingWnd : MonoBehaviour
{
    UILabel m_qualifyingOpenTime;
    Transform btn_Download;
    DMListView modeList;
    UILabel rulerTitle;
    Transform rulerPanel;
    Transform selectPanel;
    Transform matchPanel;
    Transform cancelMatchBt;
    Transform rankListPanel;
    QualifyingPageType pageType = QualifyingPageType.SelectPanel;
    Transform m_picture;

    public void OnPageInit()
    {
        m_qualifyingOpenTime = CMiscHelp.GetChildComponent<UILabel>(transform, "select/uiRootMin/uiRoot/tip/integral");
        // The "-" placeholders stay until SetQualifyOpenTime fills in the real open times from the
        // manager.
        m_qualifyingOpenTime.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_opentime"), "-", "-");

        modeList = CMiscHelp.GetChildComponent<DMListView>(transform, "modeList");

        rulerPanel = CMiscHelp.GetChildComponent<Transform>(transform, "help");
        rulerTitle = CMiscHelp.GetChildComponent<UILabel>(rulerPanel, "uiRoot/bg/title");

        selectPanel = CMiscHelp.GetChildComponent<Transform>(transform, "select");
        matchPanel = CMiscHelp.GetChildComponent<Transform>(transform, "match");
        cancelMatchBt = CMiscHelp.GetChildComponent<Transform>(transform, "match/uiRootMin/matchsimulate/btn_leave");
        rankListPanel = CMiscHelp.GetChildComponent<Transform>(transform, "rankingList");

        CMiscHelp.SetActive(selectPanel, true);
        CMiscHelp.SetActive(matchPanel, false);
        CMiscHelp.SetActive(rulerPanel, false);

        // The list is horizontal, shows one item per page and cannot be dragged.
        modeList.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
        modeList.EnableDrag(false);
        modeList.m_PageSize = 1;

        rulerTitle.text = CTextHelp.GetInstance().GetText("qualifying_rule_title", string.Empty);
        m_picture = CMiscHelp.GetChildComponent<Transform>(transform, "select/uiRootMin/anchorLT/GameObject");
    }
    void OnEnable()
    {
        CQualifyingManager.GetInstance().RefrQfModeList += SetModeList;
        CQualifyingManager.GetInstance().RefrQfMatchSuccess += MatchSuccess;
        CQualifyingManager.GetInstance().RefrQfInMatchQueue += JoinMatchQueue;
        CQualifyingManager.GetInstance().ReturnToLobby += ReceiveQualifyingResult;
        CQualifyingManager.GetInstance().RefrQfMatchCd += ShowTargetModeMatchTime;
        // This flag is recomputed on every enable, so it reflects resources as they are when the
        // window opens.
        CQualifyingManager.GetInstance().IsFullDownLoad = CFullDownController.ExistNeedLoadRes(true);
        CMiscHelp.SetAvatarVisible(false);
        CQualifyingManager.GetInstance().IsQualifyingGame = false;
    }
    void OnPageShow()
    {
        ChagePageType(QualifyingPageType.SelectPanel);
        SetQualifyOpenTime();
        // Only the English language setting moves the picture, to (120, -8).
        if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
        {
            m_picture.localPosition = new Vector3(120, -8, 0);
        }
        CPveManager.CurMode=PVE_MODE.PVE_MODE_PERSONAL;
    }
    void OnDisable()
    {
        CQualifyingManager.GetInstance().RefrQfModeList -= SetModeList;
        CQualifyingManager.GetInstance().RefrQfMatchSuccess -= MatchSuccess;
        CQualifyingManager.GetInstance().RefrQfInMatchQueue -= JoinMatchQueue;
        CQualifyingManager.GetInstance().ReturnToLobby -= ReceiveQualifyingResult;
        CQualifyingManager.GetInstance().RefrQfMatchCd -= ShowTargetModeMatchTime;

        // Stops matching when the window is disabled, so the player does not stay queued after
        // leaving it.
        if (CQualifyingManager.GetInstance().IsInMatchQueue)
            CQualifyingManager.GetInstance().RequestStopMatch(); 
       
    }

    void OpenRankListPanel()
    {
        ChagePageType(QualifyingPageType.RankListPanel);
    }
    void OpenRulerPanel()
    {
        ChagePageType(QualifyingPageType.RulePanel);
    }
    void CloseRulerPanel()
    {
        ChagePageType(QualifyingPageType.SelectPanel);
    }
    void OnPressCloseRankPanelBt()
    {
        ChagePageType(QualifyingPageType.SelectPanel);
    }

    void ShowTargetModeMatchTime()
    {
        // The manager's Mode is used directly as a child index in modeList. This needs the list to
        // have been built with one child per mode.
        int mode = CQualifyingManager.GetInstance().Mode;
        Transform child = modeList.GetChild(mode);
        uiQualifyingModeItem item = CMiscHelp.GetChildComponent<uiQualifyingModeItem>(child, "modeCell");
        if (item != null)
            item.SpendMoneyToSikpMatchCD();
    }
    public void SetQualifyOpenTime()
    {
        string[] opentime = CQualifyingManager.GetInstance().Opentime;
        // Opentime must hold at least two entries, used as the start and end placeholders of the
        // text.
        m_qualifyingOpenTime.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_opentime"), opentime[0], opentime[1]);
    }
    void ReceiveQualifyingResult()
    {
        ChagePageType(QualifyingPageType.SelectPanel);
    }
    public void SetModeList()
    {
        if (modeList == null)
            return;

        int count = QualifyingCfgManager.GetInstance().QfModeNum;

        // The list is rebuilt only when the player's info count equals the configured mode count.
        // For example, with 2 configured modes but 1 info entry received, nothing changes until a
        // later refresh.
        if (count == CQualifyingManager.GetInstance().SelfQualifyInfoList.Count)
        {
            modeList.DeleteAll();
            // The list component is enabled only while SetCount runs and stays disabled
            // afterwards.
            modeList.enabled = true;
            modeList.SetCount(count);
            modeList.enabled = false;

            for (int i = 0; i < count; i++)
            {
                Transform child = modeList.GetChild(i);
                uiQualifyingModeItem item = CMiscHelp.GetChildComponent<uiQualifyingModeItem>(child, "modeCell");
                if (item != null)
                {
                    // The title key is built from the index, so mode 1 reads
                    // qualifying_mode_name_1.
                    string itemTitle = CTextHelp.GetInstance().GetText("qualifying_mode_name_" + i.ToString(), string.Empty);
                    item.SetModeItemTitle(itemTitle, i);
                    // A null info entry leaves that cell showing only its title.
                    if (CQualifyingManager.GetInstance().SelfQualifyInfoList[i] != null)
                        item.SetModeItemDetail(CQualifyingManager.GetInstance().SelfQualifyInfoList[i]);
                }
            }
        }
    }
    public void Match(int index)
    {
        // If the match child has no matching component, the page is left unchanged.
        uiQualifyingMatching tigAwardCell = CMiscHelp.GetChildComponent<uiQualifyingMatching>(transform, "match");
        if (tigAwardCell == null)
            return;
        ChagePageType(QualifyingPageType.MatchPanel);        
        tigAwardCell.MatchInit(index);        
        
        tigAwardCell.StartMatchSimulate();
    }

    public void CancelMatch()
    {
        ChagePageType(QualifyingPageType.SelectPanel);
    }


    /// <summary>
    /// Stores the page type, then shows that page's panels and hides the others. Entering the
    /// select page requests the main role's qualifying data for modes 0 and 1 each time.
    /// </summary>
    void ChagePageType(QualifyingPageType pt)
    {
        pageType = pt;

        switch (pageType)
        {
            case QualifyingPageType.SelectPanel:
                CQualifyingManager.GetInstance().RequestPlayerQualifyingData(0, IHelp.GetMainRole().GetUserId());
                CQualifyingManager.GetInstance().RequestPlayerQualifyingData(1, IHelp.GetMainRole().GetUserId());
                CMiscHelp.SetActive(selectPanel, true);
            				CMiscHelp.SetActive(modeList, true);

                CMiscHelp.SetActive(matchPanel, false);
                CMiscHelp.SetActive(rankListPanel, false);
                CMiscHelp.SetActive(rulerPanel, false);
                break;

            case QualifyingPageType.RulePanel:
                CMiscHelp.SetActive(rulerPanel, true);
                CMiscHelp.SetActive(rankListPanel, false);

                CMiscHelp.SetActive(selectPanel, false);
                CMiscHelp.SetActive(matchPanel, false);
                CMiscHelp.SetActive(modeList, false);
                break;

            case QualifyingPageType.RankListPanel:
                CMiscHelp.SetActive(rankListPanel, true);
                CMiscHelp.SetActive(selectPanel, false);

                CMiscHelp.SetActive(matchPanel, false);
                CMiscHelp.SetActive(modeList, false);
                CMiscHelp.SetActive(rulerPanel, false);
                break;

            case QualifyingPageType.MatchPanel:
                // The cancel button is re-shown on every entry to the match page. MatchSuccess
                // hides it again after this call, so that order must be kept.
                CMiscHelp.SetActive(cancelMatchBt, true);
                CMiscHelp.SetActive(selectPanel, false);                
                CMiscHelp.SetActive(matchPanel, true);

                CMiscHelp.SetActive(modeList, false);
                CMiscHelp.SetActive(rankListPanel, false);
                CMiscHelp.SetActive(rulerPanel, false);
                break;
        }
    }

    void MatchSuccess()
    {
        // Cancels any pending delayed call before scheduling a new one, so repeated success events
        // do not stack.
        IHelp.GetEventManager().StopEvent(DelayMatchSuccessChange);
        ChagePageType(QualifyingPageType.MatchPanel);
        CMiscHelp.SetActive(cancelMatchBt, false);
        uiQualifyingMatching acp = matchPanel.GetComponent<uiQualifyingMatching>();
        if (acp != null)
        {
            acp.StartMatchSimulate();
            acp.MatchInit(CQualifyingManager.GetInstance().Mode);
        }

        // After 2 seconds the delayed handler plays the success animation on the matching panel.
        IHelp.GetEventManager().PushOnce(2f, DelayMatchSuccessChange);
    }

    void DelayMatchSuccessChange(bool firstCall, float fTimeDelta, int userData)
    {
        uiQualifyingMatching acp = matchPanel.GetComponent<uiQualifyingMatching>();
        if (acp != null)
        {
            acp.SetMatchSuccessAnim();            
            acp.CloseSimulatar();
            acp.MatchSuccess();
        }
    }

    public void JoinMatchQueue()
    {
        // A queue event opens the match page for the manager's current mode.
        Match(CQualifyingManager.GetInstance().Mode);
    }

    /// <summary>
    /// ChagePageType's switch has a case for each of the four values.
    /// </summary>
    enum QualifyingPageType
    {
        SelectPanel = 0,
        MatchPanel = 1,
        RulePanel = 2,
        RankListPanel = 3,
    }
}
