using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

internal class uiActiveItem : MonoBehaviour {

	/**** ui相关 */
	private UISprite m_ItemIcon;
	private UISprite m_ItemSign;
	private UILabel  m_ItemDesc;
	/*** 业务数据 */
	private ActionInfo _item;
	
	public void OnPageInit()
	{
		//image
		m_ItemIcon = transform.Find("Item/icon").GetComponent<UISprite>();
		//desc
		m_ItemDesc = transform.Find("Item/name_woman").GetComponent<UILabel>();
		m_ItemSign = transform.Find("Item/sign").GetComponent<UISprite>();
		
		DMListViewSlideOptimize scroll   = transform.Find("Item").GetComponent<DMListViewSlideOptimize>();
		if (null != scroll)
			scroll.SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
	}
	
	void Update()
	{
	}
	
	public void SetItem(ActionInfo item)
	{
		if (item == null)
		{
			return;
		}
		_item = item;
		m_ItemIcon.spriteName = item.iconName;
		m_ItemDesc.text = item.actionName;
		// The raw unlock value is cast to the enum; any value other than Member or Couple hides
		// the sign, which is shown again for Member or Couple items.
		CMiscHelp.SetActive(m_ItemSign, true);
		switch ((enumUnLockType)_item.unlockType)
		{
		case enumUnLockType.Member:
			m_ItemSign.spriteName = "huiyuan";
			break;
		case enumUnLockType.Couple:
			m_ItemSign.spriteName = "qinglv";
			break;
		default:
			CMiscHelp.SetActive(m_ItemSign, false);
			break;
		}
	}
	
	private void OnClickItem()
	{
		if (_item != null)
		{
			CInteractiveManager.GetInstance().PressAction(_item.actionId);
		}
	}
	
}
