/*
 * Displays one search result row and handles its buttons. SetRoleInfo is called by the friends
 * page on each search refresh and fills in the name, online colour, level, head box with effect,
 * VIP badge and distance, then tries to load the photo. Update retries the photo each frame until
 * the load succeeds. The buttons either send an add-focus request or ask the UI camera to show the
 * player's card.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class logicSearchItem : MonoBehaviour
{
	//-----------------------------------
	// 成员

    private GameObject m_ActiveRoot = null;
    private GameObject m_DisActiveRoot = null;
    private UILabel m_LabelName = null;
    private UILabel m_LabelLevel = null;
    private UISprite m_SpriteVIP = null;
    private UILabel m_LabelDistance = null;
    
    private UITexture m_HeadPhoto = null;
    private UISprite m_HeadBox = null;

    //事件绑定初始化标记
    bool isPageInit = false;

    /// <summary>
    /// The entry shown last. SetRoleInfo compares by reference and skips work for the same object.
    /// </summary>
    CFriendInfo m_info = null;
	
	/// <summary>
	/// Reset in OnEnable so a re-enabled row loads its photo again through Update.
	/// </summary>
	bool m_IsUserPhotoReady = false;
    Vector3 m_PhotoSize;
	//------------------------------------
	//	方法
	public void OnPageInit()
	{
		if (!isPageInit)
		{
			isPageInit = true;
			
			m_ActiveRoot = transform.Find("active").gameObject;
			m_DisActiveRoot = transform.Find("disactive").gameObject;
			m_LabelName = transform.Find("labelName").GetComponent<UILabel>();
			m_LabelLevel = transform.Find("labelLevel").GetComponent<UILabel>();
			
			//VIP
			m_SpriteVIP = transform.Find("SpriteIconVip").GetComponent<UISprite>();
			m_LabelDistance = transform.Find("labelDistance").GetComponent<UILabel>();

            //头像
            m_HeadPhoto = transform.Find("photoHead").GetComponent<UITexture>();
            m_HeadBox = transform.Find("avatarTOP").GetComponent<UISprite>();
		}
	}
	
	void Awake()
	{
        m_info = null;
        m_IsUserPhotoReady = false;

        OnPageInit();
        // The photo's scale is captured once, after the lookup, and passed to every photo load.
        m_PhotoSize = m_HeadPhoto.transform.localScale;
	}
	
	void OnEnable()
	{
        m_IsUserPhotoReady = false;
    }
	
	// Update is called once per frame
	void Update()
	{
        if (!m_IsUserPhotoReady && m_info != null)
        {
			m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_HeadPhoto, m_info._userID, m_info._photoHeadID,m_info._sex,m_PhotoSize);
        }
	}
	
    /// <summary>
    /// OnActive and OnDisactive switch between the highlighted and plain roots of the row.
    /// </summary>
    void OnActive()
    {
        m_ActiveRoot.SetActive(true);
        m_DisActiveRoot.SetActive(false);
    }

    void OnDisactive()
    {
        m_ActiveRoot.SetActive(false);
        m_DisActiveRoot.SetActive(true);
    }

    void OnClkFocus()
    {
        if (null != m_info)
        {
            // A row with no name sends no request.
            if (string.IsNullOrEmpty(m_info._name))
            {
                return;
            }

            //添加关注操作
            CDataArray array = new CDataArray();
            array.Push((int)enumChatOption.enumAddFocusMember);  //点击加入关注按钮
            array.Push(m_info._userID);

            array.Flush();
        }
    }

    /// <summary>
    /// Public entry used by the friends page to add the first search result as a focus.
    /// </summary>
    public void OnAddFocus()
    {
        OnClkFocus();
    }

    void OnClkViewCard()
    {
        //show people card
        CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Friend);

        // The open page is set even when no entry has been assigned yet; the card request needs an
        // entry.
        if (null != m_info)
        {
            Camera camera = IHelp.GetUICamera();
            if (null != camera)
            {
                camera.transform.SendMessage("OnShowOtherCard", m_info._userID, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    //----------------------------------------------------
    //设置玩家信息
    public void SetRoleInfo(CFriendInfo info)
    {
        // Reference equality only: passing the same object again skips the update even if its
        // fields changed.
        if (m_info == info)
        {
            return;
        }

        m_info = info;

        //名字
        m_LabelName.text = info._name;

        //在线状态 Online state
        Color color = CMiscHelp.ProcessOnlineState(info._OnlineState, m_HeadPhoto, info._member_level,
            info._userID, info._sex);
        // The online-state colour is applied to both the text and its outline effect.
        m_LabelName.color = color;
        m_LabelName.effectColor = color;
        
        //等级
        m_LabelLevel.text = (m_info._Level).ToString();

        //头框
        m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(info._headbox_id).headBoxName;

        // 头部框体，特效框
        m_HeadBox.transform.localScale = new Vector3(80, 85, 1f);
        // The effect name comes from the same head-box config entry as the sprite name.
        string boxEffect = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(info._headbox_id).headBoxEffect;
        PersonaliseConfig.GetInstance().SetUserHeadBoxEffect(m_HeadBox.transform, boxEffect, new Vector3(5.08f, -3f, -40), new Vector3(3.5f, 3.5f, 0f));

        //VIP等级
        if (CVipManager.GetInstance().IsValid(m_info._VipLevel))
        {
            CMiscHelp.SetActive(m_SpriteVIP, true);
            CVipManager.SetVipLevel(m_SpriteVIP, m_info._VipLevel);
            CMiscHelp.AdjustVipPosition(m_LabelName, m_SpriteVIP.gameObject, 10f);
        }
        else
        {
            CMiscHelp.SetActive(m_SpriteVIP, false);
        }


        //距离
        if (0 > m_info._Distance)
        {
            // A negative distance is shown as unknown, and anything below 1000 as " < 1KM".
            m_LabelDistance.text = CTextHelp.GetInstance().GetText("unknow") ;
        }
        else if (1000 > m_info._Distance)
        {
            m_LabelDistance.text =" < 1KM";
        }
        else
        {
            // Integer division truncates, so 2500 becomes 2 and is shown as "2KM".
            int km = m_info._Distance / 1000;
            m_LabelDistance.text = km.ToString() + "KM";
        }

        //头像

		m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_HeadPhoto, m_info._userID, m_info._photoHeadID,m_info._sex,m_PhotoSize);
    }
}
