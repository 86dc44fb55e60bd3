/*
 * Drives one row of a friend list: the list view calls IndexChanged with a row index, which pulls
 * the matching CFriendInfo for the current friend type from CFriendManager and passes it to
 * SetFriendInfo. SetFriendInfo fills the name, tags, level, VIP icon, online colour, head photo
 * and head-box frame. The stored m_Friend is then shared by Update, which keeps retrying the head
 * photo until it loads, and by the click handlers that delete, chat, send a gift or show the card.
 * OnPageInit must run first, because Awake and every later method read the child references it
 * looks up.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class LogicFriendItem : MonoBehaviour
{
	// 删除好友的请求号
	const int REQUEST_DEL_FRIEND = 1002;

	/* Active状态的附属UI */
	GameObject  m_ActiveRoot;
	
	/* Disactive状态的附属UI */
	GameObject  m_DisActiveRoot;

	UITexture   m_Head;
	UILabel     m_Level;
	UISprite    m_VipSprite;
	UILabel     m_LabelName;
	UISprite    m_HeadBox;

	/* 在游戏中的标记 */
	GameObject  m_InGame;
	
	/* 在线标记 */
	GameObject  m_OnLine;
	
	/* 离线标记 */
	GameObject  m_OffLine;

	/* 关心标记 */
	GameObject m_CareSign;
	
	/// <summary>
	/// Makes OnPageInit do its child lookups only once per instance, however often it is called.
	/// </summary>
	bool isPageInit = false;

	// 对应的好友对象
	CFriendInfo m_Friend = null;

	// 是否被激活
	bool m_IsActive;

	// 用户头像加载完毕标记
	bool m_IsUserPhotoReady;

	// 保存头像大小
	Vector3 m_PhotoSize;

	/// <summary>
	/// Raises the page initialize event.
	/// </summary>
	public void OnPageInit()
	{
		if (!isPageInit) 
		{
			isPageInit = true;
			
			//激活状态下的Root对象
			m_ActiveRoot = transform.Find("active").gameObject;
			//非激活状态下的Root对象
			m_DisActiveRoot = transform.Find("disactive").gameObject;
			
			m_Head = transform.Find("HeadPhoto").GetComponent<UITexture>();
			m_Level = transform.Find("labelLevel").GetComponent<UILabel>();
			m_VipSprite = transform.Find("SpriteIconVip").GetComponent<UISprite>();
			m_LabelName = transform.Find("labelName").GetComponent<UILabel>();
			m_HeadBox = transform.Find("avatarTOP").GetComponent<UISprite>();
			
			m_InGame = transform.Find("uiFriendItem_LabelItem_000").gameObject;
			
			m_OnLine = transform.Find("online").gameObject;
			m_OffLine = transform.Find("offline").gameObject;

			// 特别关心的标记
			m_CareSign = transform.Find("SpriteIconcare1").gameObject;
		}
	}

	void Awake()
	{
		// ListView 里面动态绑定的Code
		transform.GetComponent<DMListViewItem>().indexChanged = IndexChanged;

		// 初始化
		m_IsActive = false;
		m_IsUserPhotoReady = false;
		// The head's starting scale is kept and passed to every photo load, so each friend's
		// picture is fitted to the same size.
		m_PhotoSize = m_Head.transform.localScale;

		m_OnLine.SetActive(false);
		m_OffLine.SetActive(false);
	}

	/// <summary>
	/// 根据下标更新UI的操作
	/// </summary>
	/// <param name="_index">Index.</param>
	void IndexChanged(int _index)
	{

		// 获取相应的索引
		enumFriendType type = CFriendManager.GetInstance().CurrentFriendType;

		// 存储的数据信息
		CFriendInfo info = CFriendManager.GetInstance().GetFriend(type, _index);

		// 设置相应的信息
		SetFriendInfo(info);
	}

	void OnEnable()
	{
		// Clearing the flag makes Update request the head photo again each time the row is
		// re-enabled.
		m_IsUserPhotoReady = false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// 下载完了头像
		if (!m_IsUserPhotoReady && m_Friend != null)
		{
			// The return value becomes the ready flag, so a photo that is not ready is requested
			// again next frame, and polling stops once it reports done.
			m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_Head, 
			                                                  m_Friend._userID, 
			                                                  m_Friend._photoHeadID, 
			                                                  m_Friend._sex,m_PhotoSize );
		}


		// Each frame, every direct child of the head box whose world y lies in [-7.3, -2.5] is
		// switched on. A child at y = -5 is activated, while one at y = -2 or y = -8 is left as it
		// is.
		foreach(Transform child in m_HeadBox.transform)
		{
			if(child.transform.position.y > -2.5f)
			{
				continue;
			}
			
			if(child.transform.position.y < -7.3f)
			{
				continue;
			}
			
			CMiscHelp.SetActive(child.gameObject , true);
		}
	}

	/// <summary>
	/// 设置好友信息
	/// </summary>
	/// <param name="info">Info.</param>
	public void SetFriendInfo(CFriendInfo info)
	{
		// Stored before the null check, so a null info also clears the friend that Update and the
		// click handlers read.
		m_Friend = info;

		if (m_Friend == null)
		{	
			ZaldaDor.IHelp.GetLogManager().Log("[Error] : Null To Friend Infomation!!");
			return;
		}

		//第一级删除按钮的隐藏与显示
		Transform deleteTransform = m_ActiveRoot.transform.FindChild("Btn_Delete");
		// Fans cannot be deleted, matching the early return in OnClkDelete, so the button is
		// hidden for them.
		if(null != deleteTransform)
			deleteTransform.gameObject.SetActive(!(enumFriendType.enumFriendType_Fans == m_Friend._FriendType));



		// 昵称+标记<<是否<家族>;亲密关系>>
		string sFlag = "";

		//<<家族>>
		enumFamilyType nType = CFamilyManager.GetInstance().GetUserDataType(info._userID);
		// A family tag is built first, then an _isLover of 1 (lover) or 2 (partner) replaces it
		// outright. For example, a family member with _isLover 1 shows only the lover text after
		// the name.
		if (enumFamilyType.enumFamilyType_none != nType)
		{
			sFlag = string.Format(CTextHelp.GetInstance().GetText("family"), 
			                      CTextHelp.GetInstance().GetText("familyName_" + (int)nType));
		}
		
		//<<亲密关系>>
		if(1 == info._isLover)
		{
			//恋人
			sFlag = CTextHelp.GetInstance().GetText("lover");
		}
		
		if(2 == info._isLover)
		{
			//伙伴
			sFlag = CTextHelp.GetInstance().GetText("partner");
		}

		//特别关心的好友
		CMiscHelp.SetActive(m_CareSign, info._isSpecial);

		m_LabelName.text = m_Friend._name + sFlag;
		// 设置未在线玩家名字的颜色
		Color color = CMiscHelp.ProcessOnlineState(info._OnlineState, m_Head,  info._member_level, info._userID, info._sex);
		// The same colour goes to both the text and its effect, so the two always match.
		m_LabelName.color = color;
		m_LabelName.effectColor = color;

		m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(m_Friend._headbox_id).headBoxName;

		// 等级
		m_Level.text = info._Level.ToString();

		if(info._VipLevel > 0)
		{
			m_VipSprite.gameObject.SetActive(true);
			CVipManager.SetVipLevel(m_VipSprite, info._VipLevel);
			// Runs after the name text is set, so the icon is positioned against the final name,
			// including any tag.
			CMiscHelp.AdjustVipPosition(m_LabelName, m_VipSprite.gameObject);
		}
		else
		{
			m_VipSprite.gameObject.SetActive(false);
		}

		// The in-game marker is shown only for friends in the InDance state.
		m_InGame.SetActive(enumOnlineState.enumOnlineState_InDance == info._OnlineState);

		m_IsUserPhotoReady = CMiscHelp.GetCustomUserPhoto(m_Head, 
		                                                  m_Friend._userID, 
		                                                  m_Friend._photoHeadID, 
		                                                  m_Friend._sex,m_PhotoSize );
		// 拍照框的特效
		string headBoxEffectName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(m_Friend._headbox_id).headBoxEffect;
		// The effect named by the same head-box config entry as the frame sprite is attached under
		// m_HeadBox with fixed position and scale vectors.
		PersonaliseConfig.GetInstance().SetUserHeadBoxEffect( 
		                                         m_HeadBox.transform
		                                         ,headBoxEffectName 
		                                         , new Vector3 ( 5.08f, -3f, -40f )
		                                         , new Vector3 ( 3.50f, 3.50f, 290f ) );
	}

	//正在选中
	void OnActive()
	{
		m_IsActive = true;
		m_ActiveRoot.SetActive(true);
		m_DisActiveRoot.SetActive(false);
	}

	//点了其它的选项了
	//也可能是取消了
	void OnDisactive()
	{
		m_IsActive = false;
		m_ActiveRoot.SetActive(false);
		m_DisActiveRoot.SetActive(true);
	}

	//点击删除好友
	void OnClkDelete()
	{
		if (m_Friend == null || enumFriendType.enumFriendType_Fans == m_Friend._FriendType)
		{
			return;
		}

		// The request carries three values in order: the request number, the server-side friend
		// type from ToServerType, then the friend's user id. Flush is called once all three are
		// pushed.
		CDataArray request = new CDataArray();
		request.Push(REQUEST_DEL_FRIEND);
		request.Push(CFriendManager.ToServerType(m_Friend._FriendType));
		request.Push(m_Friend._userID);
		
		request.Flush();

	}
	
	//点击私聊
	void OnClkChatPrivate()
	{
		// The friend page is set as the page to open before the UI camera is told to open private
		// chat. With DontRequireReceiver, nothing is raised if no component on the camera handles
		// the message.
		CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Friend);
		
		Camera camera = CRoot.GetInstance().GetCamera().GetUICamera();
		
		if (null != camera)
		{
			camera.gameObject.SendMessage("OnOpenPrivateChatPage", m_Friend._userID,
			                              SendMessageOptions.DontRequireReceiver);
		}
	}

	// 点击赠送礼物
	void OnClkSendGift()
	{
		//点击 送礼物
		CGiftManager.GetInstance().SetTarget(m_Friend._name, m_Friend._userID);
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Gift);
	}

	//点击查看名片
	void OnClkShowBusinessCard()
	{
		CRoot.GetInstance().SetOpenPage(enumPersonPage.PersonPage_Friend);
		// Unlike private chat, this finds the camera by its scene path and does nothing if no
		// object is there.
		GameObject camera = GameObject.Find("UI Root/Camera");

		if (null != camera)
		{
			camera.SendMessage("OnShowOtherCard", m_Friend._userID, SendMessageOptions.DontRequireReceiver);
		}
	}
}
