/*
 * Big-winners window that mirrors BigWinnerManager's data list into DMListView rows. OnPageInit
 * registers OnBigWinnerDataChanged as a watcher of that list, and OnDestroy removes it. OnPageShow
 * sends the handler a change-all event built on the spot, so every row is filled when the page is
 * shown. Each event first resizes the view to the list count and then refreshes the affected rows
 * from the data.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;

public class uiBigWinners : IMonoBase {
	DMListView mDMListView;
	Transform cancelBtn;
	Transform waitObj;
	override public void OnPageInit()
	{
		waitObj = this.transform.Find("root/root 1");
		mDMListView = this.transform.Find("Panelist").gameObject.GetComponent<DMListView>();
		mDMListView.SetEnumInfo(DMListView.Type.Vertical,DMListView.Allign.Min);
		BigWinnerManager.GetInstance().GetList().AddWatcher(OnBigWinnerDataChanged);
		cancelBtn = transform.Find("root/closeButton");
		UIEventListener.Get(cancelBtn.gameObject).onClick += OnCloseBtn;
	}


	public override void OnPageShow()
	{
		CEventChangeAll evt = new CEventChangeAll();
		evt.DataModel = BigWinnerManager.GetInstance().GetList();
		OnBigWinnerDataChanged(evt);
	}
	override public void OnDestroy()
	{
		base.OnDestroy();
		BigWinnerManager.GetInstance().GetList().RemoveWatcher(OnBigWinnerDataChanged);
	}

	void OnBigWinnerDataChanged(IEventBase evt)
	{
		int count =  BigWinnerManager.GetInstance().GetList().GetCount();
        mDMListView.SetCount(count);
		CDataModelList itemList = BigWinnerManager.GetInstance().GetList();
		IDataEvent ievt = (IDataEvent)evt;
		// Types 1 and 2 carry one key used as the row index, 10 carries a start and count, and 100
		// or 101 refresh every row; other types only resize the view.
		switch(ievt.GetDataEventType())
		{
		case 1:
		case 2:
		{
			//add / update
			int itemIndex = 0;
			if(1==ievt.GetDataEventType())
			{
				itemIndex = (int)(((CEventAddOne)evt).KeyID);
			}
			else
			{
				itemIndex = (int)(((CEventChangeOne)evt).KeyID);
			}

			FreshUIItem(itemIndex);
		}break;
		case 10:
		{
			//add range
			int start = ((CEventAddRange)evt).Start;
			int cnt = ((CEventAddRange)evt).Count;
			for (int i = 0; i < cnt; i++)
				FreshUIItem(start + i);
		}break;
		case 100:
		case 101:
		{
			for(int i=0;i<count;i++)
			{
				FreshUIItem(i);
			}
		}break;
		default:
			break;
		}		
	}

	void FreshUIItem(int index)
	{
		// Every row refresh hides the waiting indicator, even when the row is then skipped because
		// the view has no child or the list has no value at that index.
		waitObj.gameObject.SetActive(false);
		    Transform child= mDMListView.GetChild(index);
			if(null==child)
			{
		        return;
			}
			BigWinnerData bwnew = (BigWinnerData)BigWinnerManager.GetInstance().GetList().GetValue(index);
		    if(bwnew==null)
		        return;
        // Rank is shown one-based, so playerRank 0 displays as 1.
        child.FindChild("label/label 1").GetComponent<UILabel>().text =(bwnew.playerRank+1).ToString();
        child.FindChild("label/label 2").GetComponent<UILabel>().text = bwnew.playerName;
        child.FindChild("label/label 3").GetComponent<UILabel>().text = bwnew.lotteryTime;
        child.FindChild("label/label 4").GetComponent<UILabel>().text =CFruitMachineCtrllor.GetInstance().GetResultName(bwnew.lotteryResult,bwnew.goldAmount);
        child.FindChild("label/label 5").GetComponent<UILabel>().text = bwnew.goldAmount.ToString();
        child.FindChild("label/label 6").GetComponent<UILabel>().text = bwnew.Score.ToString();
    }
	void OnCloseBtn(GameObject go)
	{
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_BigWinner);
	}

}
