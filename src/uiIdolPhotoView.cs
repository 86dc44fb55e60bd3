/// <summary>
/// Displays the target user's idol photos one at a time and lets the user swipe between them, set
/// one as head photo or delete one. Two UITexture slots alternate: m_active0 says which one holds
/// the current photo, and the other holds the photo sliding out. Each frame Update reloads the
/// textures, checks for a swipe, advances the slide and refreshes the head-photo button, in that
/// order. A swipe calls MoveOneTick, which moves m_curPicIndex, records the outgoing index in
/// m_OldFadeOut, flips the slots and starts the 0.3-second slide timed by m_fTime. OnPageInit must
/// run before the other methods because it finds every child object they use.
/// </summary>
public class uiIdolPhotoView : UnityEngine.MonoBehaviour {
    private UnityEngine.GameObject m_ObjIdolRoot = null;
    private UnityEngine.GameObject m_btnAsHead = null;
    private UnityEngine.GameObject m_btnDelete = null;
    private UnityEngine.GameObject m_objWait = null;
    private UITexture m_Texture0 = null;
    private UITexture m_Texture1 = null;
    private UIPanel m_PanelImage = null;
    private UILabel m_CurPhotoNum = null;
    private UILabel m_TotalPhotoNum = null;
    /// <summary>
    /// Index of the shown photo. It wraps around in MoveOneTick and is clamped to 0..19 in
    /// DoLoadImage and OnSetActiveIndex.
    /// </summary>
    private int m_curPicIndex = 0;
    /// <summary>
    /// Index of the photo sliding out of view, or -1 when there is none; DoLoadImage puts it in the
    /// inactive slot.
    /// </summary>
    private int m_OldFadeOut = -1;
    /// <summary>
    /// True when m_Texture0 holds the current photo and m_Texture1 the outgoing one; false swaps
    /// the roles.
    /// </summary>
    private bool m_active0 = true;
    private bool m_bClkingInside = false;
    /// <summary>
    /// Signed largest drag offset on each axis since the tracked press began.
    /// </summary>
    private UnityEngine.Vector2 m_MaxOffset = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 m_ClkPos = UnityEngine.Vector2.zero;
    /// <summary>
    /// Elapsed slide time in seconds, or -1 when idle. Checks compare it with -0.5, so the idle
    /// value is never mistaken for a running slide.
    /// </summary>
    private float m_fTime = -1.0f;
    /// <summary>
    /// Direction of the current slide; true means moving to the previous photo, which enters from
    /// the left.
    /// </summary>
    private bool m_bToLower = false;
    private UnityEngine.Vector3 m_DefaultLocal = new UnityEngine.Vector3(-160f, 0f, 0f);
    private void Awake() {
        m_curPicIndex = 0;
        m_OldFadeOut = -1;
        m_active0 = true;
        m_bClkingInside = false;
        m_MaxOffset = UnityEngine.Vector2.zero;
        m_ClkPos = UnityEngine.Vector2.zero;
        m_fTime = -1f;
    }
    public void OnPageInit() {
        // Each path must match the prefab hierarchy, since every Find result is used without a
        // null check.
        m_ObjIdolRoot = this.transform.parent.gameObject;
        m_btnAsHead = this.transform.Find("PanelRight/anchorRight/rootMin/btn_AsHead").gameObject;
        m_btnDelete = this.transform.Find("PanelRight/anchorRight/rootMin/btn_Delete").gameObject;
        m_objWait = this.transform.Find("Panel/Wnd/wait").gameObject;
        m_Texture0 = this.transform.Find("Panel/Wnd/item_PhotoTarget0").GetComponent<UITexture>();
        m_Texture1 = this.transform.Find("Panel/Wnd/item_PhotoTarget1").GetComponent<UITexture>();
        m_PanelImage = this.transform.Find("Panel").GetComponent<UIPanel>();
        m_CurPhotoNum = this.transform.Find("PanelRight/anchorBottom/rootMin/photoNum").GetComponent<UILabel>();
        m_TotalPhotoNum = this.transform.Find("PanelRight/anchorBottom/rootMin/NumTotal").GetComponent<UILabel>();
        m_DefaultLocal = new UnityEngine.Vector3(-160f, 0f, 0f);
    }
    public void SetDelteObjActive(bool IsShow) {
        m_btnDelete.SetActive(IsShow);
    }
    // Update is called once per frame
    private void Update() {
        DoLoadImage();
        DoCheckUIMove();
        OnUIMoving();
        CheckIfHead();
    }
    private void DoLoadImage() {
        ZaldaDor.Logic.CPlayerPhotoLib cPlayerPhotoLib = ZaldaDor.Logic.CPhotoManager.GetInstance().GetPlayerPhotoLib(ZaldaDor.Logic.EPhotoType.EPhotoType_Idol, ZaldaDor.Logic.CIdolShowManager.GetInstance().M_TargetUserId);
        ZaldaDor.Logic.CIdolInfo idolInfo = ZaldaDor.Logic.CIdolShowManager.GetInstance().GetIdolInfo(ZaldaDor.Logic.CIdolShowManager.GetInstance().M_TargetUserId);
        // Photo IDs are refreshed from the idol info on every frame, so changes to the idol's
        // photo list show up on the next frame.
        if (idolInfo != null && idolInfo._nPhotoCount >= 0) {
            cPlayerPhotoLib.FreshPhotoID(idolInfo._photoIds.ToArray());
        }
        if (cPlayerPhotoLib.GetPhotoCount() == 0) {
            m_Texture0.mainTexture = null;
            m_Texture0.gameObject.SetActive(false);
            return;
        }
        // This limits the index to 0..19 only; it is not compared with the photo count here.
        m_curPicIndex = UnityEngine.Mathf.Clamp(m_curPicIndex, 0, 19);
        m_CurPhotoNum.text = (m_curPicIndex + 1).ToString();
        m_TotalPhotoNum.text = "/" + cPlayerPhotoLib.GetPhotoCount();
        // GetTexture is tried with true first and with false as a fallback; the wait spinner shows
        // only when both return null.
        UnityEngine.Texture2D texture2D = cPlayerPhotoLib.GetTexture(m_curPicIndex, true);
        if (null == texture2D) {
            texture2D = cPlayerPhotoLib.GetTexture(m_curPicIndex, false);
        }
        if (null == texture2D) {
            m_objWait.SetActive(true);
            float timeSinceLevelLoad = UnityEngine.Time.timeSinceLevelLoad;
            // Same one-turn-per-second spin as the gift icon, taken from the fractional part of
            // the level time.
            float angle = 360f - 360f * (timeSinceLevelLoad - UnityEngine.Mathf.Floor(timeSinceLevelLoad));
            m_objWait.transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, angle);
        } else {
            m_objWait.SetActive(false);
            if (m_active0) {
                m_Texture0.mainTexture = texture2D;
                m_Texture0.gameObject.SetActive(true);
            } else {
                m_Texture1.mainTexture = texture2D;
                m_Texture1.gameObject.SetActive(true);
            }
        }
        // The inactive slot shows the outgoing photo only while m_OldFadeOut is a valid index and
        // its texture exists; otherwise that slot is hidden.
        if (0 <= m_OldFadeOut && cPlayerPhotoLib.GetPhotoCount() > m_OldFadeOut) {
            UnityEngine.Texture2D fadeOutTexture = cPlayerPhotoLib.GetTexture(m_OldFadeOut, true);
            if (null == fadeOutTexture) {
                fadeOutTexture = cPlayerPhotoLib.GetTexture(m_OldFadeOut, false);
            }
            if (null == fadeOutTexture) {
                if (m_active0) {
                    m_Texture1.gameObject.SetActive(false);
                    return;
                }
                m_Texture0.gameObject.SetActive(false);
                return;
            } else {
                if (m_active0) {
                    m_Texture1.mainTexture = fadeOutTexture;
                    m_Texture1.gameObject.SetActive(true);
                    return;
                }
                m_Texture0.mainTexture = fadeOutTexture;
                m_Texture0.gameObject.SetActive(true);
                return;
            }
        } else {
            if (m_active0) {
                m_Texture1.gameObject.SetActive(false);
                return;
            }
            m_Texture0.gameObject.SetActive(false);
            return;
        }
    }
    private void OnUIMoving() {
        // A value of -1 means no slide is running.
        if (m_fTime < -0.5f) {
            return;
        }
        m_fTime += UnityEngine.Time.deltaTime;
        // At 0.3 seconds the slide ends. The current slot snaps to the centre, the other slot is
        // parked 640 units off on the side it left by and hidden, and the timer returns to idle.
        if (m_fTime >= 0.3f) {
            if (m_active0) {
                m_Texture0.transform.localPosition = UnityEngine.Vector3.zero;
                m_Texture1.transform.localPosition = new UnityEngine.Vector3((!m_bToLower) ? -640f : 640f, 0f, 0f);
                m_Texture1.gameObject.SetActive(false);
            } else {
                m_Texture1.transform.localPosition = UnityEngine.Vector3.zero;
                m_Texture0.transform.localPosition = new UnityEngine.Vector3((!m_bToLower) ? -640f : 640f, 0f, 0f);
                m_Texture0.gameObject.SetActive(false);
            }
            m_fTime = -1f;
            return;
        }
        // Scaling by 3.3 makes t reach about 1 at 0.3 seconds, and Lerp clamps values above 1. At
        // 0.15 seconds t is 0.495, so a backward slide puts the incoming photo at x -323.2 and the
        // outgoing one at 316.8.
        float t = 3.3f * m_fTime;
        // Backward slides bring the new photo in from the left and push the old one out to the
        // right; forward slides mirror this.
        if (m_bToLower) {
            float incomingX = UnityEngine.Mathf.Lerp(-640f, 0f, t);
            float outgoingX = UnityEngine.Mathf.Lerp(0f, 640f, t);
            if (m_active0) {
                m_Texture0.transform.localPosition = new UnityEngine.Vector3(incomingX, 0f, 0f);
                m_Texture1.transform.localPosition = new UnityEngine.Vector3(outgoingX, 0f, 0f);
                return;
            }
            m_Texture1.transform.localPosition = new UnityEngine.Vector3(incomingX, 0f, 0f);
            m_Texture0.transform.localPosition = new UnityEngine.Vector3(outgoingX, 0f, 0f);
            return;
        } else {
            float incomingX = UnityEngine.Mathf.Lerp(640f, 0f, t);
            float outgoingX = UnityEngine.Mathf.Lerp(0f, -640f, t);
            if (m_active0) {
                m_Texture0.transform.localPosition = new UnityEngine.Vector3(incomingX, 0f, 0f);
                m_Texture1.transform.localPosition = new UnityEngine.Vector3(outgoingX, 0f, 0f);
                return;
            }
            m_Texture1.transform.localPosition = new UnityEngine.Vector3(incomingX, 0f, 0f);
            m_Texture0.transform.localPosition = new UnityEngine.Vector3(outgoingX, 0f, 0f);
            return;
        }
    }
    private void DoCheckUIMove() {
        ZaldaDor.Logic.CPlayerPhotoLib cPlayerPhotoLib = ZaldaDor.Logic.CPhotoManager.GetInstance().GetPlayerPhotoLib(ZaldaDor.Logic.EPhotoType.EPhotoType_Idol, ZaldaDor.Logic.CIdolShowManager.GetInstance().M_TargetUserId);
        // Swiping is disabled with zero or one photo.
        if (1 >= cPlayerPhotoLib.GetPhotoCount()) {
            return;
        }
        // The 640 by 640 hit area at the origin is laid out for a 960 by 640 screen and is scaled
        // to the real screen on each axis.
        float scaleX = UnityEngine.Screen.width / 960f;
        float scaleY = UnityEngine.Screen.height / 640f;

        UnityEngine.Rect rect = new UnityEngine.Rect(0f, 0f, 640f, 640f);
        rect.x *= scaleX;
        rect.width *= scaleX;
        rect.y *= scaleY;
        rect.height *= scaleY;
        UnityEngine.Vector2 zero = UnityEngine.Vector2.zero;
        // A non-negative return from GetMousePosition counts as a held press, and the position is
        // written into zero.
        bool isPressed = 0 <= ZaldaDor.Framework.Misc.CInputHelp.GetMousePosition(false, ref zero);
        bool pressedInside = isPressed && rect.Contains(zero);
        // On release after a press that began inside the area, the largest horizontal drag decides
        // whether to change photo; a positive offset goes to the previous photo.
        if (m_bClkingInside && !isPressed) {
            m_bClkingInside = isPressed;
            float x = m_MaxOffset.x;
            // For example, on a 1920-wide screen scaleX is 2, so the swipe needs at least 40 pixels.
            if (20f * scaleX <= UnityEngine.Mathf.Abs(x)) {
                MoveOneTick(0f < x);
            }
            m_MaxOffset.x = 0f;
            m_MaxOffset.y = 0f;
        } else {
            if (isPressed) {
                if (m_bClkingInside) {
                    float offsetX = zero.x - m_ClkPos.x;
                    float offsetY = zero.y - m_ClkPos.y;
                    // Each axis keeps the signed offset with the greatest magnitude seen during
                    // the press: dragging 30 units right and then back to 10 keeps 30.
                    m_MaxOffset.x = ((!(UnityEngine.Mathf.Abs(m_MaxOffset.x) < UnityEngine.Mathf.Abs(offsetX))) ? m_MaxOffset.x : offsetX);
                    m_MaxOffset.y = ((!(UnityEngine.Mathf.Abs(m_MaxOffset.y) < UnityEngine.Mathf.Abs(offsetY))) ? m_MaxOffset.y : offsetY);
                    return;
                }
                // A press that starts outside the area is never tracked, even if it later moves
                // inside.
                if (pressedInside && !m_bClkingInside) {
                    m_bClkingInside = true;
                    m_ClkPos = zero;
                    m_MaxOffset = UnityEngine.Vector2.zero;
                    return;
                }
            }
        }
    }
    private void MoveOneTick(bool bToLower) {
        ZaldaDor.Logic.CPlayerPhotoLib cPlayerPhotoLib = ZaldaDor.Logic.CPhotoManager.GetInstance().GetPlayerPhotoLib(ZaldaDor.Logic.EPhotoType.EPhotoType_Idol, ZaldaDor.Logic.CIdolShowManager.GetInstance().M_TargetUserId);
        int photoCount = cPlayerPhotoLib.GetPhotoCount();
        if (1 >= photoCount) {
            return;
        }
        m_bToLower = bToLower;
        m_fTime = 0f;
        // Flipping m_active0 puts the new photo in the slot that was hidden, while the previous
        // photo stays in the other slot to slide out.
        m_active0 = !m_active0;
        if (bToLower) {
            // Indices wrap both ways. With 5 photos, stepping back from 0 gives 4 with outgoing
            // index (4 + 1) % 5 = 0, and stepping forward from 4 gives 0 with outgoing index 4.
            m_curPicIndex = (photoCount + m_curPicIndex - 1) % photoCount;
            m_CurPhotoNum.text = (m_curPicIndex + 1).ToString();
            m_OldFadeOut = (m_curPicIndex + 1) % photoCount;
        } else {
            m_curPicIndex = (m_curPicIndex + 1) % photoCount;
            m_CurPhotoNum.text = (m_curPicIndex + 1).ToString();
            m_OldFadeOut = (photoCount + m_curPicIndex - 1) % photoCount;
        }
    }
    private void OnOpen() {
        // Restoring the default position first stops the x scaling below from compounding over
        // repeated opens.
        m_PanelImage.transform.localPosition = m_DefaultLocal;
        ZaldaDor.Logic.CPlayerPhotoLib cPlayerPhotoLib = ZaldaDor.Logic.CPhotoManager.GetInstance().GetPlayerPhotoLib(ZaldaDor.Logic.EPhotoType.EPhotoType_Idol, ZaldaDor.Logic.CIdolShowManager.GetInstance().M_TargetUserId);
        cPlayerPhotoLib.RequestBigPhotos();
        bool m_IsTargetSelf = ZaldaDor.Logic.CIdolShowManager.GetInstance().M_IsTargetSelf;
        // The head and delete buttons show only when the viewed user is the player.
        m_btnAsHead.SetActive(m_IsTargetSelf);
        m_objWait.SetActive(false);
        m_curPicIndex = 0;
        m_CurPhotoNum.text = (m_curPicIndex + 1).ToString();
        m_TotalPhotoNum.text = "/" + cPlayerPhotoLib.GetPhotoCount();
        m_OldFadeOut = -1;
        m_active0 = true;
        m_Texture0.transform.localPosition = UnityEngine.Vector3.zero;
        float realScaleX = ZaldaDor.Framework.Misc.CAppOSHelp.GetRealScaleX();
        float realScaleY = ZaldaDor.Framework.Misc.CAppOSHelp.GetRealScaleY();
        // The smaller of the two screen scales keeps the clip area square. With a scale of 0.75
        // the clip is 480 by 480 and the panel x moves from -160 to -120.
        float scale = UnityEngine.Mathf.Min(realScaleX, realScaleY);
        UnityEngine.Vector4 clipRange = m_PanelImage.clipRange;
        clipRange.x = 0f;
        clipRange.y = 0f;
        clipRange.z = 640f * scale;
        clipRange.w = 640f * scale;
        m_PanelImage.clipRange = clipRange;
        UnityEngine.Vector3 localPosition = m_PanelImage.transform.localPosition;
        localPosition.x *= scale;
        m_PanelImage.transform.localPosition = localPosition;
        m_btnDelete.SetActive(m_IsTargetSelf);
    }
    private void OnSetActiveIndex(int index) {
        // Choosing a photo directly clears any outgoing photo and puts the current one back in
        // slot 0, with no slide.
        m_curPicIndex = UnityEngine.Mathf.Clamp(index, 0, 19);
        m_OldFadeOut = -1;
        m_active0 = true;
    }
    private void OnClkCancel() {
        ZaldaDor.Logic.CIdolShowManager.GetInstance().M_IsTargetSelf = false;
        // With the self flag cleared, CheckIfHead hides the head button on the next frame; the
        // page switch is sent without requiring a receiver.
        m_ObjIdolRoot.GetComponent<ScenePersonalWndIdols>().SendMessage("ChagePhotoPage", ScenePersonalWndIdols.enumIdolPhotoSubPage.enumIdolPhotoSubPage_Normal, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
    private void OnClkSetAsHead() {
        bool m_IsTargetSelf = ZaldaDor.Logic.CIdolShowManager.GetInstance().M_IsTargetSelf;
        if (!m_IsTargetSelf) {
            return;
        }
        // Clicks during a slide are ignored.
        if (m_fTime > -0.5f) {
            return;
        }
        ZaldaDor.Logic.CPlayerPhotoLib cPlayerPhotoLib = ZaldaDor.Logic.CPhotoManager.GetInstance().GetPlayerPhotoLib(ZaldaDor.Logic.EPhotoType.EPhotoType_Idol, ZaldaDor.Logic.CIdolShowManager.GetInstance().M_TargetUserId);
        if (0 > m_curPicIndex || cPlayerPhotoLib.GetPhotoCount() <= m_curPicIndex) {
            return;
        }
        long photoId = cPlayerPhotoLib.GetPhotoID(m_curPicIndex);
        ZaldaDor.Logic.CUserCardParams cUserCardParams = ZaldaDor.Logic.logicCardManager.GetInstance().AllocUserCard(ZaldaDor.Logic.CIdolShowManager.GetInstance().M_TargetUserId);
        long headPhotoId = cUserCardParams.GetLong(ZaldaDor.Logic.enumCardParams.enumCardParam_HeadPhotoID, 0L);
        // A request is built only when the current photo differs from the head photo on the
        // target's user card, read with a default of 0. It carries two fixed integers and the
        // photo ID and is then flushed.
        if (photoId != headPhotoId) {
            ZaldaDor.CDataArray dataArray = new ZaldaDor.CDataArray();
            dataArray.Push(1012);
            dataArray.Push(16);
            dataArray.Push(photoId);
            dataArray.Flush();
        }
    }
    private void CheckIfHead() {
        bool m_IsTargetSelf = ZaldaDor.Logic.CIdolShowManager.GetInstance().M_IsTargetSelf;
        if (!m_IsTargetSelf) {
            m_btnAsHead.SetActive(false);
            return;
        }
        // This reads the main role's photo library and user card, not those of the target user.
        long userId = ZaldaDor.IHelp.GetMainRole().GetUserId();
        ZaldaDor.Logic.CPlayerPhotoLib cPlayerPhotoLib = ZaldaDor.Logic.CPhotoManager.GetInstance().GetPlayerPhotoLib(ZaldaDor.Logic.EPhotoType.EPhotoType_Idol, userId);
        if (0 > m_curPicIndex || cPlayerPhotoLib.GetPhotoCount() <= m_curPicIndex) {
            m_btnAsHead.SetActive(false);
            return;
        }
        long photoId = cPlayerPhotoLib.GetPhotoID(m_curPicIndex);
        ZaldaDor.Logic.CUserCardParams cUserCardParams = ZaldaDor.Logic.logicCardManager.GetInstance().AllocUserCard(userId);
        long headPhotoId = cUserCardParams.GetLong(ZaldaDor.Logic.enumCardParams.enumCardParam_HeadPhotoID, 0L);
        // The button is offered only for a valid index whose photo is not already the head photo.
        if (photoId != headPhotoId) {
            m_btnAsHead.SetActive(true);
        } else {
            m_btnAsHead.SetActive(false);
        }
    }
    private void OnClkDelete() {
        bool m_IsTargetSelf = ZaldaDor.Logic.CIdolShowManager.GetInstance().M_IsTargetSelf;
        if (!m_IsTargetSelf) {
            m_btnDelete.SetActive(false);
            return;
        }
        // Deletion is refused while a slide is running.
        if (m_fTime > -0.5f) {
            return;
        }
        long userId = ZaldaDor.IHelp.GetMainRole().GetUserId();
        ZaldaDor.Logic.CPlayerPhotoLib cPlayerPhotoLib = ZaldaDor.Logic.CPhotoManager.GetInstance().GetPlayerPhotoLib(ZaldaDor.Logic.EPhotoType.EPhotoType_Idol, userId);
        int photoCount = cPlayerPhotoLib.GetPhotoCount();
        if (0 > m_curPicIndex || photoCount <= m_curPicIndex) {
            m_btnDelete.SetActive(false);
            return;
        }
        long photoID = cPlayerPhotoLib.GetPhotoID(m_curPicIndex);
        // A zero photo ID counts as no photo, and nothing is sent.
        if (0L == photoID) {
            return;
        }
        // Deleting the only photo hides the delete button. Deleting the last of several photos
        // steps the index back so it stays in range after removal; with 3 photos, index 2 becomes
        // 1.
        if (1 == photoCount) {
            m_btnDelete.SetActive(false);
        } else {
            if (m_curPicIndex + 1 == photoCount) {
                m_curPicIndex--;
            }
        }
        if (photoCount - 1 == 0) {
            m_Texture0.mainTexture = null;
        }
        // Both slots and the spinner are hidden, so DoLoadImage redraws from the refreshed photo
        // list on a later frame.
        m_Texture0.gameObject.SetActive(false);
        m_Texture1.gameObject.SetActive(false);
        m_objWait.gameObject.SetActive(false);
        ZaldaDor.CDataArray dataArray = new ZaldaDor.CDataArray();
        dataArray.Push((int)ZaldaDor.Net.CustomClient.CustomClient_DELETE_PHOTO);
        dataArray.Push(photoID);
        // The last value is 1 when the active person page is the idol show page and 0 otherwise.
        if (ZaldaDor.Logic.CWndController.GetInstance().ActivePage == ZaldaDor.Logic.enumPersonPage.PersonPage_IdolShow) {
            dataArray.Push(1);
        } else {
            dataArray.Push(0);
        }
        dataArray.Flush();
    }
}
