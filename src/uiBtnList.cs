/*
 * Fills a vertical list view with one button per item sub-type for the current main type. The
 * sub-type list depends on the main type, the role sex and, for activities, the current language.
 * OnUpdataRoleSex and OnSetMainType set the inputs that GetTypeList reads, so they should be
 * called before OnPageShow. OnPageShow rebuilds the buttons, scrolls to the remembered sub-type
 * and highlights it. ChangePage is called back from the buttons with a sub-type value; it may
 * clear the shop target group and then forwards the value to the registered handler.
 */
using UnityEngine;
using ZaldaDor.Logic;

public class uiBtnList : MonoBehaviour
{
	public void OnPageInit()
	{
		if( !isPageInit)
		{
			isPageInit = true;
			m_ListView = GetComponent<DMListView>();
			//关闭设置,垂直方向显示
			m_ListView.SetEnumInfo(DMListView.Type.Vertical,DMListView.Allign.Min);
		}
	}

	/// <summary>
	/// Returns the position of the sub-type value in the current list, or 0 when it is absent or
	/// there is no list, so an unknown sub-type falls back to the first button. For example, under
	/// the prop main type, TOOL_PET gives 2.
	/// </summary>
	public int CheckTypeIndex(int type)
	{
		ITEM_NEW_TYPE[] typeArray = GetTypeList();
		if (typeArray == null) {			
			return 0;
		}

		for (int index = 0; index < typeArray.Length; index++) {
			if ( ( int )typeArray[index] == type ) {
				return index ;
			}
		}

		return 0;
	}

	public void SetChangedHandle(ChangeHandler handler)
	{
		m_changeHandler = handler;
	}

	public delegate void ChangeHandler(int nPageIndex, bool bInit);
	
	private ChangeHandler m_changeHandler;

	public void OnUpdataRoleSex( int nSex)
	{
		m_roleSex = nSex ;
	}

	public void OnSetMainType(int type)
	{
		m_mainType = type;
	}

	public void OnPageShow()
	{
		UpdataBtnList();
		//show the last use group
		m_CurActivePage = -1;
		// The remembered sub-type comes from the shop manager on the shop page and from the
		// package manager otherwise.
		int _ActiveType = ( enumPersonPage.PersonPage_Shop == CWndController.GetInstance().ActivePage ? CShopManager.GetInstance().SubType : CMyPackageManager.GetInstance().SubType ) ;
		int _ActiveIndex = CheckTypeIndex(_ActiveType);
		if(m_ListView != null)
		{
			// The scroll target is three rows above the active button; for example, active index 5
			// scrolls to index 2.
			m_ListView.MoveToIndex(_ActiveIndex-3);
			m_ListView.SetActive(_ActiveIndex);
		}
	}

	public void UpdataBtnList()
	{
		if(m_ListView == null)
		{
			return;
		}
		// Old buttons are removed first, so a main type with no list leaves the view empty.
		m_ListView.DeleteAll();

		ITEM_NEW_TYPE[] typeArray = GetTypeList();
		if (typeArray == null) {
			return;
		}
		m_ListView.SetCount(typeArray.Length);
		for (int index = 0;index < typeArray.Length;index++)
		{
			Transform _child = m_ListView.GetChild(index);
			uiButtonItem _btnItem = null != _child ? _child.GetComponent<uiButtonItem>() : null;
			if(null != _btnItem)
			{
				// Each button receives the sub-type's enum value rather than its list index, and
				// that value is what it later passes to ChangePage.
				_btnItem.OnInitData(m_mainType,(int)typeArray[index]);
			}
		}
	}

	public void ChangePage(int nPageIndex)
	{
		//changed the page index

		if ( nPageIndex == m_CurActivePage ) {
			return;
		}

		//掉落商店不能点默认装备
		if ( 1 == CShopManager.GetInstance().M_selectType ) {
			// The gender is derived from the current shop model: a nonzero sex maps to Boy, so
			// isGirl is true only when GetSex() returns 0. Select type 1 is reset to 0 afterwards,
			// so the clearing happens once per selection.
			int _nGenderVal =  shopModel.GetInstance().GetCurShopModel().GetSex() != 0 ? (int)Sex.Boy : (int)Sex.Girl ; // 与原来 男那个过滤的方式相反
			bool isGirl = _nGenderVal == (int)Sex.Girl ? true : false;
			CShopManager.GetInstance().ClearTargetGroup(CShopManager.GetInstance().SubType, isGirl );
			CShopManager.GetInstance().M_selectType = 0;
		}

		if(m_changeHandler != null)
		{
			// bInit is true for the first change after OnPageShow resets the page to -1.
			m_changeHandler(nPageIndex, m_CurActivePage == -1);
		}

		m_CurActivePage = nPageIndex;
	}

	private ITEM_NEW_TYPE[] GetTypeList()
	{
		if ( (int)ShoworInvn.ACTIVIYT == m_mainType) {
			// Only the simplified Chinese activity list includes the brand entry; every other
			// language uses the list without it.
			if ("CN_SIMPLIFIED" == DMResourceInterface.GetCurrentLanguage()) {
				return m_ActivityList ;
			}else {
				return m_ActivityListEN;
			}
		}
		else if ( (int)ShoworInvn.VIP == m_mainType ) {
			// Any nonzero sex picks the female lists. Because the field starts at -1, those lists
			// are used until the sex is set to 0.
			if ( 0 != m_roleSex ) {
				return m_femaleVipshopList;
			}else {
				return m_maleVipshopList;
			}
		} else if ( (int)ShoworInvn.EQUIP == m_mainType ) {
			if ( 0 != m_roleSex ) {
				return m_femaleEquipList;
			}else {
				return m_maleEquipList;
			}
		} else if ( (int)ShoworInvn.JEWELER == m_mainType ) {
			return m_OrnamentList;
		} else if ( (int)ShoworInvn.PROP == m_mainType ) {
			return m_PropList;
		} else if ( (int)ShoworInvn.PERSONAL == m_mainType) {
			return m_PersonalList;
		}
		// An unrecognised main type yields null, which callers treat as an empty list.
		return null;
	}

	private int m_roleSex = -1;
	private int m_mainType;
	DMListView m_ListView;

	private int m_CurActivePage = -1;

	private bool isPageInit = false;

	/// <summary>
	/// The female VIP list has a socks entry that the male list lacks; the equip lists below differ
	/// in the same way.
	/// </summary>
	private ITEM_NEW_TYPE[] m_femaleVipshopList = { ITEM_NEW_TYPE.ITEMTYPE_VIP_ALL,ITEM_NEW_TYPE.ITEMTYPE_VIP_SUIT, ITEM_NEW_TYPE.ITEMTYPE_VIP_HORSE, ITEM_NEW_TYPE.ITEMTYPE_VIP_HEAD, ITEM_NEW_TYPE.ITEMTYPE_VIP_FROCK, ITEM_NEW_TYPE.ITEMTYPE_VIP_UNDERDRESS, ITEM_NEW_TYPE.ITEMTYPE_VIP_SHOES, ITEM_NEW_TYPE.ITEMTYPE_VIP_SOCKS, ITEM_NEW_TYPE.ITEMTYPE_VIP_BACK, ITEM_NEW_TYPE.ITEMTYPE_VIP_INHAND, ITEM_NEW_TYPE.ITEMTYPE_VIP_GLOVE , ITEM_NEW_TYPE.ITEMTYPE_VIP_FACE, ITEM_NEW_TYPE.ITEMTYPE_VIP_JEWELER};
	private ITEM_NEW_TYPE[] m_maleVipshopList = { ITEM_NEW_TYPE.ITEMTYPE_VIP_ALL,ITEM_NEW_TYPE.ITEMTYPE_VIP_SUIT, ITEM_NEW_TYPE.ITEMTYPE_VIP_HORSE, ITEM_NEW_TYPE.ITEMTYPE_VIP_HEAD, ITEM_NEW_TYPE.ITEMTYPE_VIP_FROCK, ITEM_NEW_TYPE.ITEMTYPE_VIP_UNDERDRESS, ITEM_NEW_TYPE.ITEMTYPE_VIP_SHOES, ITEM_NEW_TYPE.ITEMTYPE_VIP_BACK, ITEM_NEW_TYPE.ITEMTYPE_VIP_INHAND, ITEM_NEW_TYPE.ITEMTYPE_VIP_GLOVE , ITEM_NEW_TYPE.ITEMTYPE_VIP_FACE ,ITEM_NEW_TYPE.ITEMTYPE_VIP_JEWELER};

	private ITEM_NEW_TYPE[] m_femaleEquipList = { ITEM_NEW_TYPE.ITEMTYPE_EQUIP_ALL,ITEM_NEW_TYPE.ITEMTYPE_EQUIP_SUIT, ITEM_NEW_TYPE.ITEMTYPE_EQUIP_HEAD, ITEM_NEW_TYPE.ITEMTYPE_EQUIP_FROCK, ITEM_NEW_TYPE.ITEMTYPE_EQUIP_UNDERDRESS, ITEM_NEW_TYPE.ITEMTYPE_EQUIP_SHOES, ITEM_NEW_TYPE.ITEMTYPE_EQUIP_SOCKS };
	private ITEM_NEW_TYPE[] m_maleEquipList = { ITEM_NEW_TYPE.ITEMTYPE_EQUIP_ALL,ITEM_NEW_TYPE.ITEMTYPE_EQUIP_SUIT, ITEM_NEW_TYPE.ITEMTYPE_EQUIP_HEAD, ITEM_NEW_TYPE.ITEMTYPE_EQUIP_FROCK, ITEM_NEW_TYPE.ITEMTYPE_EQUIP_UNDERDRESS, ITEM_NEW_TYPE.ITEMTYPE_EQUIP_SHOES };

	private ITEM_NEW_TYPE[] m_OrnamentList = { ITEM_NEW_TYPE.ITEMTYPE_ORNAMENT_ALL,  ITEM_NEW_TYPE.ITEMTYPE_ORNAMENT_HORSE, ITEM_NEW_TYPE.ITEMTYPE_ORNAMENT_BACK, ITEM_NEW_TYPE.ITEMTYPE_ORNAMENT_INHAND, ITEM_NEW_TYPE.ITEMTYPE_ORNAMENT_GLOVE,ITEM_NEW_TYPE.ITEMTYPE_ORNAMENT_FACE,ITEM_NEW_TYPE.ITEMTYPE_ORNAMENT_JEWELER};

	private ITEM_NEW_TYPE[] m_ActivityList = { ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_LIMITED, ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_VIP,ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_BIND,ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_GCASH ,ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_BRAND ,ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_PACKAGE};
	private ITEM_NEW_TYPE[] m_ActivityListEN = { ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_LIMITED, ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_VIP,ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_BIND,ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_GCASH ,ITEM_NEW_TYPE.ITEMTYPE_ACTIVITY_PACKAGE};

	private ITEM_NEW_TYPE[] m_PropList = { ITEM_NEW_TYPE.ITEMTYPE_TOOL_ALL, ITEM_NEW_TYPE.ITEMTYPE_TOOL_PRESENT, ITEM_NEW_TYPE.ITEMTYPE_TOOL_PET, ITEM_NEW_TYPE.ITEMTYPE_TOOL_WORKSHOP, ITEM_NEW_TYPE.ITEMTYPE_TOOL_INTERACT, ITEM_NEW_TYPE.ITEMTYPE_TOOL_FUNCTION };
	private ITEM_NEW_TYPE[] m_PersonalList = { ITEM_NEW_TYPE.ITEMTYPE_PERSONAL_HEAD, ITEM_NEW_TYPE.ITEMTYPE_PERSONAL_BACKGROUND, ITEM_NEW_TYPE.ITEMTYPE_PERSONAL_BUBBLE,ITEM_NEW_TYPE.ITEMTYPE_PERSONAL_ANIM};
}
