/*
 * One sub-type button in the list. OnPageInit caches its sprites, labels and slide components, and
 * OnInitData sets the label text from the sub-type and resets the button to its inactive look.
 * OnActive and OnDisactive swap which sprite and label are visible. A click finds the uiBtnList
 * two levels up, resets the brand region state, forwards the sub-type and plays a click sound.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiButtonItem : MonoBehaviour
{
	private UISprite m_Active ;
	private UISprite m_Disactive ;
	private bool isPageInit = false;
	private DMListViewSlideOptimize m_Root;
	private DMListViewSlideOptimize m_ButtonRoot;
	private int m_mainType = -1;
	private int m_equipType = -1;

	private UILabel m_BtnDesc;
	private UILabel m_btndisDesc;

	public void OnPageInit()
	{
		if(!isPageInit)
		{
			m_Active = transform.Find("Button/root/BackgroundAct").GetComponent<UISprite>();
			m_Disactive = transform.Find("Button/root/Background").GetComponent<UISprite>();
			m_BtnDesc = transform.Find("Button/root/btnDesc").GetComponent<UILabel>();
			m_btndisDesc = transform.Find("Button/root/btndisDesc").GetComponent<UILabel>();
			m_Root = gameObject.transform.GetComponent<DMListViewSlideOptimize>();
			m_ButtonRoot = transform.Find("Button").GetComponent<DMListViewSlideOptimize>();
			m_Root.SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
			m_ButtonRoot.SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
		}
	}

	//设置当前的小类型
	public void OnInitData( int mainType , int equipType )
	{
		m_mainType = mainType ;
		m_equipType = equipType;
		// The text key is "ShopButtonDesc_" plus the numeric sub-type, for example
		// "ShopButtonDesc_12". Both labels get the same text and differ only in which one is
		// visible.
		m_BtnDesc.text = CTextHelp.GetInstance().GetText("ShopButtonDesc_" + equipType);
		m_btndisDesc.text = m_BtnDesc.text;
		m_BtnDesc.gameObject.SetActive(false);
		m_btndisDesc.gameObject.SetActive(true);
		m_Active.gameObject.SetActive(false);
		m_Disactive.gameObject.SetActive(true);
	}

	private void OnBtnClick()
	{
		// Expects the item to sit two levels below the object that holds the uiBtnList.
		Transform buttonRoot = transform.parent.parent;

		uiBtnList btnList;
		if(null != buttonRoot )
		{
			btnList = null != buttonRoot ? buttonRoot.GetComponent<uiBtnList>(): null;
			if ( btnList != null)
			{
				ShopBrandRegion.GetInstance().CurrentUseBrandID = m_equipType.ToString();        // 该参数用于解决 商店品牌 切换 SubType 时显示 ShopBrandMainWindowPage 的问题
				ShopBrandRegion.GetInstance().CurrentUseHeadIndex = 0;
				btnList.ChangePage(m_equipType);
			}
		}

		//播放按钮音效;
		AudioClip ac = ZaldaDor.Framework.Resource.IResourceManager.GetInstance().GetAudioClip("midi/belterio-button01");
		// The click sound plays even when no button list was found.
		ZaldaDor.CRoot.GetInstance().GetSoundManager().PlayOnce(ac);
	}

	private void OnActive()
	{
		// The page change runs before the highlight switches to this button.
		OnBtnClick();
		m_Active.gameObject.SetActive(true);
		m_Disactive.gameObject.SetActive(false);

		m_BtnDesc.gameObject.SetActive(true);
		m_btndisDesc.gameObject.SetActive(false);
	}

	private void OnDisactive()
	{
		m_Active.gameObject.SetActive(false);
		m_Disactive.gameObject.SetActive(true);

		m_BtnDesc.gameObject.SetActive(false);
		m_btndisDesc.gameObject.SetActive(true);
	}
}
