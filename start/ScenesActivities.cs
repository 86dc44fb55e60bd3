// The activity windows (activities, lottery, sign-in, tasks...): what their prefabs hold, as a scene's
// scripts ("object path:script type", paths from the prefab's name, in lower case as the game loads
// it; "path:type.field=value").
using System.Linq;
using UnityEngine;

public static partial class CScenesActivities
{
    public static void Register()
    {
        string tabs = "main/uiRootMin/uiCommon/bg/whole/SpriteTaskICON/";
        EngineHost.RegisterPrefab("wnd_activity", Join(
            new string[] { "wnd_activity:ScenePersonalWndActivity" },
            // The activity list is the window's left column; the award list (an activity's grades) lies right of it, so a tap
            // on a grade's claim is not a tap on an activity's row (a list's rows stand at its clip's middle).
            List("wnd_activity/innerList/uiNewServerActivities", "activitylistitem"),
            new string[] { "wnd_activity/innerList/uiNewServerActivities:UIPanel.clipRange=-370,0,200,600" },
            List("wnd_activity/innerList/uiCommonAwardList", "activityawarditem"),
            new string[] { "wnd_activity/innerList/uiCommonAwardList:UIPanel.clipRange=110,0,700,600" },
            List("wnd_activity/innerList/uiAdvertiseList", "activityadvertisecell"),
            List("wnd_activity/innerList/uiMemberAwardList", "activitymembercell"),
            List("wnd_activity/innerList/uiKeppLoginAwardList", "activitykeeplogingroup"),
            // The category tabs, the first one shown chosen.
            Button("wnd_activity", tabs + "Marvellous", "OnClkMarvellousBtn"),
            Button("wnd_activity", tabs + "NewPlayer", "OnClkNewPlayerBtn"),
            Button("wnd_activity", tabs + "NewServer", "OnClkNewServerBtn"),
            Button("wnd_activity", tabs + "Special", "OnClkSpecialBtn"),
            System.Array.ConvertAll(new string[] { "Marvellous/disactiveRoot", "NewPlayer/activeRoot", "NewServer/activeRoot", "Special/activeRoot" },
                t => "wnd_activity/" + tabs + t + ":GameObject.activeSelf=false")));
        EngineHost.RegisterPrefab("activitylistitem", "activitylistitem:uiActivityListItem", "activitylistitem:DMListViewItem",
            "activitylistitem:DMListViewItem.m_ActiveLength=24", "activitylistitem:DMListViewItem.m_DisactiveLength=24",
            "activitylistitem:BoxCollider.center=0,-12,0", "activitylistitem:BoxCollider.size=200,24,1");
        EngineHost.RegisterPrefab("activityawarditem", "activityawarditem:uiAwardItem", "activityawarditem:DMListViewItem");
        EngineHost.RegisterPrefab("activitymembercell", new string[] { "activitymembercell:uiActivityMemberCell", "activitymembercell:DMListViewItem" }
            .Concat(System.Linq.Enumerable.Range(1, 4).Select(i => "activitymembercell/root/gift" + i + "new:uiActivityMemberAwardCell")).ToArray());
        EngineHost.RegisterPrefab("activitykeeplogingroup", new string[] { "activitykeeplogingroup:uiActivityKeepLoginGroup", "activitykeeplogingroup:DMListViewItem" }
            .Concat(Enumerable.Range(1, 5).Select(i => "activitykeeplogingroup/root/box" + i + ":uiActivityKeepLoginAwardCell")).ToArray());
        EngineHost.RegisterPrefab("uiactivitycomulcell", "uiactivitycomulcell:uiComulRechargeItem", "uiactivitycomulcell:DMListViewItem");
        // A grade of the multi-level award pages (TML, TMLF): its goods, count and claim button (its collider off while it cannot be taken).
        EngineHost.RegisterPrefab("multilevelcell", Join(new string[] { "multilevelcell:uiMultiLevelCell", "multilevelcell:DMListViewItem",
                "multilevelcell/root/state:BoxCollider.size=120,40,1" },
            Join(new string[] { "1", "2", "3" }.Select(i => Fields("multilevelcell/root/gift" + i, "uiAwardUnit", "m_resIcon=icon", "m_resName=name", "m_resCount=count")).ToArray()),
            Button("multilevelcell", "root/state", "OnClickAccept")));
        // An advert's picture, which opens its link.
        EngineHost.RegisterPrefab("activityadvertisecell", Join(new string[] { "activityadvertisecell:uiAdvertiseModelCell", "activityadvertisecell:DMListViewItem" },
            Button("activityadvertisecell", "panel", "OnClickImage")));
        // The month title and the signed days count keep their format text, which the window fills.
        EngineHost.RegisterInactivePrefab("wnd_signin", Join(new string[] { "wnd_signin:ScenePersonalWndSignIn", "wnd_signin/panel/itemDesc/PropName:uiItemDetail",
                "wnd_signin/panel/uiRootMin/root/Title/title:UILabel.m_text=Sign-in of month {0}",
                "wnd_signin/panel/uiRootMin/root/Qiandaotxt/bgtxt01:UILabel.m_text=Sign-in days: {0}" },
            List("wnd_signin/wndlist/CellList", "signingroup"),
            // A day's award detail, shown by a day's box, hidden by its close.
            new string[] { "wnd_signin/panel/itemDesc/PropName:GameObject.activeSelf=false" },
            Button("wnd_signin/panel/itemDesc/PropName", "uiRootMin/GameObject/btnClose", "OnClose"),
            // The make-up sign-in, the help (the tips page) and the close.
            Button("wnd_signin", "panel/uiRootMin/root/Jianglismbtn", "OnClkSignAgain"),
            Button("wnd_signin", "panel/uiRootMin/root/btn_help", "OnOpenDescription"),
            Button("wnd_signin", "panel/uiRootMin/root/btn_close", "OnCloseCallBack")));
        // The tips page (72) that help buttons open: a row a tip.
        EngineHost.RegisterInactivePrefab("wnd_pagetips", Join(List("wnd_pagetips/PanelList", "pagetipsrow"),
            new string[] { "wnd_pagetips/PanelList:UIPanel.clipRange=0,0,600,400" }));
        EngineHost.RegisterInactivePrefab("pagetipsrow", "pagetipsrow:DMListViewItem", "pagetipsrow:DMListViewItem.m_ActiveLength=40", "pagetipsrow:DMListViewItem.m_DisactiveLength=40");
        EngineHost.RegisterInactivePrefab("signingroup", Join(new string[] { "signingroup:uiSignInGroup", "signingroup:DMListViewItem" },
            System.Array.ConvertAll(new string[] { "1", "2", "3", "4", "5" }, i => "signingroup/box" + i + ":uiSignInItem"),
            System.Array.ConvertAll(new string[] { "1", "2", "3", "4", "5" }, i => "signingroup/box" + i + ":UIButtonMessage.functionName=OnOpenDaetil")));
        EngineHost.RegisterInactivePrefab("wnd_task", Join(
            new string[] { "wnd_task:ScenePersonalWndTask", "wnd_task:uiMainTask", "wnd_task:uiDailyTask" },
            List("wnd_task/listRoot/MainAwardList", "taskawardcell"),
            List("wnd_task/listRoot/Wnd_Daily", "taskitemother"),
            List("wnd_task/listRoot/Wnd_Weekly", "taskitemother"),
            List("wnd_task/listRoot/Wnd_Couple", "taskitemother"),
            Button("wnd_task", "PanelShared/uiRootMin/uiRoot/wndMain/right/btn_GetAward", "OnClkGetAward"),
            // The tabs (main, daily, weekly, couple) and the daily activity's three chests, which open their gift list.
            Join(new string[] { "main", "day", "weekly", "couple" }.Select(t => Button("wnd_task/PanelShared/uiRootMin/uiRoot/PageGroup", "btn_" + t, "OnClickPage")).ToArray()),
            Join(new string[] { "1", "2", "3" }.Select(i => Button("wnd_task", "PanelShared/uiRootMin/uiRoot/wndOther/content/btn" + i, "OpenAward")).ToArray())));
        EngineHost.RegisterInactivePrefab("taskawardcell", "taskawardcell:uiAwardcell", "taskawardcell:DMListViewItem");
        // A daily task's row holds its three award cells.
        EngineHost.RegisterInactivePrefab("taskitemother", Join(new string[] { "taskitemother:uiTaskItemOther", "taskitemother:DMListViewItem",
                "taskitemother/gift1:uiAwardcell", "taskitemother/gift2:uiAwardcell", "taskitemother/gift3:uiAwardcell",
                "taskitemother/button/btn_UnDo:GameObject.activeSelf=false" },
            // Its state's button: go where the task is done, take the award, or (taken) nothing more.
            Button("taskitemother", "button/btn_Go", "OnButtonClicked"),
            Button("taskitemother", "button/btn_CanGet", "OnButtonClicked"),
            Button("taskitemother", "button/btn_Getted", "OnButtonClicked")));
        // The recharge list shows rows 160 high (two goods each) in its clip.
        EngineHost.RegisterInactivePrefab("wnd_recharge", Join(new string[] { "wnd_recharge:uiRechargeNew" },
            List("wnd_recharge/RechargeCellList", "Dualcurrency/NewRechargeRow"),
            new string[] { "wnd_recharge/RechargeCellList:UIPanel.clipRange=0,0,700,520" },
            Button("wnd_recharge", "root/uiRootMin/root/title/btnPrivilege", "OnBtnClickCallback")));
        EngineHost.RegisterInactivePrefab("newrechargerow", "newrechargerow:uiRechargeRow", "newrechargerow:DMListViewItem",
            "newrechargerow:DMListViewItem.m_ActiveLength=160", "newrechargerow:DMListViewItem.m_DisactiveLength=160",
            "newrechargerow/cellLeft:uiRechargeCell", "newrechargerow/cellRight:uiRechargeCell",
            "newrechargerow/cellLeft:UIButtonMessage.functionName=_BuyProduct", "newrechargerow/cellRight:UIButtonMessage.functionName=_BuyProduct",
            "newrechargerow/cellLeft:uiRechargeCell.m_RechargeReturn=newrechargerow/cellLeft/Infor/return",
            "newrechargerow/cellRight:uiRechargeCell.m_RechargeReturn=newrechargerow/cellRight/Infor/return");
        EngineHost.RegisterInactivePrefab("wnd_vip", Join(new string[] { "wnd_vip:ScenePersonalWndVip" },
            List("wnd_vip/privilegeList", "privilegecell"),
            Button("wnd_vip", "Pannel/uiRootMin/center/btnPreLevel", "OnPreLevelProc"),
            Button("wnd_vip", "Pannel/uiRootMin/center/btnNextLevel", "OnNextLevelProc"),
            // The tier's gift detail (its close, its fetch, its goods' previews) and the recharge page.
            Button("wnd_vip", "Pannel/uiRootMin/center/gift/btnDetail", "OnOpenGiftDetailWndProc"),
            Button("wnd_vip", "Pannel/giftDetail/uiRootMin/btnClose", "OnCloseGiftDetailWndProc"),
            Button("wnd_vip", "Pannel/giftDetail/uiRootMin/btnFetch", "OnRequestGetGiftProc"),
            Join(Enumerable.Range(0, 8).Select(i => Button("wnd_vip", "Pannel/giftDetail/uiRootMin/gift/gift" + i + "/texture", "OnClickItem")).ToArray()),
            Button("wnd_vip", "Pannel/uiRootMin/center/RechargeProgress/btnRecharge", "OnOpenRechargedWndProc")));
        EngineHost.RegisterInactivePrefab("privilegecell", "privilegecell:uiPrivilegeCell", "privilegecell:DMListViewItem");
        EngineHost.RegisterInactivePrefab("wnd_achievement", Join(new string[] { "wnd_achievement:uiAchievementWnd" },
            List("wnd_achievement/middle/WndItemList", "achievementitem"),
            Button("wnd_achievement", "middle/detail/root/drawbtn", "OnDrawAward"),
            Button("wnd_achievement", "btnPanel/root/btn/museum", "OpenAchievementMuseum"),
            Button("wnd_achievement", "btnPanel/root/btn/changebtn", "OnChangeClick")));
        // An achievement row is chosen by a click (its message OnClkItem), as the rows of the activity list.
        EngineHost.RegisterInactivePrefab("achievementitem", "achievementitem:uiSubItem", "achievementitem:DMListViewItem",
            "achievementitem:DMListViewItem.m_ActiveLength=100", "achievementitem:DMListViewItem.m_DisactiveLength=100",
            "achievementitem:BoxCollider.center=0,-50,0", "achievementitem:BoxCollider.size=300,100,1", "achievementitem:UIButtonMessage.functionName=OnClkItem");
        EngineHost.RegisterInactivePrefab("wnd_achievementmuseum", Join(new string[] { "wnd_achievementmuseum:uiAchievementMuseum" },
            System.Array.ConvertAll(new string[] { "blue/box/1", "blue/box/2", "blue/box/3", "blue/box/4", "blue/box/5", "blue/box/6",
                "pink/box/1", "pink/box/2", "pink/box/3", "pink/box/4", "pink/box/5", "pink/box/6" }, b => "wnd_achievementmuseum/Panel/" + b + ":uiAchievementMuseumItem"),
            // Its close, the arrows of its two groups and a swipe on each group (press, then release) turn their pages.
            Button("wnd_achievementmuseum", "Panel/btnClose", "OnClose"),
            Button("wnd_achievementmuseum", "Panel/blue/leftbtn", "OnGrowBtnClick"),
            Button("wnd_achievementmuseum", "Panel/blue/rightBtn", "OnGrowBtnClick"),
            Button("wnd_achievementmuseum", "Panel/pink/leftbtn", "OnSpecialBtnClick"),
            Button("wnd_achievementmuseum", "Panel/pink/rightbtn", "OnSpecialBtnClick"),
            Press("wnd_achievementmuseum/Panel/blue", "OnPress", "OnGrowthPressPage", "wnd_achievementmuseum"),
            Press("wnd_achievementmuseum/Panel/blue", "OnRelease", "OnReleasePage", "wnd_achievementmuseum"),
            Press("wnd_achievementmuseum/Panel/pink", "OnPress", "OnSpecialPressPage", "wnd_achievementmuseum"),
            Press("wnd_achievementmuseum/Panel/pink", "OnRelease", "OnReleasePage", "wnd_achievementmuseum")));
        // The card window: its root switches the view, edit, photo edit and photo view pages.
        EngineHost.RegisterInactivePrefab("wnd_card", Join(new string[] { "wnd_card:ScenePersonalWndCard", "wnd_card/SubWnd_Main/viewCard:uiCardWndView",
            "wnd_card/SubWnd_Main/editCard:uiCardWndEdit", "wnd_card/SubWnd_EditPhoto:uiPhotoEdit", "wnd_card/SubWnd_ViewPhoto:uiPhotoView",
            "wnd_card/SubWnd_Main/editCard/btn_save:UIButtonMessage.target=wnd_card/SubWnd_Main/editCard",
            "wnd_card/SubWnd_Main/editCard/btn_save:UIButtonMessage.functionName=OnClkSave",
            "wnd_card/SubWnd_Main/editCard/panel1/wndRoot/LabelTitle:UIButtonMessage.target=wnd_card/SubWnd_Main/editCard",
            "wnd_card/SubWnd_Main/editCard/panel1/wndRoot/LabelTitle:UIButtonMessage.functionName=OnClkShowTitleList",
            "wnd_card/SubWnd_Main/editCard/panel1/wndRoot/LabelStarSign:UIButtonMessage.target=wnd_card/SubWnd_Main/editCard",
            "wnd_card/SubWnd_Main/editCard/panel1/wndRoot/LabelStarSign:UIButtonMessage.functionName=OnClkShowStarSign",
            "wnd_card/SubWnd_Main/viewCard/panel1/wnd/infomation/album:uiPhotoRoot",
            "wnd_card/SubWnd_Main/editCard/panel1/wndRoot/btn_photo:UIButtonMessage.target=wnd_card/SubWnd_Main/editCard",
            "wnd_card/SubWnd_Main/editCard/panel1/wndRoot/btn_photo:UIButtonMessage.functionName=OnClkPhotoEdit",
            "wnd_card/SubWnd_Main/editCard/XXPanel/btn_camera:UIButtonMessage.target=wnd_card/SubWnd_Main/editCard",
            "wnd_card/SubWnd_Main/editCard/XXPanel/btn_camera:UIButtonMessage.functionName=OnClkPhotoDeviceCamera",
            "wnd_card/SubWnd_Main/editCard/XXPanel/btn_album:UIButtonMessage.target=wnd_card/SubWnd_Main/editCard",
            "wnd_card/SubWnd_Main/editCard/XXPanel/btn_album:UIButtonMessage.functionName=OnClkPhotoDevicePhotoLib",
            "wnd_card/SubWnd_Main/editCard/XXPanel/btn_cancel:UIButtonMessage.target=wnd_card/SubWnd_Main/editCard",
            "wnd_card/SubWnd_Main/editCard/XXPanel/btn_cancel:UIButtonMessage.functionName=OnClkCanclePhotoDevice" },
            Button("wnd_card", "SubWnd_Main/viewCard/panel1/wnd/subWndMine/btn_edit", "OnClkEdit"),
            Button("wnd_card/SubWnd_Main/viewCard", "panel0/bg/ButtonAnchor/Btn_FamilyPing", "OnClkPing"),
            Button("wnd_card/SubWnd_Main/viewCard", "panel0/bg/ButtonAnchor/Btn_Follow", "OnClkFollow"),
            Button("wnd_card/SubWnd_Main/viewCard", "panel0/bg/ButtonAnchor/Btn_Gift", "OnClkGift"),
            Button("wnd_card/SubWnd_Main/viewCard", "panel0/bg/ButtonAnchor/Btn_Focus", "OnClkFocus"),
            Button("wnd_card/SubWnd_Main/viewCard", "panel0/bg/shareBtn", "OnShareClick"),
            CScenesRooms.PasswordBox("wnd_card/SubWnd_Main/viewCard/uiPasswordCheck"),
            Button("wnd_card/SubWnd_Main/viewCard", "panel1/wnd/subWndOther/Btn_Prise", "OnClkPrise"),
            // The edit page's name opens the rename box; its eight photo slots upload or show a photo.
            Button("wnd_card/SubWnd_Main/editCard", "panel1/wndRoot/info/label(nickname)", "OnClkShowChangeName"),
            Join(System.Linq.Enumerable.Range(0, 8).Select(i => Join(new string[] { "wnd_card/SubWnd_Main/editCard/panel1/wndRoot/album/photo" + i + ":uiPhotoItem" },
                Button("wnd_card/SubWnd_Main/editCard", "panel1/wndRoot/album/photo" + i + "/btn_Submit0", "OnClkPhotoEdit"),
                Button("wnd_card/SubWnd_Main/editCard", "panel1/wndRoot/album/photo" + i + "/btn_ShowPhoto", "OnClkPhotoView" + i))).ToArray()),
            Button("wnd_card/SubWnd_EditPhoto", "Panel/rootMin/btn_ok", "OnClkOK"),
            Button("wnd_card/SubWnd_EditPhoto", "Panel/rootMin/btn_rechoose", "OnClkRechoose"),
            Button("wnd_card/SubWnd_ViewPhoto", "Panel/anchorRight/rootMin/btn_cancel", "OnClkCancel"),
            Button("wnd_card/SubWnd_ViewPhoto", "Panel/anchorRight/rootMin/btn_AsHead", "OnClkSetAsHead"),
            Button("wnd_card/SubWnd_ViewPhoto", "Panel/anchorRight/rootMin/btn_Delete", "OnClkDelete"),
            Join(System.Linq.Enumerable.Range(0, 8).Select(i => Button("wnd_card/SubWnd_Main/viewCard", "panel1/wnd/infomation/album/photo" + i, "OnClkPhotoView" + i)).ToArray())));
        EngineHost.RegisterInactivePrefab("wnd_onlineaward", new string[] { "wnd_onlineaward:uiOnlineAward" }.Concat(
            System.Linq.Enumerable.SelectMany(new string[] { "0", "1", "2", "3", "4" }, i => Join(
                new string[] { "wnd_onlineaward/uiRootMin/root/content/progressbarPanel/" + i + ":uiAcceptAward" },
                Button("wnd_onlineaward/uiRootMin/root/content/progressbarPanel/" + i, "btn/root/btn", "OnClkAccept"))))
            .Concat(Button("wnd_onlineaward", "uiRootMin/root/btn_close", "OnClickToMainPage")).ToArray());
        EngineHost.RegisterInactivePrefab("questionitem", Join(new string[] { "questionitem:uiQuestionItem", "questionitem:DMListViewItem" },
            Button("questionitem", "root", "DetailClicked")));
        EngineHost.RegisterInactivePrefab("chatitem", "chatitem:uiChatItem", "chatitem:DMListViewItem");
        EngineHost.RegisterInactivePrefab("userguide", "userguide:UserGuideManager");
        // The gift list (page 37): a gift code's or a daily activity chest's goods, its confirm and close.
        EngineHost.RegisterInactivePrefab("wnd_giftlist", Join(new string[] { "wnd_giftlist:uiActivityGiftList" },
            List("wnd_giftlist/uiGiftList", "activitygiftcell"),
            new string[] { "wnd_giftlist/uiGiftList:UIPanel.clipRange=0,0,400,320" },
            Button("wnd_giftlist", "uiRoot/uiRootGiftWnd/uiRoot/confirm", "OnAcceptGifts"),
            Button("wnd_giftlist", "uiRoot/uiRootGiftWnd/uiRoot/close", "OnCloseWnd")));
        EngineHost.RegisterInactivePrefab("activitygiftcell", "activitygiftcell:uiActivityGiftCelll", "activitygiftcell:DMListViewItem",
            "activitygiftcell:DMListViewItem.m_ActiveLength=80", "activitygiftcell:DMListViewItem.m_DisactiveLength=80");
        EngineHost.RegisterInactivePrefab("wnd_lotteryselect");
        // The fruit machine's eight bet buttons and its ring of 22 fruits (one a result line).
        EngineHost.RegisterInactivePrefab("wnd_fruitmachine", "wnd_fruitmachine/ROOT/anchor/GroupBuy:Transform.childCount=8",
            "wnd_fruitmachine/ROOT/anchor/GroupResult:Transform.childCount=22");
        // The fruit machine's history rows (all, own, help) and its score ranking's rows.
        EngineHost.RegisterInactivePrefab("allrecordcell", "allrecordcell:UIHistoryCell_All", "allrecordcell:DMListViewItem");
        EngineHost.RegisterInactivePrefab("selfrecordcell", "selfrecordcell:UIHistoryCell_Self", "selfrecordcell:DMListViewItem");
        EngineHost.RegisterInactivePrefab("helpcell_usual", "helpcell_usual:UIHelpCell_Usual", "helpcell_usual:DMListViewItem");
        EngineHost.RegisterInactivePrefab("helpcell_special", "helpcell_special:UIHelpCell_Special_Row", "helpcell_special:DMListViewItem",
            "helpcell_special/root/award1:UIHelpCell_Special_Column", "helpcell_special/root/award2:UIHelpCell_Special_Column",
            "helpcell_special/root/award3:UIHelpCell_Special_Column");
        EngineHost.RegisterInactivePrefab("wnd_integralranking", List("wnd_integralranking/list", "integralitem"));
        EngineHost.RegisterInactivePrefab("integralitem", "integralitem:IntegralItem", "integralitem:DMListViewItem");
        // The integral mall's popularity prizes (page 102) and the role's orders (page 103: no row of the
        // prefab reads an order), and the machine's waiting cover (page 201), shown while joining or leaving.
        EngineHost.RegisterInactivePrefab("wnd_fruitmachinepopaward", List("wnd_fruitmachinepopaward/list", "popawarditem"));
        EngineHost.RegisterInactivePrefab("popawarditem", "popawarditem:uiIntergraPopAwardItem", "popawarditem:DMListViewItem");
        EngineHost.RegisterInactivePrefab("wnd_fruitmachinemyorder", "wnd_fruitmachinemyorder/list:DMListView",
            "wnd_fruitmachinemyorder/list:UIPanel.clipRange=0,0,900,600");
        // A good of the mall sent by post (page 104): the address typed into its labels, sent by its first button.
        EngineHost.RegisterInactivePrefab("wnd_fruitmachinewriteorder");
        EngineHost.RegisterInactivePrefab("wnd_waitting");
        // The pop-up that shows a currency gained before the top bar counts it up.
        EngineHost.RegisterPrefab("uicurrencyget", "uicurrencyget:uiMyCurrencyGet");
        // The reward pop-up (page 83, fed by the item notice): five goods cells for an odd count, four for an even one
        // (the pop-up shows those it fills); a tap on the goods shows the next ones waiting.
        EngineHost.RegisterInactivePrefab("uiitemget", new string[] { "uiitemget:uiMonoItemGet" }
            .Concat(System.Linq.Enumerable.Range(0, 5).Select(i => "uiitemget/panel/uiRootMin/CommonGetItem/Odd/obj" + i + ":uiMonoItem"))
            .Concat(System.Linq.Enumerable.Range(0, 4).Select(i => "uiitemget/panel/uiRootMin/CommonGetItem/Even/obj" + i + ":uiMonoItem"))
            .Concat(Button("uiitemget", "panel/uiRootMin/CommonGetItem", "OnShowNext")).ToArray());
        // A task's award choice (page 89, from the main task's take button when its award has goods to choose):
        // the goods to choose, a cell tapped chosen; confirm takes the award with the choice, close leaves it.
        EngineHost.RegisterInactivePrefab("wnd_selectaward", Join(new string[] { "wnd_selectaward:uiSelectAward" },
            List("wnd_selectaward/uiRootMin/lightRoot/content", "selawardcell"),
            Button("wnd_selectaward", "uiRootMin/uiRoot/btn_ok", "OnClkOk"),
            Button("wnd_selectaward", "uiRootMin/uiRoot/btn_close", "OnClkClose")));
        EngineHost.RegisterInactivePrefab("selawardcell", "selawardcell:uiSelAwardCell", "selawardcell:DMListViewItem",
            "selawardcell:UIButtonMessage.functionName=OnClkSelf");
        EngineHost.RegisterInactivePrefab("wnd_indiana", new string[] { "wnd_indiana/uiRootMin/result:uiLotteryResult", "wnd_indiana/uiRootMin/reward:uiLotteryAward",
                "wnd_indiana/uiRootMin/result:GameObject.activeSelf=false", "wnd_indiana/uiRootMin/reward:GameObject.activeSelf=false" }
            .Concat(System.Linq.Enumerable.Range(1, 14).Select(i => "wnd_indiana/uiRootMin/left/BAO/item" + i + ":uiLotteryItem"))
            .Concat(System.Linq.Enumerable.Range(1, 5).Select(i => "wnd_indiana/uiRootMin/right/baoxiang/" + i + ":uiBoxItem"))
            // The draw's result window closes with its button (the top bar's currencies wait for it).
            .Concat(Button("wnd_indiana/uiRootMin/result", "btnClose", "OnClose"))
            // A chest's pop-up: its background hides it, its first button takes the chest (when reached) and closes, its second draws once.
            .Concat(Button("wnd_indiana/uiRootMin/reward", "bg", "OnBgClick"))
            .Concat(Button("wnd_indiana/uiRootMin/reward", "BUTTON 1", "OnClose"))
            .Concat(Button("wnd_indiana/uiRootMin/reward", "BUTTON 2", "OnConfirm")).ToArray());
        EngineHost.RegisterInactivePrefab("wnd_lotteryshop", List("wnd_lotteryshop/BAO/List", "lotteryshopitem"));
        // A good of the wheel's shop: a tap looks at it, its buy button buys it with the shop's crystals.
        EngineHost.RegisterInactivePrefab("lotteryshopitem", Join(new string[] { "lotteryshopitem:uiLotteryShopItem", "lotteryshopitem:DMListViewItem" },
            Button("lotteryshopitem", "Item/btn_buy", "OnSubmitChannel")));
        // A good looked at (as a shop row tapped): a prop's detail (page 144), or a clothing tried on in the full-screen
        // preview (page 125), which turns the lobby's UI camera off and takes its background's tap with its own.
        EngineHost.RegisterInactivePrefab("wnd_propsdetail");
        EngineHost.RegisterInactivePrefab("wnd_firstrechargedisplay", "wnd_firstrechargedisplay/PreviewCamera:UICamera");
        // The limited gift pack (page 142, activity 48, from the lobby's icon): its goods in a row.
        EngineHost.RegisterInactivePrefab("wnd_buygiftpackage", List("wnd_buygiftpackage/ItemList", "buygiftpackagecell"));
        EngineHost.RegisterInactivePrefab("buygiftpackagecell", "buygiftpackagecell:uiBuyGiftPackageCell", "buygiftpackagecell:DMListViewItem",
            "buygiftpackagecell/jiangli1:uiItemIcon");
        // A gift package's contents (page 141, from its shop row's detail): rows of four goods, each shown as a good looked at.
        EngineHost.RegisterInactivePrefab("wnd_giftpreview", List("wnd_giftpreview/GiftList", "giftpreviewgroup"));
        EngineHost.RegisterInactivePrefab("giftpreviewgroup", Join(new string[] { "giftpreviewgroup:uiGiftPreviewGroup", "giftpreviewgroup:DMListViewItem" },
            Join(Enumerable.Range(1, 4).Select(i => Join(new string[] { "giftpreviewgroup/box" + i + ":uiGiftPreviewItemCell" },
                Button("giftpreviewgroup/box" + i, "iconTexture", "ClickItem"))).ToArray())));
        // The activity posters (page 27, on entering the lobby and from its notice button): a picture at a time with its
        // count; the close shows the next, the last one closes the page.
        EngineHost.RegisterInactivePrefab("wnd_activitybill", Join(new string[] { "wnd_activitybill:uiActivityBillList",
                "wnd_activitybill/billPanel/billList:DMPanelCliper", "wnd_activitybill/billPanel/billList/uiCenterAnchor/billListCtrl/bill_0:uiActivityBilCell" },
            Button("wnd_activitybill", "billPanel/panelOther/uiRootMin/uiCenterAnchor/btnClose", "OnCloseAnnounce")));
        Activity(1, "uiActivityGiftCode", "1/btn_exchange:OnExchangeGift");
        Activity(2, "uiActivityFstRecharge", "BtnRoot/GetRoot:OnClickAccept");
        Activity(3, "uiNewPlayerPackage", "btn_accept:OnAcceptAward");
        Activity(6, "uiFstWinAward", "btn_accept:OnFstWinAward", "m_uiTitle=title", "m_uiDescription=LabelDescription", "m_uiBtnRoot=btn_accept",
            "m_uiBtnDesc=btn_accept/title", "m_uiBtnState=btn_accept/jlbutton", "m_uiAwardDesc=award/desc", "m_uiAwardIcon=award/icon");
        Activity(7, "uiDoubleAward");
        // The month card: its award page, or its recharge page while the role holds no card.
        Activity(8, "uiCardAward", "m_awardPage=awardPage", "m_rechargePage=rechargePage", "m_leftDay=awardPage/leftDay",
            "m_awardCount=awardPage/Awards/count", "awardPage/Awards/bg3/btn:OnClickAccept", "rechargePage/btn_recharge:OnClickRecharge");
        // The level award cells' and the fast level award cells' parts, as their prefabs set them.
        Activity(10, "uiLevelAward", Enumerable.Range(1, 7).SelectMany(i => Fields("activity_10/2/awardList/gift" + i, "uiLevelAwardItem",
            "m_accept_btn=btn_accept", "m_state_tag=tag", "m_state_desc=desc_accepted", "m_award_icon=icon", "m_award_icon_bg=icon_bg", "m_award_desc=desc",
            "m_award_count=count").Concat(Button("activity_10/2/awardList/gift" + i, "btn_accept", "OnAcceptAward"))));
        Activity(11, "uiValentinesDay", "1/btn_accept:OnValentineAward");
        Activity(12, "uiNewYearEve", "1/btn_accept:OnNewYearAward");
        Activity(14, "uiActivityDayRecharge", "BtnRoot/GetRoot:OnClickAccept");
        Activity(18, "uiActivityInGuild", "btn_accept:OnAcceptAward");
        Activity(22, "uiActivityComulRecharge", "btn_recharge:OnClickRecharge");
        Activity(25, "uiActivityFastLevel", new string[] { "WP1", "WP2" }.SelectMany(w => Fields("activity_25/1/WP/" + w, "uiLevelFastAwardItem",
            "m_btn_root=btn", "m_btn_desc=btn/desc", "m_btn_state=btn/state", "m_award_count=count", "m_award_icon=icon").Concat(Button("activity_25/1/WP/" + w, "btn", "OnAcceptAward"))));
        Activity(49, "uiActivityRechargeRebate", "BtnRoot/EnableGetRoot:OnClickAccept", "AwardContent/baoxiang1/iconTexture:OnClickItem",
            "AwardContent/baoxiang2/iconTexture:OnClickItem1");
        Activity(50, "uiActivityKeepLogin");
        Activity(52, "uiDuobaoDiscount");
        Activity(1000, "uiActivityMember", "btn_member:ClickMemberBtn");
        Activity(-1, "uiWaitForMore");
        // The template pages (activityCfg's templete_name): one award of up to five goods, grades of goods (by counts, by money), adverts.
        Activity("SML", "uiSingleLevelTemplete", Enumerable.Range(1, 5).Select(i => "activity_SML/Awards/gift" + i + ":uiAwardcell"), "Awards/btn/root:OnClickAccept");
        Activity("TML", "uiMultiLevelTemplete");
        Activity("TMLF", "uiMultiLevelTempleteWithMoney");
        Activity("APT", "uiAdvertiseModel");
    }

    // The settings window's customer contact: a question written and sent, the list of questions, a question's thread and its reply.
    public static string[] ContactCustomer(string wnd)
    {
        string at = wnd + "/ContactCustomer";
        return Join(new string[] { at + ":uiManageQuestion", at + "/root/SubmitUI:uiSubmitQuestion", at + "/root/QuestionList:uiQuestionList",
                at + "/root/ChatList:uiChatDetail" },
            Button(wnd, "Root/anchorRB/btn_Contact", "OnClkContact"),
            Button(at + "/root/SubmitUI", "Button/send", "SubmitQuestion"),
            Button(at + "/root/SubmitUI", "Button/feedback", "MyQuestionClicked"),
            // The question's type boxes.
            Button(at + "/root/SubmitUI", "selection/bug", "SelectTypeBug"),
            Button(at + "/root/SubmitUI", "selection/Complaint", "SelectTypeComplaint"),
            Button(at + "/root/SubmitUI", "selection/Proposal", "SelectTypeProposal"),
            Button(at + "/root/SubmitUI", "selection/Other", "SelectTypeOther"),
            Button(at + "/root/ChatList", "Button/send", "SubmitReply"),
            // Back one level (thread, list, form, closed), and the thread's own back to the list.
            Button(at, "root/btnClose", "OnClose"),
            Button(at + "/root/ChatList", "btnBack", "SubClose"),
            List(at + "/ListRoot/QuestionList", "questionitem"),
            List(at + "/ListRoot/ChatItemList", "chatitem"),
            new string[] { at + "/ListRoot/ChatItemList:UIPanel.clipRange=0,0,600,400", at + "/ListRoot/QuestionList:UIPanel.clipRange=0,0,600,400" });
    }

    // An activity's page (activity_ID, or activity_TEMPLATE for a template page): its script, its buttons ("path:message") and fields ("field=path").
    static void Activity(object id, string script, params string[] parts)
    {
        Activity(id, script, new string[0], parts);
    }

    // The same, with entries of the parts inside the page.
    static void Activity(object id, string script, System.Collections.Generic.IEnumerable<string> inside, params string[] parts)
    {
        string name = "activity_" + id;
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(inside) { name + ":" + script };
        foreach (string p in parts)
        {
            int colon = p.IndexOf(':');
            if (colon < 0)
            {
                list.Add(name + ":" + script + "." + p.Replace("=", "=" + name + "/"));
                continue;
            }
            string at = name + "/" + p.Substring(0, colon) + ":UIButtonMessage";
            list.Add(at + ".target=" + name);
            list.Add(at + ".functionName=" + p.Substring(colon + 1));
        }
        EngineHost.RegisterInactivePrefab(name, list.ToArray());
    }

    // A button at OWNER/PATH whose click sends the message to OWNER (a prefab or an object in it).
    static string[] Button(string owner, string path, string message)
    {
        string at = owner + "/" + path + ":UIButtonMessage";
        return new string[] { at + ".target=" + owner, at + ".functionName=" + message };
    }

    // A script on an object and its fields ("field=child path" under the object).
    static string[] Fields(string path, string script, params string[] fields)
    {
        return System.Array.ConvertAll(fields, f => path + ":" + script + "." + f.Replace("=", "=" + path + "/"));
    }

    // A list view whose items are made from the prefab ITEM, in its panel's clip (rows outside it are hidden).
    internal static string[] List(string path, string item)
    {
        return new string[] { path + ":DMListView", path + ":UIPanel.clipRange=0,0,900,600", path + ":DMListView.m_childPath=Prefab/ui/" + item };
    }

    static string[] Join(params string[][] lists)
    {
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(lists, l => l));
    }
}
