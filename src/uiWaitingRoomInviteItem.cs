/*
 * Shows one row of the invite list and turns taps on it into selection changes on the shared
 * CFriendInfo. SetRoleInfo fills the row and shows its selected state. Update retries the head
 * photo until it loads and tracks finger drift during a press. The release handlers count only
 * short, nearly still presses as taps, so scrolling the list does not toggle rows.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Framework;

public class uiWaitingRoomInviteItem : MonoBehaviour
{
    UILabel m_name;
    UILabel m_level;
    UISprite m_vipLevel;
    UISprite m_HeadBox;
    UITexture m_textureHead;
    GameObject m_SelectBG;
    GameObject m_UnSelectBG;

    bool isPageInit = false;
    Vector3 m_vPressPos = new Vector3();
    /// <summary>
    /// Largest vertical distance from the press point seen while pressed; used to tell a tap from a
    /// drag.
    /// </summary>
    float m_fMaxOffsetY = 0f;
    float m_dPressTime = 0f;
    bool m_bPressed = false;
    bool m_bSelected = false;
    CFriendInfo m_firendInfo = null;
    bool m_IsUserPhotoReady = false;
    Vector3 m_PhotoSize;

    void Awake()
    {
        m_bSelected = false;
        m_firendInfo = null;
        m_IsUserPhotoReady = false;
        m_PhotoSize = m_textureHead.transform.localScale;
    }

    /// <summary>
    /// Each time the row is enabled the photo is marked not ready, so Update fetches it again.
    /// </summary>
    void OnEnable()
    {
        m_IsUserPhotoReady = false;
    }

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_name = transform.Find("root/LabelName").GetComponent<UILabel>();
            m_level = transform.Find("root/LabelLv").GetComponent<UILabel>();
            m_vipLevel = transform.Find("root/spriteVIP").GetComponent<UISprite>();
            m_textureHead = transform.Find("root/avatarHead").GetComponent<UITexture>();
            m_HeadBox = transform.Find("root/avatar").GetComponent<UISprite>();
            m_SelectBG = transform.Find("root/subWndSelected").gameObject;
            m_UnSelectBG = transform.Find("root/subWndNotSelected").gameObject;
        }
    }

    public void SetRoleInfo(CFriendInfo info)
    {
        m_firendInfo = info;
        m_name.text = info._name;
        m_name.color = CMiscHelp.GetRoleNameColor(info._member_level, info._userID, info._sex);
        m_level.text = info._Level.ToString();
        m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(info._headbox_id).headBoxName;

        if (0 < info._VipLevel)
        {
            m_vipLevel.gameObject.SetActive(true);
            CVipManager.SetVipLevel(m_vipLevel, info._VipLevel);

            // Adjust the position of the name label next to the vip icon
            CMiscHelp.AdjustVipPosition(m_name, m_vipLevel.gameObject, 20f);
        }
        else
        {
            m_vipLevel.gameObject.SetActive(false);
        }

        // The result of GetCustomUserPhoto tells whether the photo is in place; false makes Update
        // retry every frame.
        m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_textureHead, m_firendInfo._userID, m_firendInfo._photoHeadID, m_firendInfo._sex, m_PhotoSize);
        m_SelectBG.SetActive(info._IsSelected);
        m_UnSelectBG.SetActive(!info._IsSelected);
    }

    void Update()
    {
        if (!m_IsUserPhotoReady && m_firendInfo != null)
        {
            m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_textureHead, m_firendInfo._userID, m_firendInfo._photoHeadID, m_firendInfo._sex, m_PhotoSize);
        }

        if (m_bPressed)
        {
            m_fMaxOffsetY = Mathf.Max(m_fMaxOffsetY, Mathf.Abs(Input.mousePosition.y - m_vPressPos.y));
        }
    }

    /// <summary>
    /// Refuses to select once both sources together already hold 5 selections, and shows a hint
    /// instead.
    /// </summary>
    void OnClkSelect()
    {
        int totalSelectedCount = CPlayerInviteTable.GetInstance().GetSelectedCount() +
            CFriendManager.GetInstance().GetSelectedCount(enumFriendType.enumFriendType_Friend);

        if (totalSelectedCount >= 5)
        {
            CMiscHelp.ShowMessageHint("invite_at_up_limited_tip", false);
            return;
        }

        // change to selected
        m_bSelected = true;
        // OnClkInvite and the page's counters read the shared info; the two backgrounds only
        // mirror it.
        m_firendInfo._IsSelected = m_bSelected;
        m_SelectBG.SetActive(m_bSelected);
        m_UnSelectBG.SetActive(!m_bSelected);
    }

    void OnClkUnSelect()
    {
        // change to un-selected
        m_bSelected = false;
        m_firendInfo._IsSelected = m_bSelected;
        m_SelectBG.SetActive(m_bSelected);
        m_UnSelectBG.SetActive(!m_bSelected);
    }

    void OnPressItem()
    {
        m_bPressed = true;
        m_fMaxOffsetY = 0f;
        m_vPressPos = Input.mousePosition;
        m_dPressTime = Time.timeSinceLevelLoad;
    }

    void OnReleaseItemSel()
    {
        m_bPressed = false;
        float fPressTime = Time.timeSinceLevelLoad;
        float dt = fPressTime - m_dPressTime;
        // Presses longer than one second never count as taps.
        if (dt > 1f)
        {
            return;
        }
        // The drift threshold grows with screen scale but never drops below 30: a scale of 2 gives
        // 60, and a scale of 0.5 still gives 30.
        float fScale = Mathf.Max(1f, CAppOSHelp.GetRealScaleY());  // 适配
        if (m_fMaxOffsetY < 30f * fScale)
        {
            OnClkSelect();
        }
    }

    /// <summary>
    /// Same tap test as OnReleaseItemSel, but it unselects.
    /// </summary>
    void OnReleaseItemUnSel()
    {
        m_bPressed = false;
        float fPressTime = Time.timeSinceLevelLoad;
        float dt = fPressTime - m_dPressTime;
        if (dt > 1f)
        {
            return;
        }
        float fScale = Mathf.Max(1f, CAppOSHelp.GetRealScaleY());  // 适配
        if (m_fMaxOffsetY < 30f * fScale)
        {
            OnClkUnSelect();
        }
    }

    /// <summary>
    /// Returns the item's local flag, which the select handlers set; SetRoleInfo does not change
    /// it.
    /// </summary>
    public bool IfSelected()
    {
        return m_bSelected;
    }
}
