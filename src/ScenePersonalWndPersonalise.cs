/*
 * Sets up the personalise page. On its first init it looks up a sex button background, a button
 * list and a shop list under fixed child paths, and each show refreshes the button list.
 * OnPageShow needs OnPageInit to have run, since m_btnList is assigned only there.
 */
using ZaldaDor.Framework.Misc;
using UnityEngine;

public class ScenePersonalWndPersonalise : MonoBehaviour
{
	private Transform m_Sex;

	private uiBtnList m_btnList;

	private bool isPageInit;

	private ScenePersonalShopList m_ShopList;

	private void Awake()
	{
	}

	private void Start()
	{
	}

	public void OnPageInit()
	{
		if (!this.isPageInit)
		{
			this.isPageInit = true;
			this.m_Sex = CMiscHelp.GetChildComponent<Transform>(base.transform, "Panel/uiRootMin/anchorRight/Shop/Btn_Sex/Background");
			this.m_btnList = CMiscHelp.GetChildComponent<uiBtnList>(base.transform, "anchorRight/WndListShop/PanelBtnList");
			this.m_ShopList = CMiscHelp.GetChildComponent<ScenePersonalShopList>(base.transform, "anchorRight/WndListShop/PanelListView");
		}
	}

	public void OnPageShow()
	{
		this.m_btnList.OnPageShow();
	}
}
