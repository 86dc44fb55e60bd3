/*
 * Runs an idol-ranking window with three tabbed rank lists (hit rank, top 10, collection), an ID
 * search panel with a variant opened from a user's card, rows that expand one at a time, praise,
 * gift and clothes giving, and photo upload and viewing sub-pages. Data lives in the
 * CIdolShowManager singleton: this component asks it for lists, receives its six refresh callbacks
 * while enabled, and polls its changed flags every frame in Update to rebuild the DMListView rows.
 * OnPageInit must run first, because almost every other method uses the transforms it caches
 * without null checks. isUnfold and lastUnfoldIndex record the one expanded row and are shared by
 * the list, fold and action code. cdTime limits tab, sex and refresh clicks to one per second.
 * Unity messages find methods by name, as OnClkEdit is reached here through SendMessage, so
 * renaming a handler can silently break its wiring.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;
using ZaldaDor.Framework.IO;

public class ScenePersonalWndIdols : MonoBehaviour
{
    /// <summary>
    /// Holds the rows for the hit rank, top 10 and collection tabs, while m_SearchList holds search
    /// and from-card results; the two rebuild methods each activate one list and deactivate the
    /// other.
    /// </summary>
    private DMListView m_RankList = null;
    private DMListView m_SearchList = null;
    private Transform m_TitleRoot = null;

    /// <summary>
    /// Tab roots; each has an active and an inactive child, and ChangeActivePageType shows exactly
    /// one of the pair.
    /// </summary>
    private Transform m_hitRankTap = null;
    private Transform m_top10Tap = null;
    private Transform m_collecTap = null;

    private Transform hitRankActiveTap = null;
    private UILabel hitRankActiveLabel = null;
    private Transform hitRankInActiveTap = null;
    private UILabel hitRankDisActiveLabel = null;

    private Transform top10ActiveTap = null;
    private UILabel top10ActiveLabel = null;
    private Transform top10inActiveTap = null;
    private UILabel top10DisActiveLabel = null;

    private Transform collectActiveTap = null;
    private UILabel collectActiveLabel = null;
    private Transform collectInActiveTap = null;
    private UILabel collectInActiveLabel = null;

    private UILabel myRankLabel = null;
    private UILabel myRank = null;
    private Transform chooseSexBt = null;
    private Transform top10Tile = null;
    private UILabel year = null;
    private UILabel volumeNum = null;
    private UILabel date = null;
    private Transform lab = null;
    private Transform topNextBt = null;
    private Transform topPreBt = null;
    private Transform titleMyCollection = null;
    private UILabel notCollect = null;
    private UILabel curColNum = null;
    private Transform searchPanel = null;
    private Transform mainPanel = null;
    private Transform inputLable = null;
    private UILabel searchPromptLabel = null;
    private UILabel searchPromptLabelFromCard = null;

    /// <summary>
    /// Selects the sex of the rank lists: true sends 1 and false sends 0 as the sex argument of
    /// RequestHitRankList and RequestTop10RankList.
    /// </summary>
    private bool isCurrentWoman = true;

    /// <summary>
    /// Seconds left in the click cooldown; Update subtracts frame time, accepted clicks set it back
    /// to 1, and a click is rejected while it is still above zero.
    /// </summary>
    private float cdTime = 1.0f;

    /// <summary>
    /// Index of the expanded row, or -1 when none is; unfolding also copies it to
    /// CIdolShowManager.LastUnFoldIndex, and the gift, praise, clothes, collect and photo actions
    /// all read their target idol through it.
    /// </summary>
    private int lastUnfoldIndex = -1;

    /// <summary>
    /// Guards OnPageInit so that the hierarchy lookups run only once per component.
    /// </summary>
    private bool isPageInit = false;

    /// <summary>
    /// Tab that was active before the search panel opened; OnClkReturn switches back to it.
    /// </summary>
    private enumIdolShowPage tempShowPage;

    private Transform m_GameObjSelectDevicePhoto = null;
    private Transform m_TopWndPhotoView = null;
    private Transform m_album = null;
    private Transform m_detail = null;
    private Transform m_fromcard = null;
    private Transform m_realSearch = null;
    private Transform noRankListPrompt = null;
    private Transform noRankListPic = null;
    /// <summary>
    /// Local position of the rank list's content, taken at each full rebuild; MoveToUnFold scrolls
    /// relative to it.
    /// </summary>
    private Vector3 oriLBPos;
    private UITexture m_uiLoading = null;
    /// <summary>
    /// Set when the window comes back from the shop; makes the next list rebuild expand the idol
    /// last sent clothes instead of row 0, and is cleared once that attempt runs.
    /// </summary>
    private bool isNeedBackToLast = false;
    private Transform m_picture = null;
    private bool isUnfold = false;
    /// <summary>
    /// Passed as the argument of the UI camera's ShowUIScene message: false while a photo sub-page
    /// covers the window, true otherwise.
    /// </summary>
    private bool isNeedShowUIScene = true;

    /// <summary>
    /// Caches every child the window uses by literal hierarchy path, sets both lists to vertical
    /// Min-aligned layout and loads the empty-rank prompt text. A renamed object in the prefab
    /// leaves Find returning null, and the chained GetComponent calls then throw a
    /// NullReferenceException.
    /// </summary>
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;

            m_RankList = transform.Find("LB").GetComponent<DMListView>();
            m_SearchList = transform.Find("Search/LB").GetComponent<DMListView>();

            m_TitleRoot = transform.Find("uiRootMin/anchorLT");

            m_hitRankTap = transform.Find("anchoCenter/main/YQ/hitRank");
            hitRankActiveLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "anchoCenter/main/YQ/hitRank/IdolShow_LabelItem_000");
            hitRankDisActiveLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "anchoCenter/main/YQ/hitRank/IdolShow_LabelItem_001");

            top10ActiveLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "anchoCenter/main/YQ/top10/IdolShow_LabelItem_002");
            top10DisActiveLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "anchoCenter/main/YQ/top10/IdolShow_LabelItem_003");

            collectActiveLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "anchoCenter/main/YQ/wodsc/IdolShow_LabelItem_004");
            collectInActiveLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "anchoCenter/main/YQ/wodsc/IdolShow_LabelItem_005");
            
            m_top10Tap = transform.Find("anchoCenter/main/YQ/top10");
            m_collecTap = transform.Find("anchoCenter/main/YQ/wodsc");

            hitRankActiveTap = m_hitRankTap.FindChild("hitrk");
            hitRankInActiveTap = m_hitRankTap.FindChild("hitrk1");

            top10ActiveTap = m_top10Tap.FindChild("top");
            top10inActiveTap = m_top10Tap.FindChild("top1");

            collectActiveTap = m_collecTap.FindChild("wdsc");
            collectInActiveTap = m_collecTap.FindChild("wdsc1");            


            myRank = transform.Find("anchoCenter/main/Title 1/label").GetComponent<UILabel>();
            chooseSexBt = transform.Find("anchoCenter/main/Title 1/ChooseSex");
            top10Tile = transform.Find("anchoCenter/main/TitleTop10");
            noRankListPrompt = transform.Find("anchoCenter/main/Prompt");
            noRankListPic = transform.Find("anchoCenter/main/noTop10Pic");
            lab = transform.Find("anchoCenter/main/TitleTop10/label");
            titleMyCollection = transform.Find("anchoCenter/main/TitleMyCollection");
    
            volumeNum = transform.Find("anchoCenter/main/TitleTop10/volumeNum").GetComponent<UILabel>();
            date = transform.Find("anchoCenter/main/TitleTop10/date").GetComponent<UILabel>();
            year = transform.Find("anchoCenter/main/TitleTop10/year").GetComponent<UILabel>();
            // The year stays blank until ReFreshTopTitle fills it from a top 10 reply.
            if (year != null)
            {
                year.text = string.Empty;
            }

            topPreBt = transform.Find("anchoCenter/main/TitleTop10/previous");
            topNextBt = transform.Find("anchoCenter/main/TitleTop10/next");
            notCollect = transform.Find("anchoCenter/main/TitleMyCollection/Prompt").GetComponent<UILabel>();
            curColNum = transform.Find("anchoCenter/main/TitleMyCollection/curColNum").GetComponent<UILabel>();
           
            searchPanel = transform.Find("Search");
            // Clicks on the search panel's dark background are routed to the UI camera's object,
            // and only when that camera exists.
            if (searchPanel != null)
            {
                Camera uiCamera = ZaldaDor.IHelp.GetUICamera();
                if (uiCamera != null)
                {
                    searchPanel.Find("uiRootBoth/bgDark").GetComponent<UIButtonMessage>().target = ZaldaDor.IHelp.GetUICamera().gameObject;
                }
            }
            mainPanel = transform.Find("anchoCenter");

            m_fromcard = transform.Find("Search/fromcard");
            m_realSearch = transform.Find("Search/RealSearch");

            inputLable = transform.Find("Search/RealSearch/main/INput/Label");
            searchPromptLabel = transform.Find("Search/RealSearch/main/Prompt").GetComponent<UILabel>();
            searchPromptLabelFromCard = transform.Find("Search/fromcard/main/Prompt").GetComponent<UILabel>();
            
            m_GameObjSelectDevicePhoto = transform.Find("XXPanel");
            m_album = transform.Find("SubWnd_EditPhoto");
            
            m_detail = transform.Find("Pop_Describe");
            m_TopWndPhotoView = transform.Find("SubWnd_ViewPhoto");

            myRankLabel = CMiscHelp.GetChildComponent<UILabel>(transform, "anchoCenter/main/Title 1/IdolShow_LabelItem_006");
            m_uiLoading = transform.Find("loading").GetComponent<UITexture>();

            CIdolConfig.GetInstance();
            noRankListPrompt.GetComponent<UILabel>().text = CIdolConfig.GetInstance().GetStr("no_rank_data");
            m_RankList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
            m_SearchList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);

            m_picture = CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/anchorLT/wdsc 2");
        }
    }

    /// <summary>
    /// Subscribes to the manager's six events; OnDisable removes the same six, so a hidden window
    /// gets no refreshes and re-enabling does not add duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        CIdolShowManager.GetInstance().showSerch += ShowSearchPrompt;
        CIdolShowManager.GetInstance().refreshTop10 += ReFreshTopTitle;
        CIdolShowManager.GetInstance().refreshCollect += ReFreshCollectTitle;
        CIdolShowManager.GetInstance().refreshMyRank += SetMyCurrentRank;
        CIdolShowManager.GetInstance().resetCollectList += RestCollectList;
        CIdolShowManager.GetInstance().refreshNoRankData += RefreshNoRankListData;
        // Zero cooldown makes the first click after the window opens always accepted.
        cdTime = 0.0f;

        // Clears the shop's gift target; OnGiveClothes and the clothes branch of
        // OnMsgBoxClkCallBack fill it again before opening the shop.
        shopSendGiftTarget.GetInstance().TargetUserName = string.Empty;
        shopSendGiftTarget.GetInstance().TargetUserId = -1;
    }

    void OnDisable()
    {
        CIdolShowManager.GetInstance().showSerch -= ShowSearchPrompt;
        CIdolShowManager.GetInstance().refreshTop10 -= ReFreshTopTitle;
        CIdolShowManager.GetInstance().refreshCollect -= ReFreshCollectTitle;
        CIdolShowManager.GetInstance().refreshMyRank -= SetMyCurrentRank;
        CIdolShowManager.GetInstance().resetCollectList -= RestCollectList;
        CIdolShowManager.GetInstance().refreshNoRankData -= RefreshNoRankListData;
    }
    
    /// <summary>
    /// Switches to the from-card form of the search panel, writes the card owner's user id into the
    /// search input and runs SearchId, so the result comes back through the search table and
    /// OnUpdateSearchList.
    /// </summary>
    public void CardShowSelfIdol()
    {
        m_uiLoading.gameObject.SetActive(false);

        mainPanel.gameObject.SetActive(false);

        searchPanel.gameObject.SetActive(true);
        m_realSearch.gameObject.SetActive(false);
        m_fromcard.gameObject.SetActive(true);
        searchPromptLabelFromCard.gameObject.SetActive(false);

        long userId = logicCardManager.GetInstance().GetTargetUserID();
        // The avatar hidden here is shown again by OnPageHide when the last active page was the
        // card.
        shopModel.GetInstance().SetAvatarEnable(false);
        inputLable.GetComponent<UILabel>().text = userId.ToString();
        SearchId();
    }

    /// <summary>
    /// Both list updaters return at once unless the manager's changed flag is set, so rows are
    /// rebuilt only after new data arrives, not every frame.
    /// </summary>
    void Update()
    {
        cdTime -= Time.deltaTime;

        enumIdolShowPage page = CIdolShowManager.GetInstance().CurrentPage;
        // Search and from-card pages use the search list; every other page value, including the
        // Max value set in OnPageShow, goes to the rank list path.
        if (enumIdolShowPage.enumIdolShowPageSearch != page && enumIdolShowPage.enumIdolShowFromCard != page)
        {
            CMiscHelp.SetLoadingAnim(m_uiLoading);
            OnUpdateIdosList();
        }
        else
        {
            OnUpdateSearchList();
        }
    }

    /// <summary>
    /// The data argument is ignored; this only shows the empty-list prompt and picture, which
    /// ChangeActivePageType and ReFreshTopTitle hide again.
    /// </summary>
    private void RefreshNoRankListData(CDataArray cd)
    {
        CMiscHelp.SetActive(noRankListPrompt, true);
        CMiscHelp.SetActive(noRankListPic, true);
    }

    private void ClkShowHitRankList()
    {
        // Cooldown check: a click at t=0 is accepted and sets cdTime to 1; a click at t=0.4 finds
        // about 0.6 left and is refused with a hint, and refusing does not restart the cooldown.
        if (this.cdTime > 0.0f)
        {
            string info = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(info);
            return;
        }

        cdTime = 1.0f;

        ChangeActivePageType(enumIdolShowPage.enumIdolShowPageHitRankList, false);
    }

    private void ClkShowTop10()
    {
        if (this.cdTime > 0.0f)
        {
            string info = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(info);
            return;
        }

        cdTime = 1.0f;

        ChangeActivePageType(enumIdolShowPage.enumIdolShowPageTop10, false);
    }

    private void ClkShowCollect()
    {
        if (this.cdTime > 0.0f)
        {
            string info = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(info);
            return;
        }

        cdTime = 1.0f;

        ChangeActivePageType(enumIdolShowPage.enumIdolShowPageCollect, false);
    }

    /// <summary>
    /// Makes a tab current: collapses any expanded row, swaps the tab visuals, shows the loading
    /// image, clears the manager's list for that page and sends the request for its data. It ends
    /// by setting the rank-list changed flag so the next Update rebuilds the rows.
    /// </summary>
    private void ChangeActivePageType(enumIdolShowPage type , bool isNeedBack)
    {
        // Choosing the page already shown does nothing, unless isNeedBack forces a full reload, as
        // OnPageShow does when returning from the shop.
        if (type == CIdolShowManager.GetInstance().CurrentPage)
        {
            if (!isNeedBack)
            {
                return;
            }
        }

        noRankListPrompt.gameObject.SetActive(false);
        noRankListPic.gameObject.SetActive(false);

        isUnfold = false;
        lastUnfoldIndex = -1;

        CIdolShowManager.GetInstance().CurrentPage = type;

        // Each tab shows its active child only when it is the chosen page, so for the search page
        // all three tabs look inactive.
        hitRankActiveTap.gameObject.SetActive(type == enumIdolShowPage.enumIdolShowPageHitRankList);
        hitRankInActiveTap.gameObject.SetActive(type != enumIdolShowPage.enumIdolShowPageHitRankList);

        CMiscHelp.SetActive(hitRankActiveLabel, type == enumIdolShowPage.enumIdolShowPageHitRankList);
        CMiscHelp.SetActive(hitRankDisActiveLabel, type != enumIdolShowPage.enumIdolShowPageHitRankList);

        top10ActiveTap.gameObject.SetActive(type == enumIdolShowPage.enumIdolShowPageTop10);
        top10inActiveTap.gameObject.SetActive(type != enumIdolShowPage.enumIdolShowPageTop10);

        CMiscHelp.SetActive(top10ActiveLabel, type == enumIdolShowPage.enumIdolShowPageTop10);
        CMiscHelp.SetActive(top10DisActiveLabel, type != enumIdolShowPage.enumIdolShowPageTop10);

        collectActiveTap.gameObject.SetActive(type == enumIdolShowPage.enumIdolShowPageCollect);
        collectInActiveTap.gameObject.SetActive(type != enumIdolShowPage.enumIdolShowPageCollect);

        CMiscHelp.SetActive(collectActiveLabel, type == enumIdolShowPage.enumIdolShowPageCollect);
        CMiscHelp.SetActive(collectInActiveLabel, type != enumIdolShowPage.enumIdolShowPageCollect);

        m_uiLoading.gameObject.SetActive(true);
        
        // Emptying the manager's list before the request lets OnUpdateIdosList count zero rows,
        // and keep the loading image, until the reply arrives.
        CIdolShowManager.GetInstance().ClearPerList(type);

        switch (type)
        {
            case enumIdolShowPage.enumIdolShowPageHitRankList:
                myRankLabel.gameObject.SetActive(true);
                myRank.gameObject.SetActive(true);

                top10Tile.gameObject.SetActive(false);
                titleMyCollection.gameObject.SetActive(false);

                // A hit rank request starts from year 0 and volume 0 in the manager.
                CIdolShowManager.GetInstance().CurNYear = 0;
                CIdolShowManager.GetInstance().CurNVolume = 0;
                CIdolShowManager.GetInstance().CurrentPage = enumIdolShowPage.enumIdolShowPageHitRankList;
                if (isCurrentWoman)
                {
                    CIdolShowManager.GetInstance().RequestHitRankList(1);
                }
                else
                {
                    CIdolShowManager.GetInstance().RequestHitRankList(0);
                }
                break;

            case enumIdolShowPage.enumIdolShowPageTop10:

                myRankLabel.gameObject.SetActive(false);
                myRank.gameObject.SetActive(false);

                top10Tile.gameObject.SetActive(true);
                titleMyCollection.gameObject.SetActive(false);
                topPreBt.GetComponent<UISprite>().color = Color.white;
                topNextBt.GetComponent<UISprite>().color = Color.white;

                CIdolShowManager.GetInstance().CurrentPage = enumIdolShowPage.enumIdolShowPageTop10;
                if (isCurrentWoman)
                {
                    // The first argument is 0 for the opening load, while Top10ListPre sends 1 and
                    // Top10ListNext sends 2; the second is the sex flag.
                    CIdolShowManager.GetInstance().RequestTop10RankList(0, 1);
                }
                else
                {
                    CIdolShowManager.GetInstance().RequestTop10RankList(0, 0);
                }
                break;
            case enumIdolShowPage.enumIdolShowPageCollect:
                myRankLabel.gameObject.SetActive(false);
                myRank.gameObject.SetActive(false);

                top10Tile.gameObject.SetActive(false);
                titleMyCollection.gameObject.SetActive(true);
                // The no-collection prompt starts visible and OnUpdateIdosList hides it once the
                // collection list has rows.
                notCollect.enabled = true;

                CIdolShowManager.GetInstance().CurrentPage = enumIdolShowPage.enumIdolShowPageCollect;
                CIdolShowManager.GetInstance().RequestCollectRankList();
                break;
            // Opening search sends no request; the input is re-enabled and the prompts hidden
            // until SearchId runs.
            case enumIdolShowPage.enumIdolShowPageSearch:
                m_realSearch.gameObject.SetActive(true);
                m_fromcard.gameObject.SetActive(false);
                m_uiLoading.gameObject.SetActive(false);

                searchPanel.gameObject.SetActive(true);
                mainPanel.gameObject.SetActive(false);
                searchPromptLabel.gameObject.SetActive(false);
                searchPromptLabelFromCard.gameObject.SetActive(false);
                inputLable.parent.GetComponent<UIInput>().enabled = true;

                CIdolShowManager.GetInstance().CurrentPage = enumIdolShowPage.enumIdolShowPageSearch;
                break;
            // Other page values, such as from-card, only become current and request nothing.
            default:
                break;
        }
        CIdolShowManager.GetInstance().SetRankListChanged(true);
    }

    /// <summary>
    /// The rule popup replaces both the rank list and the main panel; CloseRulePanel turns all
    /// three back.
    /// </summary>
    private void OnShowRule()
    {
        m_RankList.gameObject.SetActive(false);
        m_detail.gameObject.SetActive(true);
        mainPanel.gameObject.SetActive(false);
    }

    private void CloseRulePanel()
    {
        m_RankList.gameObject.SetActive(true);
        m_detail.gameObject.SetActive(false);
        mainPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Return has three routes: to the card page when the window came from the card in from-card
    /// mode; to search's previous tab when on search; otherwise the UI camera is told to drop this
    /// window as the return target and go to the main page.
    /// </summary>
    private void OnClkReturn()
    {
        if (CWndController.GetInstance().LastActivePage == enumPersonPage.PersonPage_Card &&
            CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowFromCard)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
        }
        else
        {
            if (CIdolShowManager.GetInstance().CurrentPage != enumIdolShowPage.enumIdolShowPageSearch)
            {
                Camera uiCamera = ZaldaDor.IHelp.GetUICamera();
                if (null != uiCamera)
                {
                    uiCamera.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
                    uiCamera.transform.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);

                }
            }
            else
            {
                mainPanel.gameObject.SetActive(true);
                searchPanel.gameObject.SetActive(false);
                // tempShowPage differs from the current search page, so the same-page guard does
                // not block this reload.
                ChangeActivePageType(tempShowPage, false);
            }
        }
    }

    /// <summary>
    /// Prepares the window each time it is shown. It registers the window as the UI camera's return
    /// target, which OnPageHide clears again, then picks one of three starts: card mode, restoring
    /// the tab in use before the shop, or a fresh hit rank list for women.
    /// </summary>
    private void OnPageShow()
    {
        // An English interface moves the collection picture to a fixed local position.
        if (string.Compare("EN", DMResourceInterface.GetCurrentLanguage()) == 0)
        {
            m_picture.localPosition = new Vector3(120, -8, 0);
        }

        m_uiLoading.gameObject.SetActive(true);
        Camera uiCamera = ZaldaDor.IHelp.GetUICamera();
        if (null != uiCamera)
        {
            uiCamera.transform.SendMessage("SetWatchReturnObj", gameObject, SendMessageOptions.DontRequireReceiver);
        }
        if (CWndController.GetInstance().LastActivePage == enumPersonPage.PersonPage_Card &&
            CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowFromCard)
        {
            // come from card
            CardShowSelfIdol();
            CIdolShowManager.GetInstance().CurrentPage = enumIdolShowPage.enumIdolShowFromCard;
        }
        else
        {
            // Outside card mode the manager is asked about the local player's own idol entry.
            CIdolShowManager.GetInstance().RequestQueryIdol(IHelp.GetMainRole().GetUserId());
            CMiscHelp.SetAvatarVisible(false);
            searchPanel.gameObject.SetActive(false);
            mainPanel.gameObject.SetActive(true);

            // Coming back from the shop, only the hit rank, collection and search pages are
            // reloaded here, each with isNeedBack true so the same-page guard cannot skip them.
            if (CWndController.GetInstance().LastActivePage == enumPersonPage.PersonPage_Shop && CIdolShowManager.GetInstance().CurrentPage != enumIdolShowPage.enumIdolShowFromCard)
            {
                this.isNeedBackToLast = true;
                if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowPageHitRankList)
                {
                    // Sex 0 means the men's list: child 0 of the sex button is shown and the list
                    // is cleared and collapsed; otherwise child 1 is shown for the women's list.
                    if (CIdolShowManager.GetInstance().CurHitRankSex == 0)
                    {
                        isCurrentWoman = false;
                        chooseSexBt.GetChild(1).gameObject.SetActive(false);
                        chooseSexBt.GetChild(0).gameObject.SetActive(true);
                        m_RankList.DeleteAll();
                        isUnfold = false;
                        lastUnfoldIndex = -1;
                    }
                    else
                    {
                        isCurrentWoman = true;
                        chooseSexBt.GetChild(1).gameObject.SetActive(true);
                        chooseSexBt.GetChild(0).gameObject.SetActive(false);
                    }

                    ChangeActivePageType(CIdolShowManager.GetInstance().CurrentPage, true);
                }

                if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowPageCollect)
                {
                    ChangeActivePageType(CIdolShowManager.GetInstance().CurrentPage, true);
                }

                if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowPageSearch)
                {
                    ChangeActivePageType(CIdolShowManager.GetInstance().CurrentPage, true);
                    // The last searched id is put back into the input so SearchId repeats that
                    // search.
                    inputLable.GetComponent<UILabel>().text = CIdolShowManager.GetInstance().LastSearchId.ToString();
                    SearchId();
                }
            }
            else
            {
                // Setting the page to Max first makes the next call differ from the current page,
                // so the hit rank load always runs.
                CIdolShowManager.GetInstance().CurrentPage = enumIdolShowPage.enumIdolShowPageMax;

                isCurrentWoman = true;
                chooseSexBt.GetChild(0).gameObject.SetActive(false);
                chooseSexBt.GetChild(1).gameObject.SetActive(true);
                ChangeActivePageType(enumIdolShowPage.enumIdolShowPageHitRankList, false);
            }
        }
    }

    /// <summary>
    /// Scrolls the rank list's content so the chosen row sits at the top: y = oriLBPos.y + index ×
    /// collapsed row length × content scale y. With oriLBPos.y 0, a length of 100, scale 1 and
    /// index 3, the content eases to y = 300 in 0.2 seconds.
    /// </summary>
    private void MoveToUnFold(int index)
    {
        Transform groupTransForm = m_RankList.transform.GetChild(0);

        if (index >= 0)
        {
            float scrollViewLocalY = oriLBPos.y + index * m_RankList.GetOrgItemDisactiveLength() * groupTransForm.localScale.y;
            Vector3 go = new Vector3(groupTransForm.localPosition.x, scrollViewLocalY, groupTransForm.position.z);
            // Stopping the running tween first keeps two quick unfolds from moving the content at
            // once.
            iTween.Stop(groupTransForm.gameObject);
            iTween.MoveTo(groupTransForm.gameObject, iTween.Hash("position", go, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeInOutCubic));
        }
    }

    /// <summary>
    /// Timer callback whose userData is the row index; x and y are 1 so OnUnfold does not treat the
    /// vector as zero.
    /// </summary>
    private void OnMoveToUnfoldTimeEnd(bool firstCall, float fTimeDelta, int userData)
    {
        OnUnfold(new Vector3(1, 1, userData));
        
    }

    /// <summary>
    /// Drops the return-target registration, clears the manager's idol data and shows the avatar
    /// again if the card page hid it.
    /// </summary>
    void OnPageHide()
    {
        Camera uiCamera = ZaldaDor.IHelp.GetUICamera();
        if (null != uiCamera)
        {
            uiCamera.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }
        CIdolShowManager.GetInstance().DelIdolAll();
        if (CWndController.GetInstance().LastActivePage == enumPersonPage.PersonPage_Card)
        {
            shopModel.GetInstance().SetAvatarEnable(true);
        }
    }

    /// <summary>
    /// Rebuilds or refreshes the rank list when the manager marks it changed. The flag is cleared
    /// only when every row found its idol data, so a partly filled list is tried again on the next
    /// frame.
    /// </summary>
    void OnUpdateIdosList()
    {
        if (!CIdolShowManager.GetInstance().IfRankListChanged())
        {
            return;
        }

        m_SearchList.gameObject.SetActive(false);
        m_RankList.gameObject.SetActive(true);

        bool Updated = true;
        enumIdolShowPage page = CIdolShowManager.GetInstance().CurrentPage;
        int nCount = CIdolShowManager.GetInstance().GetIdolCount(page);

        // With rows present the loading image and empty prompts go away; with none, the loading
        // image stays only on the collection page, where ReFreshCollectTitle hides it.
        if (nCount > 0)
        {
            m_uiLoading.gameObject.SetActive(false);
            noRankListPrompt.gameObject.SetActive(false);
            noRankListPic.gameObject.SetActive(false);
        }
        
        if (nCount == 0 && page != enumIdolShowPage.enumIdolShowPageCollect)
        {
            m_uiLoading.gameObject.SetActive(false);
        }
        
        if (page == enumIdolShowPage.enumIdolShowPageCollect && nCount > 0 && notCollect.enabled)
        {
            notCollect.enabled = false;
        }

        // With a row expanded, the existing rows are refreshed in place through each row's
        // uiIdolCell, keeping the expansion, and the count comes from the list, not the manager.
        if (isUnfold)
        {
            nCount = m_RankList.GetCount();
            for (int i = 0; i < nCount; i++)
            {
                Transform tran = m_RankList.GetChild(i);

                CIdolInfo info = CIdolShowManager.GetInstance().GetIdol(page, i);
                uiIdolCell idolCell = tran.GetChild(0).GetChild(0).GetComponent<uiIdolCell>();
                if (info != null && idolCell != null)
                {
                    idolCell.SetIdolInfo(info);
                }
                else
                {
                    Updated = false;
                }
            }

            if (Updated)
            {
                // After a full refresh, the row that was expanded is made active again.
                m_RankList.SetActive(lastUnfoldIndex);
            }
        }
        else
        {
            // Without an expanded row the list is rebuilt from scratch with collapsed rows, and
            // the content's start position is saved here and in the manager for later scrolling.
            m_RankList.DeleteAll();
            m_RankList.SetCount(nCount);
            oriLBPos = m_RankList.transform.GetChild(0).localPosition;
            CIdolShowManager.GetInstance().OriControllorPos = oriLBPos.y;
            for (int i = 0; i < nCount; i++)
            {
                Transform tran = m_RankList.GetChild(i);
                
                CIdolInfo info = CIdolShowManager.GetInstance().GetIdol(page, i);
                if (info != null)
                {
                    tran.GetComponent<uiIdolCellMng>().InitUI(false, info, -1);
                }
                else
                {
                    Updated = false;
                }
            }
        }

        if (Updated)
        {
            CIdolShowManager.GetInstance().SetRankListChanged(false);
            // A single expansion is scheduled 0.01 seconds later: row 0 normally, or the last
            // clothes target after a shop return; stopping the same event first leaves at most one
            // pending.
            if (!this.isNeedBackToLast)
            {
                ZaldaDor.IHelp.GetEventManager().StopEvent(OnDefaultUnfoldTimeEnd);
                ZaldaDor.IHelp.GetEventManager().PushOnce(0.01f, OnDefaultUnfoldTimeEnd);
            }
            else
            {
                ZaldaDor.IHelp.GetEventManager().StopEvent(OnBackToLastUnfoldTimeEnd);
                ZaldaDor.IHelp.GetEventManager().PushOnce(0.01f, OnBackToLastUnfoldTimeEnd);
            }
            
        }
    }

    /// <summary>
    /// Rebuilds the search list whenever the manager's search table changed, hiding the search
    /// prompts only when results exist.
    /// </summary>
    void OnUpdateSearchList()
    {
        if (!CIdolShowManager.GetInstance().IfSearchTableChaged())
        {
            return;
        }

        m_SearchList.gameObject.SetActive(true);
        m_RankList.gameObject.SetActive(false);

        m_SearchList.enabled = true;
        m_SearchList.DeleteAll();

        int nCount = CIdolShowManager.GetInstance().GetIdolCount(enumIdolShowPage.enumIdolShowPageSearch);
        if (nCount != 0)
        {
            if (searchPromptLabel.gameObject.activeSelf)
            {
                searchPromptLabel.gameObject.SetActive(false);
            }
            if (searchPromptLabelFromCard.gameObject.activeSelf)
            {
                searchPromptLabelFromCard.gameObject.SetActive(false);
            }
        }
        m_SearchList.SetCount(nCount);
        m_SearchList.enabled = false;

        bool updated = true;
        for (int i = 0; i < nCount; i++)
        {
            Transform grp = m_SearchList.GetChild(i);
            if (grp == null)
            {
                continue;
            }
            CIdolInfo info = CIdolShowManager.GetInstance().GetIdol(enumIdolShowPage.enumIdolShowPageSearch, i);
            if (info != null)
            {
                // The real search panel initialises rows through the three-argument InitUI, while
                // the from-card panel uses the two-argument overload.
                if (m_realSearch.gameObject.activeSelf)
                {
                    grp.GetComponent<uiIdolCellMng>().InitUI(true, info, -1);
                }
                else
                {
                    grp.GetComponent<uiIdolCellMng>().InitUI(true, info);
                }
                
                // Any filled result row sets lastUnfoldIndex to 0, so the gift, praise and other
                // actions read index 0 on this page.
                lastUnfoldIndex = 0;
            }
            else
            {
                updated = false;
            }
        }
        
        m_RankList.Reset();
        if (updated)
        {
            CIdolShowManager.GetInstance().SetSearchTableChanged(false);
        }
    }

    /// <summary>
    /// Expands row 0 of a freshly built list if nothing is expanded yet.
    /// </summary>
    private void OnDefaultUnfoldTimeEnd(bool firstCall, float fTimeDelta, int userData)
    {
        //如果物体被销毁了就返回
        if (this == null) return;

        if (!isUnfold)
        {
            if (m_RankList.GetCount() > 0)
            {
                m_RankList.SetActive(0);
                OnUnfold(new Vector3(1, 1, 0));
            }
        }
    }

    /// <summary>
    /// Expands the idol last sent clothes after coming back from the shop, looking up its row by
    /// user id.
    /// </summary>
    private void OnBackToLastUnfoldTimeEnd(bool firstCall, float fTimeDelta, int userData)
    {
        if (this == null)
        {
            return;
        }

        if (!isUnfold )
        {
            if( m_RankList.GetCount() > 0 )
            {
                int lastGiveClothIndex = CIdolShowManager.GetInstance().GetIdolIndex(CIdolShowManager.GetInstance().lastGiveClothId);
                // A negative index, meaning the idol was not found, or one greater than the row
                // count drops the attempt and clears isNeedBackToLast without expanding anything.
                if (lastGiveClothIndex < 0 || lastGiveClothIndex > m_RankList.GetCount())
                {
                    isNeedBackToLast = false;
                    return;
                }

                m_RankList.SetActive(lastGiveClothIndex);
                OnUnfold(new Vector3(1, 1, lastGiveClothIndex));
                isNeedBackToLast = false;
            }
            
        }
    }

    /// <summary>
    /// Expands the row whose index travels in posAndIndex.z; x and y only serve the zero-vector
    /// check. If another row is open it is folded first: with row 2 open, a click on row 5 folds 2,
    /// expands 5 and sets lastUnfoldIndex to 5.
    /// </summary>
    void OnUnfold(Vector3 posAndIndex)
    {
        int index = Mathf.RoundToInt(posAndIndex.z);
        if (posAndIndex == Vector3.zero || index == -1)
        {
            return;
        }
        // Clicking the row that is already open changes nothing.
        if (index == lastUnfoldIndex && lastUnfoldIndex != -1)
        {
            return;
        }


        CIdolInfo idolInfo = CIdolShowManager.GetInstance().GetIdolInfo(index);
        // Entries marked as not idols are never expanded; the list just re-selects the previous
        // row, and any negative index other than -1 is normalised to -1 first.
        if (idolInfo._isNotIdol == 1)
        {
            if (lastUnfoldIndex < 0 && lastUnfoldIndex != -1)
            {
                lastUnfoldIndex = -1;
            }
            
            m_RankList.SetActive(lastUnfoldIndex);
            return;
        }
        // reset active hilight
        this.ReSetHighLightBg();

        if (isUnfold)
        {
            if (index != lastUnfoldIndex)
            {
                FoldControl(lastUnfoldIndex, false, CIdolShowManager.GetInstance().GetIdolInfo(lastUnfoldIndex));

                CIdolInfo nextIdolInfo = CIdolShowManager.GetInstance().GetIdolInfo(index);
                FoldControl(index, true, nextIdolInfo, 0);
                lastUnfoldIndex = index;
                CIdolShowManager.GetInstance().LastUnFoldIndex = lastUnfoldIndex;
            }
        }
        else
        {
            FoldControl(index, true, CIdolShowManager.GetInstance().GetIdolInfo(index), 0);
            
            lastUnfoldIndex = index;
            CIdolShowManager.GetInstance().LastUnFoldIndex = lastUnfoldIndex;
            isUnfold = true;
        }
    }

    /// <summary>
    /// Clears the highlight on every rank row, reaching the cell through each row's first child's
    /// first child.
    /// </summary>
    private void ReSetHighLightBg()
    {
        for (int i = 0; i < m_RankList.GetCount(); i++)
        {
            uiIdolCell cell = m_RankList.GetChild(i).GetChild(0).GetChild(0).GetComponent<uiIdolCell>();
            if (cell != null)
            {
                cell.SetHighLightBg(false);
            }
        }
    }

    /// <summary>
    /// Collapses the open row with its highlight kept (needHilight 1), resets whichever list is
    /// visible and clears the expansion state.
    /// </summary>
    void OnFold()
    {
        if (lastUnfoldIndex != -1)
        {
            FoldControl(lastUnfoldIndex, false, CIdolShowManager.GetInstance().GetIdolInfo(lastUnfoldIndex), 1);

            if (m_RankList.gameObject.activeInHierarchy)
            {
                m_RankList.Reset();
            }
            else
            {
                m_SearchList.Reset();
            }
            
            lastUnfoldIndex = -1;
            isUnfold = false;
        }
    }

    /// <summary>
    /// Rebuilds one row's UI expanded or collapsed; needHilight 1 asks for the highlighted
    /// background and any other value for the normal one. Expanding also requests the idol's
    /// details and scrolls the row to the top.
    /// </summary>
    void FoldControl(int index, bool m_isUnfold, CIdolInfo info, int needHilight = 0)
    {
        if (m_RankList == null)
        {
            return;
        }
        // Out-of-range indices, including -1, are ignored; the range is taken from the rank list's
        // count.
        if (index < 0 || index >= m_RankList.GetCount())
        {
            return;
        }

        
        Transform item = null;
        // The row comes from the rank list when it is visible in the hierarchy, otherwise from the
        // search list.
        if (m_RankList.gameObject.activeInHierarchy)
        {
            item = m_RankList.GetChild(index);
        }
        else
        {
            item = m_SearchList.GetChild(index);
        }

        uiIdolCellMng idolCellMng = item.GetComponent<uiIdolCellMng>();
        idolCellMng.DestoryUI();
        if (needHilight == 1)
        {
            idolCellMng.InitUI(m_isUnfold, info, 1);
        }
        else
        {
            idolCellMng.InitUI(m_isUnfold, info, 0);
        }
        if (m_isUnfold)
        {
            
            CIdolShowManager.GetInstance().RequestQueryIdolDetail(info._userID);
            MoveToUnFold(index);
            
        }
    }

    /// <summary>
    /// Shows the player's own rank from the first value of the reply; 0, negative or a missing
    /// value shows the not-certified text.
    /// </summary>
    void SetMyCurrentRank(CDataArray data)
    {
        int rank = data.GetInt(0, 0);
        if (rank > 0)
        {
            myRank.text = rank.ToString();
        }
        else
        {
            myRank.text = CIdolConfig.GetInstance().GetStr("no_certification");
        }
    }

    /// <summary>
    /// Flips the list between women and men under the click cooldown, clearing rows and expansion
    /// first; the manager receives true for women.
    /// </summary>
    void ChooseWomanOrManData()
    {
        if (this.cdTime > 0.0f)
        {
            string info = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(info);
            return;
        }

        cdTime = 1.0f;

        m_RankList.DeleteAll();
        isUnfold = false;
        lastUnfoldIndex = -1;

        if (isCurrentWoman)
        {
            isCurrentWoman = false;
            chooseSexBt.GetChild(0).gameObject.SetActive(true);
            chooseSexBt.GetChild(1).gameObject.SetActive(false);
            CIdolShowManager.GetInstance().ChooseWomanOrMan(false);
        }
        else 
        {
            isCurrentWoman = true;
            chooseSexBt.GetChild(0).gameObject.SetActive(false);
            chooseSexBt.GetChild(1).gameObject.SetActive(true);
            CIdolShowManager.GetInstance().ChooseWomanOrMan(true);
        }
    }

    /// <summary>
    /// Starts giving a gift to the open row's idol. The CDataArray packs name, user id and action
    /// code in slots 0, 1 and 2, which OnMsgBoxClkCallBack reads back: 1 praise, 2 gift, 3 clothes.
    /// </summary>
    void OnGiveGift()
    {
        CIdolInfo info = CIdolShowManager.GetInstance().GetIdolInfo(lastUnfoldIndex);

        if (info == null)
        {
            return;
        }

        CDataArray data = new CDataArray();
        data.Push(info._name);
        data.Push(info._userID);
        data.Push(2);

        if (info._userID == IHelp.GetMainRole().GetUserId())
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("send_equipment_target_cant_self");
            return;
        }

        // Both lists stop responding during the gift flow; CloseSendGiftPanel or cancelling the
        // message box turns them back on.
        m_SearchList.enabled = false;
        m_RankList.enabled = false;

        // At or over the gift limit the player must confirm first; with MaxGiftNum 3 and 3 gifts
        // given, the confirm box opens instead of the gift page.
        if (info._nGiveGiftCount >= CIdolShowManager.GetInstance().MaxGiftNum)
        {
            string str = string.Format(CIdolConfig.GetInstance().GetStr("send_gift_prompt"), info._name);

            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, str, OnMsgBoxClkCallBack, data);
        }
        else 
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_IdolShowGift);
            // The recipient is recorded so the gift page knows whom to send to.
            CIdolShowManager.GetInstance().lastGiveGiftId = info._userID;
        }
    }

    public void CloseSendGiftPanel()
    {
        m_SearchList.enabled = true;
        m_RankList.enabled = true;
    }

    /// <summary>
    /// Same flow as gifts but for clothes, with the shop as the destination; the recipient is
    /// stored both as the shop's gift target and as lastGiveClothId, which
    /// OnBackToLastUnfoldTimeEnd uses to re-expand this idol on return.
    /// </summary>
    void OnGiveClothes()
    {
        CIdolInfo info = CIdolShowManager.GetInstance().GetIdolInfo(lastUnfoldIndex);

        if (info._userID == IHelp.GetMainRole().GetUserId())
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("send_cloth_target_cant_self");
            return;
        }

        CDataArray data = new CDataArray();
        data.Push(info._name);
        data.Push(info._userID);
        data.Push(3);

        if (info._nGiveFashCount >= CIdolShowManager.GetInstance().MaxClothNum)
        {
            string str = string.Format(CIdolConfig.GetInstance().GetStr("send_cloth_prompt"), info._name);
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, str, OnMsgBoxClkCallBack, data);
        }
        else
        {
            shopSendGiftTarget.GetInstance().TargetUserName = info._name;
            shopSendGiftTarget.GetInstance().TargetUserId = info._userID;
            CIdolShowManager.GetInstance().lastGiveClothId = info._userID;
            Camera uiCamera = ZaldaDor.IHelp.GetUICamera();
            // RequireReceiver makes Unity log an error if the UI camera's ScenePersonalBtnCallBack
            // has no matching method.
            uiCamera.GetComponent<ScenePersonalBtnCallBack>().SendMessage("OnClkToShopToSpecialType", "2|0", SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// Praises the open row's idol directly, or after confirmation once the praise count reaches
    /// MaxPraiseNum; players cannot praise themselves.
    /// </summary>
    void OnGivePraise()
    {
        CIdolInfo info = CIdolShowManager.GetInstance().GetIdolInfo(lastUnfoldIndex);

        if (info._userID == IHelp.GetMainRole().GetUserId())
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("priseSelf");
            return;
        }

        CDataArray data = new CDataArray();
        data.Push(info._name);
        data.Push(info._userID);
        data.Push(1);

        if (info._nPraise >= CIdolShowManager.GetInstance().MaxPraiseNum)
        {
            string str = string.Format(CIdolConfig.GetInstance().GetStr("give_praise_prompt"), info._name);

            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, str, OnMsgBoxClkCallBack, data);
        }
        else
        {
            CIdolShowManager.GetInstance().RequestPresent(enumIdolPresentType.praise, info._userID, 0, 1);
        }
    }

    /// <summary>
    /// Finishes a confirmed action by its code in slot 2, using the user id in slot 1 and, for
    /// clothes, the name in slot 0; cancelling only re-enables the two lists.
    /// </summary>
    void OnMsgBoxClkCallBack(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            var msgBoxType = userData.GetInt(2);
            if (msgBoxType == 1) // praise
            {
                CIdolShowManager.GetInstance().RequestPresent(enumIdolPresentType.praise, userData.GetLong(1), 0, 1);
            }
            else if (msgBoxType == 2) // gift
            {
                CIdolShowManager.GetInstance().lastGiveGiftId = userData.GetLong(1);
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_IdolShowGift);
            }
            else if(msgBoxType == 3) // cloth
            {
                shopSendGiftTarget.GetInstance().TargetUserName = userData.GetWideStr(0);
                shopSendGiftTarget.GetInstance().TargetUserId = userData.GetLong(1);
                CIdolShowManager.GetInstance().lastGiveClothId = userData.GetLong(1);
                Camera uiCamera = ZaldaDor.IHelp.GetUICamera();
                uiCamera.GetComponent<ScenePersonalBtnCallBack>().SendMessage("OnClkToShopToSpecialType", "2|0", SendMessageOptions.RequireReceiver);
            
            }
        }
        else
        {
            m_SearchList.enabled = true;
            m_RankList.enabled = true;
        }
    }

    /// <summary>
    /// Sends a collect request with 1 as its first argument for the open row's idol.
    /// </summary>
    void OnCollect()
    {
        CIdolInfo info = CIdolShowManager.GetInstance().GetIdolInfo(lastUnfoldIndex);

        CIdolShowManager.GetInstance().RequestIdolCollect(1, info._userID);
    }

    /// <summary>
    /// An album with 20 or more photos gets the full hint; otherwise the device chooser (camera or
    /// photo library) opens.
    /// </summary>
    void UpLoadPhoto()
    {
        CIdolInfo info = CIdolShowManager.GetInstance().GetIdolInfo(lastUnfoldIndex);

        if (info._nPhotoCount >= 20)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp(CIdolConfig.GetInstance().GetStr("idol_album_full"));
        }
        else
        {  
            m_GameObjSelectDevicePhoto.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Switches between the photo edit, photo view and normal layouts, then tells the UI camera
    /// whether to show its scene, false for either photo page.
    /// </summary>
    void ChagePhotoPage(enumIdolPhotoSubPage page)
    {
        if (enumIdolPhotoSubPage.enumIdolPhotoSubPage_PhotoEdit == page)
        {
            isNeedShowUIScene = false;

            mainPanel.gameObject.SetActive(false);
            m_RankList.gameObject.SetActive(false);
            searchPanel.gameObject.SetActive(false);
            m_TitleRoot.gameObject.SetActive(false);

            m_album.gameObject.SetActive(true);
            m_TopWndPhotoView.gameObject.SetActive(true);
            m_TopWndPhotoView.gameObject.SetActive(false);
        }
        else if(enumIdolPhotoSubPage.enumIdolPhotoSubPage_PhotoView == page)
        {
            isNeedShowUIScene = false;

            mainPanel.gameObject.SetActive(false);
            m_RankList.gameObject.SetActive(false);
            searchPanel.gameObject.SetActive(false);
            m_TitleRoot.gameObject.SetActive(false);

            m_album.gameObject.SetActive(false);
            m_TopWndPhotoView.gameObject.SetActive(true);
            m_TopWndPhotoView.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
            
        }
        else
        {
            isNeedShowUIScene = true;

            // Back in the normal layout, the open idol's details are requested again so its row
            // reflects any photo change.
            if (isUnfold)
            {
                CIdolInfo info = CIdolShowManager.GetInstance().GetIdolInfo(lastUnfoldIndex);

                CIdolShowManager.GetInstance().RequestQueryIdolDetail(info._userID);
            }

            // Search and from-card pages restore the search panel; every other page restores the
            // main panel and rank list.
            if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowPageSearch ||
                CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowFromCard)
            {
                searchPanel.gameObject.SetActive(true);
                m_SearchList.gameObject.SetActive(true);
                m_RankList.gameObject.SetActive(false);
            }
            else
            {
                mainPanel.gameObject.SetActive(true);
                m_RankList.gameObject.SetActive(true);
            }
            m_TitleRoot.gameObject.SetActive(true);
            m_album.gameObject.SetActive(false);
            m_TopWndPhotoView.gameObject.SetActive(false);
        }

        Camera uiCamera = ZaldaDor.IHelp.GetUICamera();
        if (null != uiCamera)
        {
            uiCamera.transform.SendMessage("ShowUIScene", isNeedShowUIScene, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Returns to the normal layout; OnClkCancel also reaches it through SendMessage.
    /// </summary>
    void OnClkEdit()
    {
        ChagePhotoPage(enumIdolPhotoSubPage.enumIdolPhotoSubPage_Normal);
    }

    void OnClkCanclePhotoDevice()
    {
        m_GameObjSelectDevicePhoto.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the list and chooser, opens the edit layout, then asks the CMonoSnapLib on the object
    /// named uiCamera to take a picture; nothing is requested if that object or component is
    /// absent.
    /// </summary>
    void OnClkPhotoDeviceCamera()
    {
        this.m_RankList.gameObject.SetActive(false);
        m_GameObjSelectDevicePhoto.gameObject.SetActive(false);

        ChagePhotoPage(enumIdolPhotoSubPage.enumIdolPhotoSubPage_PhotoEdit);

        GameObject uiCamera = GameObject.Find("uiCamera");
        CMonoSnapLib lib = (null != uiCamera) ? uiCamera.GetComponent<CMonoSnapLib>() : null;
        if (null != lib)
        {
            lib.SnapFromCamera(OnSnapDoneCallback, OnCameraCancelCallback);
        }
    }

    void OnClkPhotoDevicePhotoLib()
    {
        this.m_RankList.gameObject.SetActive(false);
        m_GameObjSelectDevicePhoto.gameObject.SetActive(false);

        ChagePhotoPage(enumIdolPhotoSubPage.enumIdolPhotoSubPage_PhotoEdit);

        GameObject uiCamera = GameObject.Find("uiCamera");
        CMonoSnapLib lib = (null != uiCamera) ? uiCamera.GetComponent<CMonoSnapLib>() : null;
        if (null != lib)
        {
            lib.SnapFromPhotoLib(OnSnapDoneCallback, OnAlbumCancelCallback);
        }
    }

    /// <summary>
    /// Loads the chosen picture and hands it and its path to CPhotoManager. A path under the user
    /// root is cut to the part after the root and one separator, so "/r/p.jpg" with root "/r"
    /// becomes "p.jpg" before CReadVar.ReadFile. A missing or empty file passes a null texture with
    /// the path.
    /// </summary>
    void OnSnapDoneCallback(string msg)
    {

        Texture2D tex = null;

        if (msg.StartsWith(CIOVar.GetUserRootPath()))
        {
            msg = msg.Substring(CIOVar.GetUserRootPath().Length + 1);
        }

        Debug.Log("OnSnapDoneCallback filePath:" + msg);
        byte[] bytes = CReadVar.ReadFile(msg);
        if (null != bytes && bytes.Length > 0)
        {
            // The 1×1 texture is a placeholder size; LoadImage replaces it with the decoded
            // image's size.
            tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
            tex.LoadImage(bytes);
        }

        bytes = null;
        CPhotoManager.GetInstance().SetCurActivePhoto(tex, msg);
    }

    /// <summary>
    /// Cancelling the camera clears the pending photo; a message of "2" also shows the
    /// open_camera_failed box.
    /// </summary>
    void OnCameraCancelCallback(string msg)
    {
        CPhotoManager.GetInstance().SetCurActivePhoto(null, "");
        if (msg.CompareTo("2") == 0)
        {
            CMsgBoxControl.GetInstance().Push(enumMsgBoxType.enumMsgBox_Confirm, CTextHelp.GetInstance().GetText("open_camera_failed"), null, null);
        }
    }

    void OnAlbumCancelCallback(string msg)
    {
        CPhotoManager.GetInstance().SetCurActivePhoto(null, "");
    }

    // cancel upload
    void OnClkCancel()
    {
        // Deletes the local file of the pending photo and clears it, then returns to the normal
        // layout through OnClkEdit.
        m_RankList.gameObject.SetActive(true);
        // delete file
        string filePath = CPhotoManager.GetInstance().GetCurActivePhotoLocalPath();
        if (!string.IsNullOrEmpty(filePath))
        {
            CIOVar.DeleteFile(filePath);
            CPhotoManager.GetInstance().SetCurActivePhoto(null, string.Empty);
        }
        base.SendMessage("OnClkEdit", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Opens the photo viewer at the given photo index and passes 1 to its SetReturnCardPage.
    /// </summary>
    void OnChangePagePhotoViewAtIndex(int index)
    {
        this.ChagePhotoPage(enumIdolPhotoSubPage.enumIdolPhotoSubPage_PhotoView);
        m_TopWndPhotoView.SendMessage("OnSetActiveIndex", index, SendMessageOptions.DontRequireReceiver);
        m_TopWndPhotoView.SendMessage("SetReturnCardPage", 1, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// On the player's own row, opens the card page for themselves; on anyone else's row, opens the
    /// idol menu with their id and name, and sets the window as the custom return page.
    /// </summary>
    void ShowRightMenu()
    {
        CIdolInfo info = null;

        info = CIdolShowManager.GetInstance().GetIdolInfo(lastUnfoldIndex);

        if(info == null)
        {
            return;
        }

        if (info._userID == IHelp.GetMainRole().GetUserId())
        {
            logicCardManager.GetInstance().SetTarget(info._userID);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
            Camera mainCamear = ZaldaDor.IHelp.GetUICamera();
            GameObject mainCamObj = mainCamear.gameObject;
            mainCamObj.SendMessage("OnClkMyCard", mainCamObj, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            CDataArray data = new CDataArray();
            data.Push(info._userID);
            data.Push(info._name);
            CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_IDOL, MenuLevel.Menu_List_First, data);
            CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_IdolShow;
        }
    }

    /// <summary>
    /// Loads the previous top 10 issue unless the manager reports the left end, clearing the list
    /// and expansion before requesting with direction 1.
    /// </summary>
    void Top10ListPre()
    {
        if (CIdolShowManager.GetInstance().IsTopLeftEnd == 1)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("IdolTop10RightEnd");
        }
        else
        {
            isUnfold = false;
            lastUnfoldIndex = -1;
            CIdolShowManager.GetInstance().ClearPerList(enumIdolShowPage.enumIdolShowPageTop10);
            m_RankList.DeleteAll();

            if (isCurrentWoman)
            {
                CIdolShowManager.GetInstance().RequestTop10RankList(1, 1);
            }
            else
            {
                CIdolShowManager.GetInstance().RequestTop10RankList(1, 0);
            }
        }
    }

    /// <summary>
    /// Loads the next top 10 issue unless the manager reports the right end, requesting with
    /// direction 2.
    /// </summary>
    void Top10ListNext()
    {
        if (CIdolShowManager.GetInstance().IsTopRightEnd == 1)
        {
            CMsgManager.GetInstance().PushHintUseTextHelp("IdolTop10LeftEnd");
        }
        else
        {
            CIdolShowManager.GetInstance().ClearPerList(enumIdolShowPage.enumIdolShowPageTop10);
            m_RankList.DeleteAll();
            isUnfold = false;
            lastUnfoldIndex = -1;

            if (isCurrentWoman)
            {
                CIdolShowManager.GetInstance().RequestTop10RankList(2, 1);
            }
            else
            {
                CIdolShowManager.GetInstance().RequestTop10RankList(2, 0);
            }
        }
    }

    /// <summary>
    /// Fills the top 10 title from the reply in the order year, volume, date, arrangement type.
    /// Type 1 greys the previous button, 2 the next, 3 both, and any other value leaves both white;
    /// grey is only colour, since the page buttons check the manager's end flags.
    /// </summary>
    void ReFreshTopTitle(CDataArray data)
    {
        m_uiLoading.gameObject.SetActive(false);
        year.gameObject.SetActive(true);
        volumeNum.gameObject.SetActive(true);
        date.gameObject.SetActive(true);
        topPreBt.gameObject.SetActive(true);
        topNextBt.gameObject.SetActive(true);
        lab.gameObject.SetActive(true);
        noRankListPrompt.gameObject.SetActive(false);
        noRankListPic.gameObject.SetActive(false);

        int index = 0;
        int inputYear = data.GetInt(index++);
        int inputVolumeNum = data.GetInt(index++);
        String inputDate = data.GetWideStr(index++);
        int dataArrangeType = data.GetInt(index++);

        year.text = inputYear.ToString();
        volumeNum.text = inputVolumeNum.ToString();
        date.text = inputDate;

        if (dataArrangeType == 1)
        {
            topPreBt.GetComponent<UISprite>().color = Color.gray;
            topNextBt.GetComponent<UISprite>().color = Color.white;
        }
        else if (dataArrangeType == 2)
        {
            topPreBt.GetComponent<UISprite>().color = Color.white;
            topNextBt.GetComponent<UISprite>().color = Color.gray;
        }
        else if(dataArrangeType == 3)
        {
            topPreBt.GetComponent<UISprite>().color = Color.gray;
            topNextBt.GetComponent<UISprite>().color = Color.gray;
            // Type 3 with an empty date means no issue exists: the whole title is hidden and the
            // empty prompt shown.
            if (inputDate == string.Empty)
            {
                lab.gameObject.SetActive(false);
                year.gameObject.SetActive(false);
                volumeNum.gameObject.SetActive(false);
                date.gameObject.SetActive(false);
                topPreBt.gameObject.SetActive(false);
                topNextBt.gameObject.SetActive(false);
                noRankListPrompt.gameObject.SetActive(true);
                noRankListPic.gameObject.SetActive(true);
            }
        }
        else
        {
            topPreBt.GetComponent<UISprite>().color = Color.white;
            topNextBt.GetComponent<UISprite>().color = Color.white;
        }
    }

    /// <summary>
    /// Shows the collection count from the reply and hides the loading image.
    /// </summary>
    void ReFreshCollectTitle(CDataArray data)
    {
        int collectNum = data.GetInt(0);
        m_uiLoading.gameObject.SetActive(false);
        curColNum.text = collectNum.ToString();
    }

    /// <summary>
    /// Reloads the current list under the click cooldown, clearing rows and expansion before asking
    /// the manager for it.
    /// </summary>
    private void Refresh()
    {
        if (this.cdTime > 0.0f)
        {
            string info = CTextHelp.GetInstance().GetText("click_too_fast_to_response");
            CMsgManager.GetInstance().PushHint(info);
            return;
        }

        cdTime = 1.0f;

        m_RankList.DeleteAll();
        isUnfold = false;
        lastUnfoldIndex = -1;
        CIdolShowManager.GetInstance().RequestCurrentList();
    }

    /// <summary>
    /// Stores the current tab before switching to search so OnClkReturn can go back to it.
    /// </summary>
    private void ChangeSearchPanel()
    {
        tempShowPage = CIdolShowManager.GetInstance().CurrentPage;
        ChangeActivePageType(enumIdolShowPage.enumIdolShowPageSearch,false);
        m_RankList.gameObject.SetActive(false);
        m_SearchList.DeleteAll();
    }

    /// <summary>
    /// Parses the input as a user id and queries it, storing it as LastSearchId so a shop return
    /// can repeat it; empty input does nothing and non-numeric input logs and shows a hint.
    /// </summary>
    void SearchId()
    {
        searchPromptLabelFromCard.gameObject.SetActive(false);
        searchPromptLabel.gameObject.SetActive(false);
        string input = inputLable.GetComponent<UILabel>().text;
        if (input != string.Empty)
        {
            try
            {
                long userId = long.Parse(input);
                CIdolShowManager.GetInstance().LastSearchId = userId;
                CIdolShowManager.GetInstance().RequestQueryIdol(userId);
            }
            catch (FormatException ex)
            {
                IHelp.GetLogManager().LogFile("[ScenePersonalWndIdols::SearchId] errorMsg = " + ex.Message);
                CMsgManager.GetInstance().PushHintUseTextHelp("IdolSearchError");
            }
        }
    }

    /// <summary>
    /// Clears the search list and shows the manager's message in whichever search variant is
    /// visible.
    /// </summary>
    public void ShowSearchPrompt(CDataArray data)
    {
        m_SearchList.DeleteAll();

        if (m_fromcard.gameObject.activeSelf)
        {
            searchPromptLabelFromCard.gameObject.SetActive(true);
            searchPromptLabelFromCard.text = data.GetWideStr(0);
        }
        else
        {
            searchPromptLabel.gameObject.SetActive(true);
            searchPromptLabel.text = data.GetWideStr(0);
        }
        
    }

    /// <summary>
    /// Updates the window after an idol is removed from the collection: the shown count drops by
    /// one, and unreadable text counts as 0 and shows "0".
    /// </summary>
    void RestCollectList(CDataArray data)
    {
        int collectNum = 0;
        try
        {
            collectNum = int.Parse(curColNum.text);
        }
        catch (FormatException e)
        {
             IHelp.GetLogManager().LogFile("RestCollectList error, errorMsg = " + e.Message);
        }
        

        if (collectNum > 0)
        {
            curColNum.text = (collectNum - 1).ToString();
        }
        else
        {
            curColNum.text = "0";
        }
        
        if (CIdolShowManager.GetInstance().CurrentPage == enumIdolShowPage.enumIdolShowPageCollect)
        {
            int maxCount = m_RankList.GetCount();
            if (maxCount == 0)
            {
                return;
            }
            // On the collection page the open row is remembered, folded and the list shortened,
            // then the expansion moves; if the last row was open it steps back one, so with 5 rows
            // and row 4 open, row 3 opens.
            int cancelIndex = lastUnfoldIndex;

            if (isUnfold)
            {
                this.OnFold();
            }
            
            m_RankList.Remove(1);
            
            if (cancelIndex == maxCount -1)
            {
                cancelIndex--;
            }
            this.OnUnfold(new Vector3(1,1,cancelIndex));
        }
    }

    /// <summary>
    /// Edit is 0 and View is 1, while Normal is set to 3 explicitly; ChagePhotoPage treats any
    /// value other than Edit and View as the normal layout.
    /// </summary>
    public enum enumIdolPhotoSubPage
    {
        enumIdolPhotoSubPage_PhotoEdit,
        enumIdolPhotoSubPage_PhotoView,
        enumIdolPhotoSubPage_Normal = 3,
    };
}
