/*
 * Workshop selection popup: OnPageInit binds the background to hide this page and two icons to
 * open either the workshop page or the magic workshop main page.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;
using ZaldaDor;

public class uiWorkShopEntrance : IMonoBase
{
	public override void OnPageInit()
	{
		base.BindBtnClk("uiRootBoth/bgClider 1/uiRootBoth-BG/bg", new UIEventListener.VoidDelegate(this.OnCloseBtn));
		base.BindBtnClk("uiRootMin/icon/icon1", new UIEventListener.VoidDelegate(this.OnShowWorkShop));
		base.BindBtnClk("uiRootMin/icon/icon2", new UIEventListener.VoidDelegate(this.OnShowWorkShop_Magic));
	}

	public override void OnPageShow()
	{
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	private void OnCloseBtn(GameObject go)
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_WorkShopSelect);
	}

	private void OnShowWorkShop(GameObject go)
	{
		// Passes the selection page as a second argument to ShowUI, which the magic workshop call
		// does not.
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_WorkShop, enumPersonPage.PersonPage_WorkShopSelect);
	}

	private void OnShowWorkShop_Magic(GameObject go)
	{
		CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_MagicWorkShopMain);
	}

	public uiWorkShopEntrance()
	{
	}
}
