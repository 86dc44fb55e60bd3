/*
 * Drives the VIP page of the personal window, switching between a main view (recharge progress
 * bar, privilege list for one VIP level, gift box title) and a gift detail view with up to eight
 * reward slots. OnPageInit must run first, because it looks up every widget by path and the other
 * methods use them without null checks. Message handlers such as OnPageShow, the arrow buttons and
 * the return button all go through _ChageSubPage, which toggles the two views and fills the chosen
 * one. The level on display is kept in m_CurrentPrivilegePage, which the privilege list, gift
 * detail, item clicks and gift request all share. Update polls refresh flags on the CVipManager
 * singleton and redraws whichever view is active.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using Object = UnityEngine.Object;

public class ScenePersonalWndVip : MonoBehaviour {
    /// <summary>
    /// Root of the main view; its activeSelf tells Update and OnClkReturn which sub page is
    /// showing.
    /// </summary>
    private Transform m_WndVipMain = null;
    /// <summary>
    /// Root of the gift detail view, shown only while the main view is hidden.
    /// </summary>
    private Transform m_WndGiftDetail = null;

    private DMListView m_PrivilegeList = null;
    //VIP主界面控件
    private UILabel m_RechargeDesc = null;
    private UITexture m_ProgressTitleVipNum = null;
    private UITexture m_ProgressVipNum = null;
    private UISprite m_RechargeProgress = null;
    private UILabel m_TargetCount = null;
    private GameObject m_AniLeft = null;
    private GameObject m_AniRight = null;
    private GameObject m_BtnLeft = null;
    private GameObject m_BtnRight = null;
    private UITexture m_PrivilegeVipNum = null;
    private GameObject m_GiftBox = null;
    private GameObject m_BoxNameFirst = null;
    private GameObject m_BoxNameCanGet = null;
    private GameObject m_BoxNameAlreadyGet = null;
    private GameObject m_BoxNameVip = null;
    private UITexture m_BoxNameVipNum = null;

    //Vip礼品包详情界面控件
    private UITexture m_DetailVipNum = null;
    private GameObject m_BtnGetGift = null;
    /// <summary>
    /// The four arrays run in parallel with eight slots each, and index i maps to the child named
    /// "gift" + i, the same naming OnClickItem relies on.
    /// </summary>
    private GameObject[] m_ArrayGiftInfo = null;
    private UISprite[] m_ArrayGiftFrame = null;	
    private UITexture[] m_ArrayGiftImage = null;
    private UILabel[] m_ArrayGiftCount = null;


    /// <summary>
    /// Guards OnPageInit so the path lookups run only once per component.
    /// </summary>
    private bool isPageInit = false;
    /// <summary>
    /// VIP level shown in the privilege panel and gift detail, changed by the arrow buttons and
    /// sent with the gift request.
    /// </summary>
    private int m_CurrentPrivilegePage = 0;
    /// <summary>
    /// Set by OnPageShow so the next main-page draw jumps the privilege panel to the player's own
    /// level.
    /// </summary>
    private bool m_IsFirstTime = true;
    /// <summary>
    /// Local scale of the first gift image, passed to SetTextureIcon so loaded icons keep that
    /// size.
    /// </summary>
    private Vector3 m_PhotoSize;

    /// <summary>
    /// Selects which of the two views _ChageSubPage shows.
    /// </summary>
    private enum enumVipSubPage : byte {
        enumVipSubPage_VipMain = 0,
        enumVipSubPage_VipGift,
    }





    void Awake() {
        m_PhotoSize = m_ArrayGiftImage[0].transform.localScale;
    }


    public void OnPageInit() {
        if (isPageInit) {
            return;
        }
        isPageInit = true;

        // Every lookup below is by fixed hierarchy path, so renaming or moving a prefab child
        // breaks it with a null reference.
        m_PrivilegeList = transform.Find("privilegeList").GetComponent<DMListView>();

        m_WndVipMain = transform.Find("Pannel/uiRootMin/center");
        m_WndGiftDetail = transform.Find("Pannel/giftDetail");

        m_RechargeDesc = transform.Find("Pannel/uiRootMin/center/RechargeProgress/Label").GetComponent<UILabel>();
        m_ProgressTitleVipNum = transform.Find("Pannel/uiRootMin/center/RechargeProgress/titlevipNumber").GetComponent<UITexture>();
        m_ProgressVipNum = transform.Find("Pannel/uiRootMin/center/RechargeProgress/vipNumber").GetComponent<UITexture>();
        m_RechargeProgress = transform.Find("Pannel/uiRootMin/center/RechargeProgress/bgFore").GetComponent<UISprite>();
        m_TargetCount = transform.Find("Pannel/uiRootMin/center/RechargeProgress/moneyCurrentNext").GetComponent<UILabel>();
        m_AniLeft = transform.Find("Pannel/uiRootMin/center/arrowRight").gameObject;
        m_AniRight = transform.Find("Pannel/uiRootMin/center/arrowLeft").gameObject;
        m_BtnLeft = transform.Find("Pannel/uiRootMin/center/btnPreLevel").gameObject;
        m_BtnRight = transform.Find("Pannel/uiRootMin/center/btnNextLevel").gameObject;
        m_PrivilegeVipNum = transform.Find("Pannel/uiRootMin/center/privilegeDesc/vipNumber").GetComponent<UITexture>();
        m_GiftBox = transform.Find("Pannel/uiRootMin/center/gift/btnDetail/gift").gameObject;
        m_BoxNameFirst = transform.Find("Pannel/uiRootMin/center/gift/title_first").gameObject;
        m_BoxNameCanGet = transform.Find("Pannel/uiRootMin/center/gift/title_canget").gameObject;
        m_BoxNameAlreadyGet = transform.Find("Pannel/uiRootMin/center/gift/title_areadyget").gameObject;
        m_BoxNameVip = transform.Find("Pannel/uiRootMin/center/gift/title_vip/txt2").gameObject;
        m_BoxNameVipNum = transform.Find("Pannel/uiRootMin/center/gift/title_vip/vipNumber 1").GetComponent<UITexture>();


        m_DetailVipNum = transform.Find("Pannel/giftDetail/uiRootMin/title/vipNumber").GetComponent<UITexture>();
        m_BtnGetGift = transform.Find("Pannel/giftDetail/uiRootMin/btnFetch").gameObject;
        m_ArrayGiftInfo = new GameObject[8];
        m_ArrayGiftInfo[0] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift0").gameObject;
        m_ArrayGiftInfo[1] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift1").gameObject;
        m_ArrayGiftInfo[2] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift2").gameObject;
        m_ArrayGiftInfo[3] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift3").gameObject;
        m_ArrayGiftInfo[4] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift4").gameObject;
        m_ArrayGiftInfo[5] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift5").gameObject;
        m_ArrayGiftInfo[6] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift6").gameObject;
        m_ArrayGiftInfo[7] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift7").gameObject;

        m_ArrayGiftFrame = new UISprite[8];
        m_ArrayGiftFrame[0] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift0/gift").GetComponent<UISprite>();
        m_ArrayGiftFrame[1] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift1/gift").GetComponent<UISprite>();
        m_ArrayGiftFrame[2] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift2/gift").GetComponent<UISprite>();
        m_ArrayGiftFrame[3] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift3/gift").GetComponent<UISprite>();
        m_ArrayGiftFrame[4] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift4/gift").GetComponent<UISprite>();
        m_ArrayGiftFrame[5] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift5/gift").GetComponent<UISprite>();
        m_ArrayGiftFrame[6] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift6/gift").GetComponent<UISprite>();
        m_ArrayGiftFrame[7] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift7/gift").GetComponent<UISprite>();

        m_ArrayGiftImage = new UITexture[8];
        m_ArrayGiftImage[0] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift0/texture").GetComponent<UITexture>();
        m_ArrayGiftImage[1] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift1/texture").GetComponent<UITexture>();
        m_ArrayGiftImage[2] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift2/texture").GetComponent<UITexture>();
        m_ArrayGiftImage[3] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift3/texture").GetComponent<UITexture>();
        m_ArrayGiftImage[4] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift4/texture").GetComponent<UITexture>();
        m_ArrayGiftImage[5] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift5/texture").GetComponent<UITexture>();
        m_ArrayGiftImage[6] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift6/texture").GetComponent<UITexture>();
        m_ArrayGiftImage[7] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift7/texture").GetComponent<UITexture>();

        m_ArrayGiftCount = new UILabel[8];
        m_ArrayGiftCount[0] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift0/Label_Name").GetComponent<UILabel>();
        m_ArrayGiftCount[1] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift1/Label_Name").GetComponent<UILabel>();
        m_ArrayGiftCount[2] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift2/Label_Name").GetComponent<UILabel>();
        m_ArrayGiftCount[3] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift3/Label_Name").GetComponent<UILabel>();
        m_ArrayGiftCount[4] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift4/Label_Name").GetComponent<UILabel>();
        m_ArrayGiftCount[5] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift5/Label_Name").GetComponent<UILabel>();
        m_ArrayGiftCount[6] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift6/Label_Name").GetComponent<UILabel>();
        m_ArrayGiftCount[7] = transform.Find("Pannel/giftDetail/uiRootMin/gift/gift7/Label_Name").GetComponent<UILabel>();

        // The privilege list lays out vertically from the minimum edge.
        m_PrivilegeList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
    }

    void Update() {
        // 从服务器刷新界面
        if (m_WndVipMain.gameObject.activeSelf) {
            if (CVipManager.GetInstance().IsNeedRefreshMainPage) {
                CVipManager.GetInstance().IsNeedRefreshMainPage = false;
                _ChageSubPage(enumVipSubPage.enumVipSubPage_VipMain);
            }
        }
        if (m_WndGiftDetail.gameObject.activeSelf) {
            if (CVipManager.GetInstance().IsNeedRefreshGiftPage) {
                CVipManager.GetInstance().IsNeedRefreshGiftPage = false;
                // Rebuilds the privilege data for the shown level first, then
                // _ChageSubPage(VipGift) redraws the detail slots through _SetVipGift.
                _SetVipPrivilege(m_CurrentPrivilegePage);
                _ChageSubPage(enumVipSubPage.enumVipSubPage_VipGift);
            }

            // Checked every frame while the detail is open; it redraws the icons again while the
            // manager reports the shown level's icons need it.
            if (CVipManager.GetInstance().IsNeedRefreshGiftIcon(m_CurrentPrivilegePage)) {
                _SetVipGiftIcon();
            }
        }
    }

    void OnEnable() {
        CVipManager.GetInstance().SetGiftBoxState();
    }

    void OnPageShow() {
        CMiscHelp.SetAvatarVisible(false);
        // Resetting this makes the main-page draw below set m_CurrentPrivilegePage to the player's
        // level.
        m_IsFirstTime = true;

        // Paired with StopWatchVipPropertyChange in OnPageHide.
        CVipManager.GetInstance().StartWatchVipPropertyChange();
        _ChageSubPage(enumVipSubPage.enumVipSubPage_VipMain);

        CSignsManager.GetInstance().SetCurrentPageType(enumPersonPage.PersonPage_VIP);
    }

    void OnPageHide() {
        CVipManager.GetInstance().StopWatchVipPropertyChange();
    }

    void OnOpenGiftDetailWndProc() {
        _ChageSubPage(enumVipSubPage.enumVipSubPage_VipGift);
    }

    void OnCloseGiftDetailWndProc() {
        _ChageSubPage(enumVipSubPage.enumVipSubPage_VipMain);
    }

    void OnClkReturn() {
        // Return first leaves the gift detail; only from the main view does it go back to the main
        // page.
        if (m_WndGiftDetail.gameObject.activeSelf) {
            _ChageSubPage(enumVipSubPage.enumVipSubPage_VipMain);
        } else {
            Camera camera = IHelp.GetUICamera();
            if (null != camera) {
                // DontRequireReceiver keeps SendMessage from logging an error when the camera has
                // no matching handler.
                camera.transform.SendMessage("ClearWatchReturnObj", SendMessageOptions.DontRequireReceiver);
                camera.transform.SendMessage("OnClkReturn2MainPage", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnOpenRechargedWndProc() {
        CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Recharge);
    }

    void OnPreLevelProc() {
        // No range check here; _SetVipPrivilege clamps the level it draws and disables the left
        // button's collider at MIN_VIP_LEVEL(), and the right one at MAX_VIP_LEVEL().
        _SetVipPrivilege(--m_CurrentPrivilegePage);
    }

    void OnNextLevelProc() {
        _SetVipPrivilege(++m_CurrentPrivilegePage);
    }

    void OnRequestGetGiftProc() {
        // Requests the gift for the level on display, which need not be the player's own level.
        CVipManager.GetInstance().SendGetGiftRequest(m_CurrentPrivilegePage);
    }

    /// <summary>
    /// Shows one view and hides the other; the main branch redraws recharge progress, the detail
    /// branch calls _SetVipGift.
    /// </summary>
    void _ChageSubPage(enumVipSubPage page) {
        if (page == enumVipSubPage.enumVipSubPage_VipMain) {
            m_WndVipMain.gameObject.SetActive(true);
            m_PrivilegeList.gameObject.SetActive(true);
            m_WndGiftDetail.gameObject.SetActive(false);

            int currentSelfVip = CVipManager.GetInstance().GetVipLevelFromSvr();
            // Next level is current + 1 while current does not exceed MAX_VIP_LEVEL(), otherwise
            // MAX_VIP_LEVEL(); e.g. current 2 gives 3.
            int nextLevel = (currentSelfVip <= CVipManager.GetInstance().MAX_VIP_LEVEL()) ? currentSelfVip + 1 : CVipManager.GetInstance().MAX_VIP_LEVEL();
            float currentLevelRmb = CVipConfig.GetLevelRMB(currentSelfVip);
            float nextLevelRmb = CVipConfig.GetLevelRMB(nextLevel);
            float targetValue = CVipManager.GetInstance().GetRechargedValueFromSvr();
            // Progress is drawn only when a next level with a positive RMB threshold exists;
            // otherwise the else branch shows a full bar and the end-of-track text.
            if (nextLevel > 0 && nextLevelRmb > 0) {
                // Bar width is the recharged share of the next threshold over 396 units; e.g. 150
                // of 600 gives round(0.25 * 396) = 99.
                float barLength = Mathf.Round((targetValue / nextLevelRmb) * 396.0f);
                barLength = Mathf.Clamp(barLength, 0.0001f, 396.0f);
                m_TargetCount.gameObject.SetActive(true);
                float remainingRmb = nextLevelRmb - targetValue;
                // Players at level 0 or below get a different text key; the format receives the
                // remaining amount, the next level's colour and the next level number.
                string format = CTextHelp.GetInstance().GetText((currentSelfVip <= 0) ? "vip_recharge_progress_desc_non" : "vip_recharge_progress_desc");
                format = string.Format(format, CMiscHelp.ToMoneyFormat(remainingRmb.ToString()), ColorMap.GetColorValue("VIP" + nextLevel), nextLevel.ToString());
                m_RechargeDesc.text = format;

                CVipManager.GetInstance().SetVipIcon(m_ProgressVipNum, currentSelfVip);
                CVipManager.GetInstance().SetVipIcon(m_ProgressTitleVipNum, nextLevel);

                // Widths under 5 hide the bar, and widths over 390 snap to the full 396; e.g. 595
                // of 600 rounds to 393 and is drawn as 396.
                if (barLength < 5) {
                    m_RechargeProgress.gameObject.SetActive(false);
                } else {
                    m_RechargeProgress.gameObject.SetActive(true);
                    if (barLength > 390) {
                        barLength = 396;
                    }
                    CMiscHelp.SetObjectScaleX(m_RechargeProgress.gameObject, barLength);
                }

                // Shows raw recharged and target values, e.g. "150/600".
                m_TargetCount.text = targetValue + "/" + nextLevelRmb;
            } else {
                m_TargetCount.gameObject.SetActive(false);
                m_RechargeDesc.text = string.Format(CTextHelp.GetInstance().GetText("vip_recharge_progress_desc_at_end"), ColorMap.GetColorValue("VIP" + currentSelfVip), currentSelfVip);
                // Moves the description to a fixed position for the end-of-track text.
                m_RechargeDesc.transform.localPosition = new Vector3(145, 196, 0);
                CVipManager.GetInstance().SetVipIcon(m_ProgressVipNum, currentSelfVip, false);
                CVipManager.GetInstance().SetVipIcon(m_ProgressTitleVipNum, nextLevel, false);
                CMiscHelp.SetObjectScaleX(m_RechargeProgress.gameObject, 396);
                m_RechargeProgress.gameObject.SetActive(true);
            }
            if (m_IsFirstTime) {
                // On the first draw after OnPageShow the privilege panel opens at the player's
                // level, or level 1 when it is 0 or below; e.g. VIP 0 gives page 1, VIP 3 gives
                // page 3.
                m_CurrentPrivilegePage = (currentSelfVip <= 0) ? 1 : currentSelfVip;
                _SetVipPrivilege(m_CurrentPrivilegePage);
                m_IsFirstTime = false;
            }
        } else {
            m_WndGiftDetail.gameObject.SetActive(true);
            m_WndVipMain.gameObject.SetActive(false);
            m_PrivilegeList.gameObject.SetActive(false);
            _SetVipGift();
        }
    }

    /// <summary>
    /// Clamps the requested level to MIN_VIP_LEVEL()..MAX_VIP_LEVEL(), refills the privilege list
    /// and gift box title for that level, and updates the arrow buttons.
    /// </summary>
    void _SetVipPrivilege(int destVipLevel) {
        int level = Mathf.Clamp(destVipLevel, CVipManager.GetInstance().MIN_VIP_LEVEL(), CVipManager.GetInstance().MAX_VIP_LEVEL());
        CVipManager.GetInstance().SetVipIcon(m_PrivilegeVipNum, destVipLevel, false);

        int currentChildCount = m_PrivilegeList.GetCount();
        // Existing cells are deleted before SetCount so no rows from the previous level remain.
        if (0 != currentChildCount) {
            m_PrivilegeList.DeleteAll();
        }

        string[] descArray = CVipConfig.GetPrivilege(level);
        // A null privilege array yields an empty list rather than an error.
        int nr = (null == descArray) ? 0 : descArray.Length;
        m_PrivilegeList.SetCount(nr);
        for (int i = 0; i < nr; ++i) {
            // Cells without a uiPrivilegeCell component are skipped and keep no text.
            uiPrivilegeCell cell = m_PrivilegeList.GetChild(i).GetComponent<uiPrivilegeCell>();
            if (null != cell) {
                cell.SetData(descArray[i]);
            }
        }
        _SetGiftBoxState(level);

        // At the minimum only the right arrow is active, at the maximum only the left; if MIN
        // equals MAX the first branch wins.
        if (level <= CVipManager.GetInstance().MIN_VIP_LEVEL()) {
            m_AniLeft.gameObject.SetActive(false);
            m_BtnLeft.GetComponent<BoxCollider>().enabled = false;
            m_AniRight.gameObject.SetActive(true);
            m_BtnRight.GetComponent<BoxCollider>().enabled = true;
        } else if (level >= CVipManager.GetInstance().MAX_VIP_LEVEL()) {
            m_AniLeft.gameObject.SetActive(true);
            m_BtnLeft.GetComponent<BoxCollider>().enabled = true;
            m_AniRight.gameObject.SetActive(false);
            m_BtnRight.GetComponent<BoxCollider>().enabled = false;
        } else {
            m_AniLeft.gameObject.SetActive(true);
            m_BtnLeft.GetComponent<BoxCollider>().enabled = true;
            m_AniRight.gameObject.SetActive(true);
            m_BtnRight.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Hides every title first, then shows the one that matches the gift state; a state not listed
    /// in the switch leaves all titles hidden.
    /// </summary>
    void _SetGiftBoxState(int destLevel) {
        enumVipGiftState state = CVipConfig.GetGiftState(destLevel);
        m_BoxNameFirst.gameObject.SetActive(false);
        m_BoxNameCanGet.gameObject.SetActive(false);
        m_BoxNameAlreadyGet.gameObject.SetActive(false);
        m_BoxNameVip.gameObject.SetActive(false);
        m_BoxNameVipNum.gameObject.SetActive(false);

        switch (state) {
            case enumVipGiftState.CantGet:
                // Resetting rotation and scale puts the box back to its rest pose, as it was when
                // the animation last changed it.
                m_GiftBox.GetComponent<Animation>().enabled = true;
                m_GiftBox.transform.localRotation = Quaternion.identity;
                m_GiftBox.transform.localScale = new Vector3(128, 140, 0);
                m_BoxNameVip.gameObject.SetActive(true);
                m_BoxNameVipNum.gameObject.SetActive(true);

                CVipManager.GetInstance().SetVipIcon(m_BoxNameVipNum, destLevel, false);
                break;
            case enumVipGiftState.CanGet:
                // Only CanGet keeps the animation running without resetting the pose.
                m_GiftBox.GetComponent<Animation>().enabled = true;
                m_BoxNameCanGet.gameObject.SetActive(true);
                break;
            case enumVipGiftState.AlreadyGetted:
                m_GiftBox.GetComponent<Animation>().enabled = false;
                m_GiftBox.transform.localRotation = Quaternion.identity;
                m_GiftBox.transform.localScale = new Vector3(128, 140, 0);
                m_BoxNameAlreadyGet.gameObject.SetActive(true);
                break;
        }
    }

    void _SetVipGift() {
        CVipManager.GetInstance().SetVipIcon(m_DetailVipNum, m_CurrentPrivilegePage, false);
        // All eight slots are hidden first, so levels with fewer gifts, or none, show no stale
        // slots.
        for (int i = 0, length = m_ArrayGiftInfo.Length; i < length; i++) {
            m_ArrayGiftInfo[i].gameObject.SetActive(false);
        }
        GiftInfoNode infoNode = CVipConfig.GetGift(m_CurrentPrivilegePage);
        if (null == infoNode) {
            // With no gift for the level, the fetch button keeps its previous state.
            return;
        }

        // 按钮
        m_BtnGetGift.GetComponent<BoxCollider>().enabled = (enumVipGiftState.CanGet == infoNode.State ? true : false);
        m_BtnGetGift.gameObject.SetActive(enumVipGiftState.CanGet == infoNode.State ? true : false);
        // 道具
        _SetVipGiftIcon();
    }

    /// <summary>
    /// Fills one slot per entry in GiftSet, in order, with a quality frame, icon and count.
    /// </summary>
    void _SetVipGiftIcon() {
        GiftInfoNode infoNode = CVipConfig.GetGift(m_CurrentPrivilegePage);
        if (null == infoNode) {
            return;
        }
        int totalCount = infoNode.GiftSet.Count;
        // 具体信息填充
        for (int i = 0; i < totalCount; ++i) {
            m_ArrayGiftInfo[i].gameObject.SetActive(true);
            m_ArrayGiftFrame[i].gameObject.SetActive(true);
            m_ArrayGiftImage[i].gameObject.SetActive(true);
            m_ArrayGiftCount[i].gameObject.SetActive(true);
            int itemId = infoNode.GiftSet[i].Key;
            ItemQuality quality = CShopConfig.GetInstance().GetQualityLevel(itemId);
            // The frame sprite name joins "wp" with the quality's integer value, e.g. quality 3
            // gives "wp3".
            m_ArrayGiftFrame[i].spriteName = "wp" + ((int)quality);

            // The gift icon is marked as set only when the texture loads; this is done per item
            // id.
            if (CMiscHelp.SetTextureIcon(m_ArrayGiftImage[i], CShopManager.GetIconPath(itemId), m_PhotoSize))
                CVipConfig.SetGiftIconState(itemId, true);
            // Count label reads e.g. "X 5" for a value of 5.
            m_ArrayGiftCount[i].text = "X " + infoNode.GiftSet[i].Value;
        }
    }

    void OnClickItem(GameObject go) {
        // Clicks come from a child of a slot, so the parent's name ("gift0".."gift7") gives the
        // GiftSet index.
        string strItemName = go.transform.parent.name;
        GiftInfoNode infoNode = CVipConfig.GetGift(m_CurrentPrivilegePage);
        if (null == infoNode) {
            return;
        }
        // A parent name that matches no slot leaves itemId at 0, which is still passed to
        // ItemPreview.
        int itemId = 0;
        if (strItemName == "gift0") {
            itemId = infoNode.GiftSet[0].Key;
        }
        if (strItemName == "gift1") {
            itemId = infoNode.GiftSet[1].Key;
        }
        if (strItemName == "gift2") {
            itemId = infoNode.GiftSet[2].Key;
        }
        if (strItemName == "gift3") {
            itemId = infoNode.GiftSet[3].Key;
        }
        if (strItemName == "gift4") {
            itemId = infoNode.GiftSet[4].Key;
        }
        if (strItemName == "gift5") {
            itemId = infoNode.GiftSet[5].Key;
        }
        if (strItemName == "gift6") {
            itemId = infoNode.GiftSet[6].Key;
        }
        if (strItemName == "gift7") {
            itemId = infoNode.GiftSet[7].Key;
        }
        CShopManager.GetInstance().ItemPreview(itemId);
    }
}
