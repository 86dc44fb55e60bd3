/*
 * Shows the qualifying ranking list, with two mode tabs and a button that switches between two
 * periods of the list. OnPageInit caches widgets and sets the fixed texts; it must have run before
 * OnEnable, which uses rankList. OnEnable subscribes RefreshRankListCallBack to the manager's
 * RefrQfRankList event, empties the list and selects the classic tab, which sends a request. When
 * the manager raises the event, the callback fills the list and SetRankListBaseInfo updates the
 * player's rank and the period text. ShowRightMenu opens either the player's own card or a menu
 * for another ranked player.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;
public class uiQualifyingRankPanel : MonoBehaviour 
{
    /// <summary>
    /// The numeric values are sent as the mode argument of RequestQualifyingRankList, and they
    /// match the text keys qualifying_mode_name_1 and qualifying_mode_name_0.
    /// </summary>
    enum QualifyingRankType
    {
        QualifyingRank_Classic = 1,
        QualifyingRank_Bubble = 0,
    } 

	Transform classicTapActive;	
	Transform classicTapDisActive;	
	Transform bubbleTapActive;	
	Transform bubbleTapDisActive;

	UILabel rankNumWord;
	UILabel m_rankNum;

	Transform preRankListPic;
	UILabel rankListDescribe;
	Transform curRankListPic;

	UILabel childItemDes;

	Transform m_uiloading;
	Transform noDataPic;

	DMListView rankList;

    /// <summary>
    /// Keeps the selected mode, so a period switch requests the same mode again.
    /// </summary>
    QualifyingRankType qfRType = QualifyingRankType.QualifyingRank_Classic;
	bool isPageInit = false;

	private void OnEnable()
	{
		// Subscribes before OnPressClassicTap sends its request, so the reply's callback is
		// registered first. OnDisable removes it again.
		CQualifyingManager.GetInstance().RefrQfRankList += RefreshRankListCallBack;

		rankList.SetCount(0);
		OnPressClassicTap();

	}

	private void OnDisable()
	{
		CQualifyingManager.GetInstance().RefrQfRankList -= RefreshRankListCallBack;
	}

	public void OnPageInit()
	{
	// Returns early after the first call, so the widget lookups and text setup run once.
	if (isPageInit) 
		{
			return;
		}
		isPageInit = true;
		classicTapActive 		= CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/classicTap/active");
		classicTapDisActive 	= CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/classicTap/disactive");
		bubbleTapActive 		= CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/bubbleTap/active");
		bubbleTapDisActive 		= CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/bubbleTap/disactive");

		rankNumWord 			= CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/uiRoot/bg/information/rankNumWord");
		m_rankNum 				= CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/uiRoot/bg/information/rankNum");

		preRankListPic 			= CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/btn_Now/pre");
		rankListDescribe 		= CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/uiRoot/bg/information/rankDiscribe");
		curRankListPic 			= CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/btn_Now/cur");

		childItemDes 			= CMiscHelp.GetChildComponent<UILabel>(transform, "uiRootMin/uiRoot/bg/title/title");

		m_uiloading 			= CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/loading");
		noDataPic 				= CMiscHelp.GetChildComponent<Transform>(transform, "uiRootMin/uiRoot/noDataPic");

		rankList 				= CMiscHelp.GetChildComponent<DMListView>(transform, "rankList");
		rankList.SetEnumInfo(DMListView.Type.Vertical,DMListView.Allign.Min);
					//"您的排名："
		rankNumWord.text 		= CTextHelp.GetInstance().GetText("qualifying_myrank_num", string.Empty);

		//"单局赛（今日实时战绩）"   "双局赛（今日实时战绩）"   "单局赛（昨日结算战绩）"  "双局赛（昨日结算战绩）"	
		rankListDescribe.text 	= string.Format(CTextHelp.GetInstance().GetText("qualifying_now_ranklist_dec", string.Empty), string.Empty);
		childItemDes.text 		= CTextHelp.GetInstance().GetText("", string.Empty);

		classicTapActive.Find("text").GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("qualifying_mode_name_1", string.Empty);
		classicTapDisActive.Find("text").GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("qualifying_mode_name_1", string.Empty);

		bubbleTapActive.Find("text").GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("qualifying_mode_name_0", string.Empty);
		bubbleTapDisActive.Find("text").GetComponent<UILabel>().text = CTextHelp.GetInstance().GetText("qualifying_mode_name_0", string.Empty);

		m_rankNum.text 			= string.Empty;
		//用户名	            经验值	     魅力值                排名
		//"玩家名字             经验值 魅力值          排名"
		childItemDes.text 		= CTextHelp.GetInstance().GetText("qualifying_rank_item_dec", string.Empty);

	}
	
	/// <summary>
	/// 刷新服务器返回的排行榜数据
	/// </summary>
	public void RefreshRankListCallBack()
	{
		// Hides the loading widget and sizes the list to QualifyInfoList, filling each child that
		// has a uiQualifyingRankItem. An empty result shows the no-data picture instead. That
		// picture is not hidden here; ChangeTap and RequestLastOrThisRankList hide it before each
		// request.
		CMiscHelp.SetActive(m_uiloading.gameObject, false);
		if (CQualifyingManager.GetInstance().QualifyInfoList.Count > 0)
        {
			rankList.SetCount(CQualifyingManager.GetInstance().QualifyInfoList.Count);
			for(int i = 0; i < CQualifyingManager.GetInstance().QualifyInfoList.Count; i++)
            {
				Transform tf = rankList.GetChild(i);
				uiQualifyingRankItem ri = tf.GetComponent<uiQualifyingRankItem>();
				if (ri != null)
                {
					ri.SetInfo(CQualifyingManager.GetInstance().QualifyInfoList[i]);
				}
			}
        }
        else
        {
			CMiscHelp.SetActive(noDataPic.gameObject, true);
        }

		// Runs for empty and non-empty results alike, so the rank and description always follow
		// the latest reply.
		SetRankListBaseInfo();
	}

	void OnPressClassicTap()
    {
	    ChangeTap(QualifyingRankType.QualifyingRank_Classic);
    }

    void OnPressBubbleTap()
    {
		ChangeTap(QualifyingRankType.QualifyingRank_Bubble);
    }

    void ChangeTap(QualifyingRankType qt)
    {
        // Both tabs swap the active and inactive tab objects, clear the list and the no-data
        // picture, and request period 0 for the chosen mode.
        qfRType = qt;
		CMiscHelp.SetActive(noDataPic.gameObject, false);
        switch (qt)
        {
            case QualifyingRankType.QualifyingRank_Classic:
				CMiscHelp.SetActive(classicTapActive.gameObject, true);
				CMiscHelp.SetActive(classicTapDisActive.gameObject, false);

				CMiscHelp.SetActive(bubbleTapActive.gameObject, false);
				CMiscHelp.SetActive(bubbleTapDisActive.gameObject, true);

				rankList.DeleteAll();
				CMiscHelp.SetActive(noDataPic.gameObject, false);
				CQualifyingManager.GetInstance().RequestQualifyingRankList((int)qfRType, 0);
                break;
            case QualifyingRankType.QualifyingRank_Bubble:
				CMiscHelp.SetActive(classicTapActive.gameObject, false);
				CMiscHelp.SetActive(classicTapDisActive.gameObject, true);

				CMiscHelp.SetActive(bubbleTapActive.gameObject, true);
				CMiscHelp.SetActive(bubbleTapDisActive.gameObject, false);

				rankList.DeleteAll();
				CMiscHelp.SetActive(noDataPic.gameObject, false);
				CQualifyingManager.GetInstance().RequestQualifyingRankList((int)qfRType, 0);
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// 请求前后两天排行榜信息
	/// </summary>
	public void RequestLastOrThisRankList()
    {
        // The pictures are set from RankListFlag in SetRankListBaseInfo. A list with flag 0 shows
        // the pre picture, so this button requests period 1. A list with any other flag shows the
        // cur picture, so it requests period 0. Each press therefore asks for the list not being
        // shown.
        if (curRankListPic.gameObject.activeSelf)
        {
			rankList.DeleteAll();
			CMiscHelp.SetActive(noDataPic.gameObject, false);
            CQualifyingManager.GetInstance().RequestQualifyingRankList((int)qfRType, 0);
        }
        else
        {
			rankList.DeleteAll();
			CMiscHelp.SetActive(noDataPic.gameObject, false);
            CQualifyingManager.GetInstance().RequestQualifyingRankList((int)qfRType, 1);
        }
    }

	public void SetRankListBaseInfo()
    {
        // With no rank info, the labels keep their current text. A negative MyRankNum shows the
        // "out of rank" text instead of a number.
        if (CQualifyingManager.GetInstance().CurrQualifyRankInfo != null)
        {
            if (CQualifyingManager.GetInstance().CurrQualifyRankInfo.MyRankNum < 0)
            {
				m_rankNum.text = CTextHelp.GetInstance().GetText("qualifying_myrank_out", string.Empty);
            }
            else
            {
				m_rankNum.text = CQualifyingManager.GetInstance().CurrQualifyRankInfo.MyRankNum.ToString();
            }

            if (CQualifyingManager.GetInstance().CurrQualifyRankInfo.RankListFlag == 0)
            {
				rankListDescribe.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_now_ranklist_dec", string.Empty), CQualifyingManager.GetInstance().CurrQualifyRankInfo.RankListDec);
				CMiscHelp.SetActive(preRankListPic.gameObject, true);
				CMiscHelp.SetActive(curRankListPic.gameObject, false);
            }
            else
            {
				rankListDescribe.text = string.Format(CTextHelp.GetInstance().GetText("qualifying_last_ranklist_dec", string.Empty), CQualifyingManager.GetInstance().CurrQualifyRankInfo.RankListDec);
				CMiscHelp.SetActive(preRankListPic.gameObject, false);
				CMiscHelp.SetActive(curRankListPic.gameObject, true);
            }
        }
    }

	/// <summary>
	/// The z component carries a list index, cast to int, for GetRankListTargetInfo, and an unknown
	/// index does nothing. Clicking your own entry opens the card page and sends OnClkMyCard to the
	/// UI camera's object, with no receiver required. For other players, the id and then the name
	/// are pushed for the qualifying menu, and CustomReturnPage is set so returning from it goes
	/// back to the qualifying page.
	/// </summary>
	void ShowRightMenu(Vector3 ve) {
        if (ve == Vector3.zero && (int)ve.z == -1 )
        {
            return;
        }
        QualifyInfo cll = null;
		cll = CQualifyingManager.GetInstance().GetRankListTargetInfo((int)ve.z);
		if (cll == null) return;
		if (cll.UserID == IHelp.GetMainRole().GetUserId()) {
			CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_Card);
			Camera camera = IHelp.GetUICamera();
			GameObject mainObject = camera.gameObject;
			mainObject.SendMessage("OnClkMyCard", mainObject, SendMessageOptions.DontRequireReceiver);
			return;
		}
		CDataArray cd = new CDataArray();
		cd.Push(cll.UserID);
		cd.Push(cll.PlayerName);
		CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_QUALIFYING,MenuLevel.Menu_List_First,cd);
		CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_Qualifying;
	}
}
