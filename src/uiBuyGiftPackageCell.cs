/*
 * Cell of the gift-package award list. It fills its item icon from the current activity's award at
 * its row index, and turns on an effect only while it sits within a horizontal band.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;

public class uiBuyGiftPackageCell : MonoBehaviour 
{
	Transform m_effect;

	public void OnPageInit()
	{
		if(isPageInit)
			return;

		// IndexChanged is registered with this cell's DMListViewItem, so each row assignment
		// refills the icon.
		gameObject.GetComponent<DMListViewItem>().indexChanged = IndexChanged;
		m_effect = CMiscHelp.GetChildComponent<Transform>(transform, "jiangli1/1011");

	}
	void Update()
	{
		// The effect is on only while world x is strictly between -0.8 and 0.6, checked every
		// frame.
		if (transform.position.x > -0.8 && transform.position.x < 0.6)
		{
			CMiscHelp.SetActive(m_effect, true);
		}
		else
		{
			CMiscHelp.SetActive(m_effect, false);
		}
	}
	void IndexChanged(int _index)
	{
		uiItemIcon itemIcon = CMiscHelp.GetChildComponent<uiItemIcon>(this.transform,"jiangli1");
		if(itemIcon==null)
			return;

        IActivityDetail info = CActivityManager.CurrentActivityDetail;
        if (info == null)
            return;
        CActivityBuyGiftPackage detailInfo = info as CActivityBuyGiftPackage;

        CAwardInfo<int> data = detailInfo != null ? detailInfo.AwardArray : null;

		itemIcon.Init( data.GetAwardItem(_index).ConfigId ,data.GetAwardItem(_index).Amount,CShopConfig.GetInstance().GetName(data.GetAwardItem(_index).ConfigId));	
	}
	
	private bool isPageInit = false;
}
