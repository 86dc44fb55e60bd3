/*
 * Drives the shop's vertical list for the active page. ChangeList clears the list and asks the
 * shop manager for data, Update builds one row per three items once that data is there, and
 * OnScrollPosChanged asks for further pages as the view scrolls. The active page is kept in a
 * static field that the item-group rows read when they are re-indexed. OnPageInit must run first,
 * since it finds the list view and the empty-state object that the other methods use.
 */
using UnityEngine;
using ZaldaDor.Logic;

public class ScenePersonalShopList : MonoBehaviour
{
    private int m_tickLabor = 2;
	private DMListView m_ListView;
	private GameObject m_kong;

	/// <summary>
	/// Static so that each row's IndexChanged can read it without a reference to this list.
	/// </summary>
	public static int m_CurActivePage;

	private int m_mainType;

    private bool isPageInit;
    private int currentSetRowNum;//当前列表的数量


    #region 页面初始化相关
    public void OnPageInit()
    {
        if (isPageInit)
        {
            return;
        }

        isPageInit = true;
        if (m_ListView == null)
        {
            m_ListView = transform.parent.Find("PanelListView").GetComponent<DMListView>();
        }

        currentSetRowNum = 0;
        m_kong = ZaldaDor.Framework.Misc.CMiscHelp.GetChildGameObject(transform.parent.parent.parent, "Panel/uiRootMin/anchorRight/Shared/kong");

        m_ListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min, DMListView.ShowCondition.WhenDragging);
       
        m_CurActivePage = 0;

        m_mainType = 0;
    }

    #endregion


	public int mainType
	{
		get
		{
			return m_mainType;
		}

		set
		{
			m_mainType = value;
		}
	}


	/// <summary>
	/// 从外部切换
	/// </summary>
	/// <param name="nPageIndex">N页面索引.</param>
	/// <param name="bInit">If set to <c>true</c> b初始化.</param>
	public void ChangeList(int nPageIndex,bool bInit)
	{
		m_CurActivePage = nPageIndex;

		// 删除所有
		m_ListView.DeleteAll();

		CShopManager shop = CShopManager.GetInstance();
		shop.SubType = m_CurActivePage;
		shop.SetActiveItem(-1);

		ZaldaDor.Logic.ShopBrandRegion brand = ZaldaDor.Logic.ShopBrandRegion.GetInstance();
		brand.IsNeedFreshUI = true;

		bool bMale = shopModel.GetInstance().IsActiveMale();

		//玩家商店
		if (m_CurActivePage == (int)enumShopClothingType.enumShopClothingType_activity)
		{
			shop.SendRequestActivityStoreItem(bMale);	
		}else
		{
			
			int nCurCnt = 0;
			int nAllCnt = 0;
			shop.GetItemGroupState(ref nCurCnt, ref nAllCnt, m_CurActivePage, bMale);
			if (0 > nAllCnt)
			{
				// 请求
				shop.SendRequestNextPageInfoToServer(m_CurActivePage,bMale);
			}
		}

    }

    void Update()
    {
        //临时用来标志，2帧后再去刷新item，1帧时相关数据有可能还没获取到
        if (0 < m_tickLabor)
        {
            m_tickLabor--;
            return;
        }

        int nCurCnt = 0;
        int nAllcnt = 0;

		CShopManager.GetInstance()
			.GetItemGroupState(ref nCurCnt, ref nAllcnt, m_CurActivePage,shopModel.GetInstance().IsActiveMale());



		bool bHasSpce = false;

		// With no items, the empty-state object is shown and the list is left as it is.
		if (0 >= nAllcnt && !bHasSpce)
        {
			m_kong.SetActive(true);
            return;
        }

		m_kong.SetActive(false);

		int activeCnt = m_ListView.GetCount();
		// Rows of three, rounded up: 7 items give 6/3+1 = 3 rows, and 6 items give 5/3+1 = 2 rows.
		int groupCnt = (nAllcnt - 1) / 3 + 1;
		if (bHasSpce)
		{
			groupCnt++;
		}

		// Rows are regenerated only when the row count changes or the list is empty, such as after
		// ChangeList, not on every frame.
		if (currentSetRowNum == groupCnt && activeCnt > 0)
		{
			return;
		}
		
        //设置可以相应函数
		m_ListView.isCommonItemList = true;
        currentSetRowNum = groupCnt;
		m_ListView.GenerateItemList(groupCnt);

    }

	void OnScrollPosChanged(float fValue)
	{
		bool bMale = shopModel.GetInstance().IsActiveMale();
		
		int nCurCnt = 0;
		int nAllCnt = 0;
		
		CShopManager.GetInstance().GetItemGroupState(ref nCurCnt, ref nAllCnt, m_CurActivePage, bMale);
		if (0 >= nAllCnt)
		{
			return;
		}

		// The next page is requested once the items received no longer reach one page past the
		// scrolled point. At fValue 0.5 with 40 items, that threshold is 20 plus
		// SHOP_ITEM_COUNT_ONE_PAGE.
		int totalRow = Mathf.CeilToInt(fValue * nAllCnt) + CShopManager.SHOP_ITEM_COUNT_ONE_PAGE;
		int receiveNum = CShopManager.GetInstance ().GetItemGroupSendCount(m_CurActivePage, bMale);
		if( receiveNum <= totalRow)
		{
			//  请求
			CShopManager.GetInstance().SendRequestNextPageInfoToServer(m_CurActivePage, bMale);
		}
	}
}
