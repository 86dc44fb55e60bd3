/*
 * Fills a ranking page's title and content labels with a rank number, shares a formatted message
 * containing that rank, and restores the avatar on close.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiIdowShowLastWeekTop10 : MonoBehaviour {
	UILabel titile;
	UILabel content;

	bool isPageInit = false;
	int rankNum;
	
	public void OnPageInit()
	{
		if (isPageInit == false)
		{
			isPageInit = true;
			// Looked up once; SetRankNum needs OnPageInit to have run first.
			titile  = transform.Find ("Panel/Rank10/Title/TitleRankNum").GetComponent<UILabel>();
			content = transform.Find ("Panel/Rank10/NEIRONG/TitleRankNumCont").GetComponent<UILabel>();
		}
	}

	public void SetRankNum(int num)
	{
		CMiscHelp.SetAvatarVisible(false);
		rankNum = num;
		// Rank 10 shows "0" in both labels, but rankNum keeps 10, so Share still formats 10.
		if(num == 10)
		{
			titile.text = "0";
			content.text = "0";
			return;
		}
		titile.text = num.ToString();
		content.text = num.ToString();
	}
	
	void Share(GameObject obj)
	{
		string str = CTextHelp.GetInstance().GetText("Share_4");
		string shareContent = string.Format(str, rankNum.ToString());
		ShareManager.GetInstance().Share(obj, shareContent);
	}
	
	void CloseWin()
	{
		CMiscHelp.SetAvatarVisible(true);
		CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_RankingsPanel);
	}
}
