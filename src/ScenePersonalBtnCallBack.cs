/*
 * Holds the button callbacks of the personal scene. Most open a page through CWndController, some
 * after setting up state on a manager or sending a request. The return button first goes to a
 * "watch return" target when one is registered: either a GameObject that is sent "OnClkReturn", or
 * a mono ID that receives a UI event. Otherwise it closes the active page. Guide screen locking
 * can force the main page back before any of this. Other buttons check a precondition before
 * opening their page and show a hint instead when it fails, such as energy overflow, missing pet
 * data or an empty pet list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Resource;

public class ScenePersonalBtnCallBack : MonoBehaviour
{
    /// <summary>
    /// Only one return target is held at a time: each setter clears the other field, and a mono ID
    /// of 0 means none.
    /// </summary>
    private GameObject m_WatchReturnObj;
    private int m_WatchReturnMonoID;

    void Awake()
    {
        m_WatchReturnObj = null;
        m_WatchReturnMonoID = 0;
    }

    public void ClearWatchReturnObj()
    {
        m_WatchReturnObj = null;
        m_WatchReturnMonoID = 0;
    }

    /// <summary>
    /// Registering a GameObject drops any mono ID, so OnClkReturn2MainPage sends the message to
    /// this object.
    /// </summary>
    public void SetWatchReturnObj(GameObject obj)
    {
        m_WatchReturnObj = obj;
        m_WatchReturnMonoID = 0;
    }

    /// <summary>
    /// Registering a mono ID drops any GameObject target; only IDs greater than 0 are looked up.
    /// </summary>
    public void SetWatchReturnObjMonoID(int monoID)
    {
        m_WatchReturnMonoID = monoID;
        m_WatchReturnObj = null;
    }

    /// <summary>
    /// Registered targets are not cleared here. They keep taking return clicks until
    /// ClearWatchReturnObj or another setter changes them.
    /// </summary>
    void OnClkReturn2MainPage()
    {
        // While the guide has locked the screen, the active page is swapped for the main page
        // first, whatever target then handles the click.
        bool screenLocked = CUserGuideHelp.GetInstance().CheckScreenLocked();
        if (screenLocked)
        {
            CWndController.GetInstance().HideUI(CWndController.GetInstance().ActivePage);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Main);
        }
        IMonoBase baseMono = null;
        // A GameObject target takes the click even when nobody on it handles "OnClkReturn", and
        // this handler returns without closing any page.
        if (null != m_WatchReturnObj)
        {
            m_WatchReturnObj.SendMessage("OnClkReturn", SendMessageOptions.DontRequireReceiver);
            return;
        }
        if (0 < m_WatchReturnMonoID)
        {
            baseMono = CMonoManager.FindMono(m_WatchReturnMonoID);
            if (null != baseMono)
            {
                CUIEvent uiEvent = new CUIEvent();
                // Event ID 3 is what the registered mono receives as its return notification.
                uiEvent.UIEventID = 3;
                baseMono.OnExternCallEvent(uiEvent);
                return;
            }
        }
        // When no watch target took the click, or the mono ID no longer resolves, the active page
        // is closed, unless the guide screen lock has just shown the main page.
        if (!screenLocked)
        {
            CWndController.GetInstance().HideUI(CWndController.GetInstance().ActivePage);
        }
    }

    public void Return2MainPage()
    {
        OnClkReturn2MainPage();
    }

    public void OnClkBeginGame()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_PlayMode);
    }

    void OnClkToContriShop()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_ContriShop);
    }

    void OnClkToGuildChallenge()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_NewGuildChallenge);
    }

    void OnClkReturn()
    {
        // The clear request goes through SendMessage on the UI camera's transform, so it reaches
        // whichever component there handles ClearWatchReturnObj.
        Camera uiCamera = IHelp.GetUICamera();
        if (null != uiCamera)
        {
            uiCamera.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
        }


        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Guild);
    }

    void OnClkToGuildChallengeTeam()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_GuildChallengeTeam);
        CGuildChallengeTeamManager.GetInstance().RequestGetTeamList();
    }

    void OnClkToChatPage()
    {
        enumPersonPage curPage = CWndController.GetInstance().ActivePage;
        CChatManager.GetInstance().CallerPage = curPage;
        // The current page is stored on the chat manager and also passed to ShowUI, so the chat
        // page knows its caller.
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Chat, curPage);
    }

    void OnOpenPrivateChatPage(long userID)
    {
        CChatManager.GetInstance().ActiveChannel = enumChatChannel.enumChatChannel_Private;
        CChatManager.GetInstance().PrivateTargetID = userID;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Chat);
    }

    private void ShowRechargeWnd()
    {
        ShowRechargeWndInternal(ZaldaDor.Logic.CRechargeManager.enumRequestFrom.RechargeUI);
    }

    private void ShowRechargeWndInternal(ZaldaDor.Logic.CRechargeManager.enumRequestFrom requestFrom)
    {
        // When diamonds cannot be obtained here, nothing is recorded or shown.
        if (!CurrencyGetManager.CanDo(enumCurrencyType.DIAMOND))
        {
            return;
        }

        CRechargeManager.GetInstance().RequestFrom = requestFrom;
        CInputStatistics.Increase(SIT.AddDiamond);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
        // Extra recharge info is requested after the page is opened.
        CRechargeConfig.RequestRecharegeAdditonalInfo();
    }

    private void ShowExchangeWnd()
    {
        CInputStatistics.Increase(SIT.AddGold);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Exchange);
    }

    private void ShowEnergyValueWnd()
    {
        // When energy is already overflowing, a hint is shown and the purchase page stays closed.
        if (CEnergyManager.GetInstance().IsOverflow)
        {
            CMiscHelp.ShowMessageHint("buy_energy_over_flow", true);
            return;
        }

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_EnergyValue);
    }

    private void OnClkToMyPackage(GameObject go)
    {
        // Removes the sign under the UI root of the clicked button, then opens the package on main
        // type 2, sub type 0.
        CSignsManager.GetInstance().DeleteSignByRoot(CMiscHelp.FindTransNameFromUICamera(go.transform));
        OnClkToMyPackageToSpecialType(new KeyValuePair<int, int>(2, 0));
    }

    void OnClkToMyPackageToSpecialType(KeyValuePair<int, int> type)
    {
        enumPersonPage curPage = CWndController.GetInstance().ActivePage;
        CMyPackageManager.GetInstance().MainType = type.Key;
        CMyPackageManager.GetInstance().SubType = type.Value;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MyPackage, curPage);
    }

    void OnClkToShop()
    {
        // Uses the same "main|sub" string form that OnClkToShopToSpecialType parses.
        OnClkToShopToSpecialType(2 + "|" + 0);
    }

    void OnClkToShopToSpecialType(string type)
    {
        int mainType = 2;
        int subType = 0;

        // Only a string with exactly two parts overrides the defaults of 2 and 0. "3|1" gives 3
        // and 1, while "3" keeps 2 and 0.
        string[] types = type.Split(new char[] { '|' });
        if (2 == types.Length)
        {
            // Convert.ToInt32 throws a FormatException when a part is not numeric.
            mainType = Convert.ToInt32(types[0]);
            subType = Convert.ToInt32(types[1]);
        }

        enumPersonPage curPage = CWndController.GetInstance().ActivePage;
        CShopManager.GetInstance().MainType = mainType;
        CShopManager.GetInstance().SubType = subType;
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Shop, curPage);
        // The activity store request passes true when the main role's sex value is 0.
        CShopManager.GetInstance().SendRequestActivityStoreItem(IHelp.GetMainRole().GetSex() == 0 ? true : false);
        // The small shop page is opened right after the shop page, with no caller page passed.
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SmallShop);
    }

    void OnClkToFriends()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Friend);
    }

    void OnClkToIdols()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_IdolShow);
    }

    void OnClkToMessage()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Message);
    }

    void OnClkMember()
    {
        MemberManager.GetInstance().RequestMemberInfo();
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Member);
    }

    void OnClkToSystemSet()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SystemSet);
    }

    void OnClkToMarry()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_CoupleEntrance);
    }

    void OnClkToWorkShop()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WorkShopSelect);
    }

    public void OnClkToTask()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Task);
    }

    void OnClkToTopList()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_TopList);
    }

    void OnClkToGuild()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Guild);
    }

    void OnClkToVIP()
    {
        CInputStatistics.Increase(SIT.VIP);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_VIP);
    }

    public void OnClkToLottery()
    {
        // When the fruit machine is enabled, a selection page is shown. Otherwise diamond cost is
        // set and jackpot data is requested before the other page opens.
        bool isEnable = CFruitMachineCtrllor.GetInstance().IsEnable;
        if (isEnable)
        {
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_LotterySelect);
        }
        else
        {
            // The cost type is stored first, because its integer value is what the jackpot request
            // sends.
            CLotteryNew.GetInstance().costType = CLotteryNew.enumLotteryCostType.enumLotteryCostType_Diamond;
            CLotteryNew.GetInstance().RequestJackpotData((int)CLotteryNew.GetInstance().costType);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Indiana);
        }
    }

    void OnClkToActivity()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Activity);
    }

    void OnClkToPet()
    {
        // Returns without feedback while pet data is not ready; with no pets a hint is shown
        // instead.
        if (!CPetManager.GetInstance().IsDataReady)
        {
            return;
        }

        if (0 >= CPetManager.GetInstance().GetPetListCount())
        {
            CMiscHelp.ShowMessageHint("NoPetNotice", false);
            return;
        }

        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MainPet);
    }

    void OnClkFirstRecharge()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FstRecharge);
    }

    void OnClkOnlineReward()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_OnlineReward);
    }

    void OnClkDayRecharge()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_DayRecharge);
    }

    void OnClkGetEnergy()
    {
        CEnergyManager.GetInstance().RequestGetEnergyAward();
    }

    void OnClkFullDown()
    {
        CFullDownController.RequestStartFullDownProc();
    }

    void OnClkFaceBook()
    {
        Application.OpenURL("https://social.example/game-page/");
    }

    void OnClkToCreateRoom()
    {
        CInputStatistics.Increase(SIT.PVP);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_CreateRoom);
    }

    void OnClkToWish()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Wish);
    }

    void OnClkToSignIn()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_SignIn);
    }

    void OnClkToAchievement()
    {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Achievement);
    }

    void OnClkToFamily()
    {
        // The current family user is set to the main role, so the request and the selection page
        // work on the player's own family.
        CFamilyManager.GetInstance().curUserid = IHelp.GetMainRole().GetUserId();
        CFamilyManager.GetInstance().RequsetFamilyInfo(CFamilyManager.GetInstance().curUserid);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FamilySelect);
    }

    void OnClkMyCard()
    {
        // Reuses the card path of other users with the main role's own ID.
        OnShowOtherCard(IHelp.GetMainRole().GetUserId());
    }

    void OnShowOtherCard(long userID)
    {
        // The card info request and the target are both set before the card page is shown.
        logicCardManager.GetInstance().RequestCardInfo(userID, true);
        logicCardManager.GetInstance().SetTarget(userID);
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
    }
}
