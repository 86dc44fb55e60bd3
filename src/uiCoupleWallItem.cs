/*
 * Fills and drives one recycled row of the couple-wall list. DMListViewItem calls SetIndex when
 * the row is bound to a position; SetIndex copies that entry from CoupleWallManager's current list
 * into m_dataUnit and redraws the row through FreshUI. Update keeps retrying the owner's photo
 * until it loads and, for voice entries, steps a three-icon playback animation. The handlers
 * delete one's own entry, send an express message after a prop check, follow, open the owner's
 * card or menu, and play or stop the voice clip. OnDisable stops playback when a row that is still
 * animating is disabled.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Plugin;

public class uiCoupleWallItem : MonoBehaviour {
    private UILabel m_userName, m_restTime, m_context, m_userLevel;
    private UISprite m_photoBox;
    private UITexture m_photo;
    /// <summary>
    /// Stays false until CMiscHelp.GetCustomUserPhoto reports success. Update retries every frame
    /// while it is false, and FreshUI sets it again for each new owner.
    /// </summary>
    private bool isPhotoDone;
    /// <summary>
    /// Photo scale captured at init and passed to every photo load, so each load starts from the
    /// scale the row had at init.
    /// </summary>
    private Vector3 m_org_photoSize;

    private Transform m_expressBtn, m_alreadyExpressBtn, m_followBtn, m_alreadyFollowBtn, m_deleteBtn;
    private UISprite m_vip;

    /// <summary>
    /// Starts as an empty unit, so Update has an object to read before the first SetIndex arrives.
    /// </summary>
    private CoupleWallInfoUnit m_dataUnit = new CoupleWallInfoUnit();
    private Transform voice_trans;
    private UISprite m_voiceSprite;
    private UILabel m_voiceLength;
    private bool bNeedPlayVoiceAnim = false;

    private UISprite[] m_uiAniResources;
    private float m_RateTime = (0.3f);
    private float m_TotalTime = (0.0f);
    private int m_DisplayedCnt = (1);

    public void OnPageInit() {
        m_userName = CMiscHelp.GetChildComponent<UILabel>(transform, "root/name1/userName");
        m_restTime = CMiscHelp.GetChildComponent<UILabel>(transform, "root/name1/resTime");
        m_context = CMiscHelp.GetChildComponent<UILabel>(transform, "root/name1/context");
        m_userLevel = CMiscHelp.GetChildComponent<UILabel>(transform, "root/name1/LV");
        m_photoBox = CMiscHelp.GetChildComponent<UISprite>(transform, "root/name1/photoBox");
        m_vip = CMiscHelp.GetChildComponent<UISprite>(transform, "root/name1/vip");
        voice_trans = CMiscHelp.GetChildComponent<Transform>(transform, "root/yuyinButton");

        m_expressBtn = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn1");
        m_alreadyExpressBtn = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn5");
        m_followBtn = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn2");
        m_alreadyFollowBtn = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn3");
        m_deleteBtn = CMiscHelp.GetChildComponent<Transform>(transform, "root/btn4");

        m_photo = CMiscHelp.GetChildComponent<UITexture>(transform, "root/name1/photo");
        m_voiceSprite = CMiscHelp.GetChildComponent<UISprite>(transform, "root/yuyinButton/XZ 1");
        m_voiceLength = CMiscHelp.GetChildComponent<UILabel>(transform, "root/yuyinButton/Label 2");
        m_uiAniResources = new UISprite[3];
        m_uiAniResources[0] = CMiscHelp.GetChildComponent<UISprite>(transform, "root/yuyinButton/voiceAnimation/voiceIcon1");
        m_uiAniResources[1] = CMiscHelp.GetChildComponent<UISprite>(transform, "root/yuyinButton/voiceAnimation/voiceIcon2");
        m_uiAniResources[2] = CMiscHelp.GetChildComponent<UISprite>(transform, "root/yuyinButton/voiceAnimation/voiceIcon3");

        m_org_photoSize = m_photo.transform.localScale;
        // Hooks the row into the list view. From here on, each rebinding of this recycled row goes
        // through SetIndex.
        transform.GetComponent<DMListViewItem>().indexChanged = SetIndex;
    }

    void Update() {
        if (!isPhotoDone) {
            isPhotoDone = CMiscHelp.GetCustomUserPhoto(m_photo, m_dataUnit.userID, m_dataUnit.photoID, m_dataUnit.sexID, m_org_photoSize);
        }
        if ("" != m_dataUnit.voice_url) {
            // The stop flag is shared through CChatManager and is cleared by the first animating
            // instance that sees it, so only that row resets its animation.
            if (bNeedPlayVoiceAnim && CChatManager.GetInstance().IsNeedStopVoiceAni == true) {
                SetPlayVoiceAni(false);
                CChatManager.GetInstance().IsNeedStopVoiceAni = false;
                return;
            }
            if (bNeedPlayVoiceAnim) {
                m_TotalTime += UnityEngine.Time.deltaTime;
                if (m_TotalTime >= m_RateTime) {
                    m_TotalTime = 0.0f;

                    switch (m_DisplayedCnt) {
                        case 1:
                            m_DisplayedCnt = 2;
                            break;
                        case 2:
                            m_DisplayedCnt = 3;
                            break;
                        case 3:
                            m_DisplayedCnt = 1;
                            break;
                    }
                    _SetVoiceAnimation(m_DisplayedCnt);
                }
            }
        }
    }

    void SetIndex(int index) {
        // The list is chosen by the manager's CurCoupleWallInfoIndex at bind time, and index is
        // the position within that list.
        CDataModelList dataList = CoupleWallManager.GetInstance().GetCoupleWallDataListByIndex(CoupleWallManager.GetInstance().CurCoupleWallInfoIndex);
        m_dataUnit = (CoupleWallInfoUnit)dataList.GetValue(index);
        FreshUI();
    }

    public void FreshUI() {
        // Own entry: only delete is offered. For other users, express and already-expressed are
        // exclusive depending on bExpress, and follow is replaced by already-followed when the
        // user is in either the focused list or the friend list.
        if (m_dataUnit.userID == IHelp.GetMainRole().GetUserId()) {
            CMiscHelp.SetActive(m_expressBtn, false);
            CMiscHelp.SetActive(m_alreadyExpressBtn, false);
            CMiscHelp.SetActive(m_followBtn, false);
            CMiscHelp.SetActive(m_alreadyFollowBtn, false);
            CMiscHelp.SetActive(m_deleteBtn, true);
        } else {
            if (m_dataUnit.bExpress) {
                CMiscHelp.SetActive(m_expressBtn, false);
                CMiscHelp.SetActive(m_alreadyExpressBtn, true);
            } else {
                CMiscHelp.SetActive(m_expressBtn, true);
                CMiscHelp.SetActive(m_alreadyExpressBtn, false);
            }
            CFriendInfo friendInfo = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Focused, m_dataUnit.userID);
            CFriendInfo blackInfo = CFriendManager.GetInstance().GetFriend(enumFriendType.enumFriendType_Friend, m_dataUnit.userID);
            if (friendInfo != null || blackInfo != null) {
                CMiscHelp.SetActive(m_followBtn, false);
                CMiscHelp.SetActive(m_alreadyFollowBtn, true);
            } else {
                CMiscHelp.SetActive(m_followBtn, true);
                CMiscHelp.SetActive(m_alreadyFollowBtn, false);
            }
            CMiscHelp.SetActive(m_deleteBtn, false);
        }

        m_userName.text = m_dataUnit.userName;
        m_userLevel.text = CTextHelp.GetInstance().GetText("level_text", "Lv.") + m_dataUnit.userLevel.ToString();
        CVipManager.SetVipLevel(m_vip, m_dataUnit.vipLevel);
        m_context.text = m_dataUnit.context;
        // A new owner restarts photo loading. If this first attempt fails, Update keeps retrying
        // on later frames.
        isPhotoDone = CMiscHelp.GetCustomUserPhoto(m_photo, m_dataUnit.userID, m_dataUnit.photoID, m_dataUnit.sexID, m_org_photoSize);
        if ("" == m_dataUnit.voice_url) {
            CMiscHelp.SetActive(m_context, true);
            CMiscHelp.SetActive(voice_trans, false);
        } else {
            CMiscHelp.SetActive(m_context, false);
            CMiscHelp.SetActive(voice_trans, true);

            // Uses the same rounding as the detail page: 1499 ms gives "1''" and 1500 ms gives
            // "2''", because exact halves round to the even integer.
            m_voiceLength.text = (Mathf.RoundToInt(1.0f * m_dataUnit.voice_length / 1000)).ToString() + "''";
        }
        // The remaining-time text comes from the manager and depends on both the entry's cashType
        // and its restTime.
        m_restTime.text = CoupleWallManager.GetInstance().GetTimeDescByCashTypeAndRestTime(m_dataUnit.cashType, m_dataUnit.restTime);
    }

    private void OnClickExpressBtn() {
        // Needs at least one of prop 20004. With it, a confirm/cancel box calls
        // AgreeLockLoveLetter; without it, a confirm-only box is shown and nothing else happens.
        if (CPropManager.GetInstance().GetPropAmount(20004) > 0) {
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("lockExpressCard", "lockExpressCard"), AgreeLockLoveLetter);
        } else {
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_Confirm, CTextHelp.GetInstance().GetText("LackExpressCard", "LackExpressCard"), null);
        }
    }

    void AgreeLockLoveLetter(bool bConfirmed, CDataArray cd) {
        if (bConfirmed) {
            // The target must be set before the express page opens, because that page reads
            // curExpressTargetUserID when it sends.
            CoupleWallManager.GetInstance().curExpressTargetUserID = m_dataUnit.userID;
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_CoupleWallExpress);
        }
    }

    private void OnClickFollowBtn() {
        CoupleWallManager.GetInstance().FollowInCoupleWall(m_dataUnit.userID);
    }

    private void OnClickDeleteBtn() {
        CoupleWallManager.GetInstance().DeleteCoupleWallInfo();
    }

    void OnClickPhoto(GameObject go) {
        if (m_dataUnit.userID == IHelp.GetMainRole().GetUserId()) {
            logicCardManager.GetInstance().SetTarget(m_dataUnit.userID);
            CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
            Camera main = IHelp.GetUICamera();
            GameObject goMessage = main.gameObject;
            // DontRequireReceiver keeps SendMessage from logging an error if nothing on the UI
            // camera object handles OnClkMyCard.
            goMessage.SendMessage("OnClkMyCard", goMessage, SendMessageOptions.DontRequireReceiver);
            // Both branches set the return page to the couple wall after opening their own page.
            CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_CoupleWall;
        }
        else {
            CDataArray cd = new CDataArray();
            // The menu receives the user ID first and then the name.
            cd.Push(m_dataUnit.userID);
            cd.Push(m_dataUnit.userName);
            CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_COUPLEWALL, MenuLevel.Menu_List_First, cd);
            CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_CoupleWall;
        }
    }

    private void OnClickPlayAudioBtn() {
        string curVoice = CYunvaSDK.GetInstance().getCurVoice();
        // A match with the SDK's current voice means this row's clip is playing, so the tap stops
        // it and resets the icons; otherwise the tap plays this clip.
        if (m_dataUnit.voice_url == curVoice) {
            m_voiceSprite.spriteName = "previousButton";
            SetPlayVoiceAni(false);
            CYunvaSDK.GetInstance().StopPlay();
        } else {
            // Clears any stale stop request first, so the next Update does not cancel the
            // animation just started.
            CChatManager.GetInstance().IsNeedStopVoiceAni = false;
            bNeedPlayVoiceAnim = true;
            m_voiceSprite.spriteName = "anniu05";
            CYunvaSDK.GetInstance().PlayAudio(m_dataUnit.voice_url);
        }
    }

    void SetPlayVoiceAni(bool bNeedPlay) {
        bNeedPlayVoiceAnim = bNeedPlay;
        if (!bNeedPlay) {
            // Step 2 shows all three icons, which is the look when not playing.
            _SetVoiceAnimation(2);
        }
    }

    private void _SetVoiceAnimation(int displayedCnt) {
        if (displayedCnt < 1 || displayedCnt > 3) return;

        int iLoopTmp = m_uiAniResources.Length;
        for (int i = 0; i < iLoopTmp; i++) {
            m_uiAniResources[i].gameObject.SetActive(false);
        }

        // Keeps (displayedCnt % 3) + 1 icons visible: 1 gives two, 2 gives three and 3 gives one.
        iLoopTmp = displayedCnt % m_uiAniResources.Length + 1;
        for (int i = 0; i < iLoopTmp; i++) {
            m_uiAniResources[i].gameObject.SetActive(true);
        }
    }

    void OnDisable() {
        // Stops playback when a row that is still animating gets disabled, so the clip does not
        // keep playing once its row is off.
        if (bNeedPlayVoiceAnim) {
            CYunvaSDK.GetInstance().StopPlay();
        }
    }
}
