using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

/// <summary>
/// Contact row that fills itself in over several frames: user info first, then the avatar, polled
/// from Update until both are ready.
/// </summary>
public class uiContactListCell : MonoBehaviour
{
    private UITexture m_uiUserPhoto;
    private UILabel m_uiUserName;
    private UISprite m_uiVipNumber;
    private UILabel[] m_uiGuildName;
    private UILabel m_uiMessageCount;
    private UISprite[] m_uiState;
    private UISprite[] m_uiOnlineState;
    private GameObject m_uiUnreadTag;
    private UISprite m_headBox;

    private ChatContactInfo m_Data;
    private bool m_IsUserPhotoReady;
    private bool m_bUserReady;

    private Vector3 m_PhotoSize;

    private bool m_IsPageInit=false;

    private void Awake()
    {
        this.m_IsUserPhotoReady = false;
        this.m_bUserReady = false;
        // Awake reads the photo and online-state fields, so OnPageInit must already have run or
        // these lines throw.
        this.m_PhotoSize = m_uiUserPhoto.transform.localScale;

        CMiscHelp.SetActive(m_uiOnlineState[0].gameObject, false);
        CMiscHelp.SetActive(m_uiOnlineState[1].gameObject, false);
    }

    private void OnEnable()
    {
        // Forces the avatar to be fetched again whenever the row is reshown.
        m_IsUserPhotoReady = false;
    }

    public void OnPageInit()
    {
        if (m_IsPageInit) return;
        m_IsPageInit = true;
        m_uiUserPhoto = transform.Find("userPhoto").GetComponent<UITexture>();
        m_uiUserName = transform.Find("userName").GetComponent<UILabel>();
        m_uiVipNumber = transform.Find("vip1").GetComponent<UISprite>();
        m_uiGuildName = new UILabel[2];
        m_uiGuildName[0] = transform.Find("noGuildTip").GetComponent<UILabel>();
        m_uiGuildName[1] = transform.Find("guildName").GetComponent<UILabel>();
        m_uiMessageCount = transform.Find("tag/msgCount").GetComponent<UILabel>();
        m_uiState = new UISprite[3];
        m_uiState[0] = transform.Find("stateDisactive").GetComponent<UISprite>();
        m_uiState[1] = transform.Find("stateActive/stateActive1").GetComponent<UISprite>();
        m_uiState[2] = transform.Find("stateActive/stateActive2").GetComponent<UISprite>();
        m_uiOnlineState = new UISprite[2];
        m_uiOnlineState[0] = transform.Find("online").GetComponent<UISprite>();
        m_uiOnlineState[1] = transform.Find("offline").GetComponent<UISprite>();
        m_uiUnreadTag = transform.Find("tag").gameObject;

        m_headBox = CMiscHelp.GetChildComponent<UISprite>(transform, "userPhotoFrame");
    }
    private void Update()
    {
        _RequestContactInfo();
        // Hides head-frame effect children whose world y is above 0.6 or below -1.5, keeping them
        // inside the visible part of a scrolling list.
        foreach (Transform mchild in m_headBox.transform)
        {
            if (mchild.transform.position.y > 0.6f || mchild.transform.position.y < -1.5f)
            {
                CMiscHelp.SetActive(mchild.gameObject, false);
            }
            else
            {
                CMiscHelp.SetActive(mchild.gameObject, true);
            }
        }
        
    }

    public void SetData(ChatContactInfo info)
    {
        this.m_Data = info;

        // Both flags are reset so the next poll refreshes everything for the new contact.
        this.m_IsUserPhotoReady = false;
        this.m_bUserReady = false;

        _RequestContactInfo();
    }

    public void OnClickedProc()
    {
        // Clicks are ignored until the user info has loaded.
        if (!this.m_bUserReady)
        { return; }

        CChatManager.GetInstance().PrivateTargetID = this.m_Data.UserID;
        this.gameObject.SendMessageUpwards("OnChangeChannelExternal",
        enumChatChannel.enumChatChannel_Private, SendMessageOptions.DontRequireReceiver);

        if (m_uiUnreadTag.gameObject.activeSelf)
        {
            CMiscHelp.SetActive(m_uiUnreadTag.gameObject, false); 
        }
    }

    public void OnActive()
    {
        _SetActiveState(true);
    }

    public void OnDisactive()
    {
        _SetActiveState(false);
    }

    private void _SetActiveState(bool isActive)
    {
        if (isActive)
        {
            CMiscHelp.SetActive(m_uiState[0].gameObject, false);
            CMiscHelp.SetActive(m_uiState[1].gameObject, true);
            CMiscHelp.SetActive(m_uiState[2].gameObject, true);
        }
        else
        {
            CMiscHelp.SetActive(m_uiState[0].gameObject, true);
            CMiscHelp.SetActive(m_uiState[1].gameObject, false);
            CMiscHelp.SetActive(m_uiState[2].gameObject, false);
        }
    }

    private void _RequestContactInfo()
    {
        if (this.m_Data == null)
        { return; }

        // Once both flags are set, the per-frame poll does nothing.
        if (m_bUserReady && m_IsUserPhotoReady)
        {
            return;
        }

        if (!m_bUserReady)
        {
            CChatUserInfo userInfo = CChatManager.GetInstance().GetChatUser(m_Data.UserID);
            if (userInfo != null)
            {
                m_bUserReady = true;

                // Copies the freshest user info into m_Data before the row reads it below.
                _RefreshCache(userInfo);
                //update ui
                int headBoxId = userInfo.HeadBoxID;
                m_headBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(headBoxId).headBoxName;

                string effectName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(headBoxId).headBoxEffect;
                PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_headBox.transform, effectName, new Vector3(5.15f, -3.04f, -40), new Vector3(3.56f, 3.56f, 290.5f));
                m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_uiUserPhoto, m_Data.UserID, m_Data.PhotoID, m_Data.Sex, m_PhotoSize);

                m_uiUserName.text = m_Data.Name;
                //vip
                if (CVipManager.GetInstance().IsValid(m_Data.VipLevel))
                {
                    CMiscHelp.SetActive(m_uiVipNumber.gameObject, true);
                    CVipManager.SetVipLevel(m_uiVipNumber, m_Data.VipLevel);
                }
                else
                { CMiscHelp.SetActive(m_uiVipNumber.gameObject, false); }

                // The open private target never shows an unread badge; for others, a zero count
                // leaves the badge as it was.
                if (m_Data.UserID != CChatManager.GetInstance().PrivateTargetID)
                {
                    if (m_Data.UnreadCount > 0)
                    {
                        m_uiMessageCount.text = m_Data.UnreadCount.ToString();
                        CMiscHelp.SetActive(m_uiUnreadTag.gameObject, true);
                    }
                }
                else
                {
                    CMiscHelp.SetActive(m_uiUnreadTag.gameObject, false);
                }
                m_uiUserName.color = CMiscHelp.ProcessOnlineState(m_Data.OnlineState, 
                        m_uiUserPhoto, m_Data.MemberLevel, m_Data.UserID, m_Data.Sex);
            }//~ if
            else
            {
                // The user's short profile is asked for (once while it is on its way).
                CChatManager.GetInstance().RequestUserInfo(new long[] { m_Data.UserID });
                m_uiUserName.text = "";
                CMiscHelp.SetActive(m_uiVipNumber.gameObject, false);
                CMiscHelp.SetActive(m_uiUnreadTag.gameObject, false);

                if (null != Shader.Find("Unlit/Transparent Colored"))
                {
                    m_uiUserPhoto.shader = Shader.Find("Unlit/Transparent Colored");
                }
            }
        }//~ if

        // Avatar loading is retried every frame until GetCustomUserPhoto reports success.
        if (m_bUserReady)
        {
            if (!m_IsUserPhotoReady)
            {
                m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_uiUserPhoto, m_Data.UserID, m_Data.PhotoID, m_Data.Sex, m_PhotoSize);
            }
        }
        else
        {
            Texture2D waitTex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != waitTex)
            {
                m_uiUserPhoto.mainTexture = waitTex;

                float fRotateEulerAngleZ = Time.timeSinceLevelLoad;
                // Spinner makes one turn per second: at 2.25 s the fraction is 0.25, giving 360 -
                // 90 = 270 degrees.
                fRotateEulerAngleZ = 360.0f - 360.0f * (fRotateEulerAngleZ - Mathf.Floor(fRotateEulerAngleZ));
                m_uiUserPhoto.transform.localEulerAngles = new Vector3(0, 0, fRotateEulerAngleZ);

                // Scale is set to the texture's pixel size; the avatar's own scale m_PhotoSize is
                // passed back in when the real photo loads.
                m_uiUserPhoto.transform.localScale = new Vector3(waitTex.width, waitTex.height, 1);
            }
        }
    }//~ func

    /// <summary>
	/// update info for Data,  only refreshing comparable to cache(picture size) is done.
    /// </summary>
    /// <param name="info"></param>
    private void _RefreshCache(CChatUserInfo info)
    {
        if (info == null)
        { return ; }

        this.m_Data.PhotoID = info.UserPhoto;
        this.m_Data.Name = info.UserName;
        this.m_Data.Sex = info.UserSex;
        this.m_Data.VipLevel = info.VipLevel;
        this.m_Data.UnreadCount = CChatManager.GetInstance().GetUnreadChatCount(this.m_Data.UserID);
        this.m_Data.OnlineState = info.OnlineState;
        this.m_Data.MemberLevel = info.MemberLevel;
    }
}//~ class
