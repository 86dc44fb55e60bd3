/*
 * Holds client-side state for the wish fountain draw and the legend item list in one lazily
 * created instance. Requests go to the server as CDataArray messages. Replies come back through
 * FreshData, OnFreshPrize and AddLegendItemData. FreshData swaps in new draw data and raises a
 * changed flag, which callers read with IfChangedData and clear with SetChanged.
 */
using System;

using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;

namespace ZaldaDor.Logic
{

// 抽奖数据
public class CDrawItemData
{
    public int goldTotal;
    public int freeGoldNum;
    public int goldCDTime;

    public int diamondTotal;
    public int freeDiamondNum;
    public int diamondCDTime;

    public int diamondTotalPrice;
    public int diamondDiscount;

    /// <summary>
    /// Counts and cooldowns start at 0, and the diamond price and discount start at fixed defaults
    /// until FreshData swaps in a new object.
    /// </summary>
    public CDrawItemData()
    {
        goldTotal = 0;
        freeGoldNum = 0;
        goldCDTime = 0;
        diamondTotal = 0;
        freeDiamondNum = 0;
        diamondCDTime = 0;
        diamondTotalPrice = 1800;
        diamondDiscount = 10;
    }
}

public class ItemData
{
    public int nItemID;
    public int nNum;
    public int nValid;
    public int nLevel;
    public ItemData()
    {
        nItemID = 0;
        nNum = 0;
        nValid = 0;
        nLevel = 0;
    }
}

public class CWishFountainMgr 
{

    public static CWishFountainMgr GetInstance()
    {
        if (s_Instance != null) return s_Instance;
        s_Instance = new CWishFountainMgr();
        return s_Instance;
    }


    public void OnRequestDrawInitData()
    {
        CDataArray data_list = new CDataArray();
        data_list.Push((int)DataProtoType.net_query_draw_data);
        data_list.Flush();
    }

    /// <summary>
    /// Sends a draw only when bConfirmed is true. It forwards the first two ints of userData, with
    /// 0 passed to GetInt as the fallback.
    /// </summary>
    public void OnGetDrawAward(bool bConfirmed, CDataArray userData)
    {
        if (true == bConfirmed)
        {
            CDataArray data_list = new CDataArray();
            data_list.Push((int)DataProtoType.net_start_draw);
            data_list.Push(userData.GetInt(0, 0));
            data_list.Push(userData.GetInt(1, 0));
            data_list.Flush();
        }
    }

    public void FreshData(CDrawItemData itemData)
    {
        m_drawData = itemData;
        m_bIfChanged = true;
    }


    /// <summary>
    /// Reads the item id from slot 1 and the cost type from slot 3. Cost type 2 checks the balance
    /// instead of opening the window: item 1 reads GCash as gold, item 2 reads DCash as diamond,
    /// and any other item checks diamond with 0. The amount passed is the balance plus one, so
    /// GCash 500 gives 501.
    /// </summary>
    public void OnFreshPrize(CDataArray msg)
    {
        int itemId = msg.GetInt(1, 0);
        int costMoneyType = msg.GetInt(3, 0);
        if (costMoneyType == 2)
        {
            long moneyNum = 0;
            if (itemId == 2)
            {
                moneyNum = IHelp.GetMainRole().GetNetProperty().GetInt("DCash", 0);
            }
            else if (itemId == 1)
            {
                moneyNum = IHelp.GetMainRole().GetNetProperty().GetLong("GCash", 0L);
            }

            CurrencyGetManager.CheckCurrencyState((itemId == 1 ? enumCurrencyType.GOLD : enumCurrencyType.DIAMOND), moneyNum + 1);
            return;
        }

        GameObject go = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_Wish);
        if (go == null)
            return;

        WishFountainWnd script = go.transform.GetComponent<WishFountainWnd>();
        if (script != null)
        {
            script.OnFreshRewardData(msg);
        }
    }

    public bool IfChangedData()
    {
        return m_bIfChanged;
    }

    public void SetChanged(bool b)
    {
        m_bIfChanged = b;
    }

    public CDrawItemData GetDrawData()
    {
        return m_drawData;
    }


    // 请求传奇道具数据
    public void RequestLegendItemData()
    {
        // Skips the request while any legend item is stored; the list is created in the
        // constructor, so it is never null here.
        if (null != m_DisplayData && 0 < m_DisplayData.Count)
        {
            return;
        }

        CDataArray data_list = new CDataArray();
        data_list.Push((int)DataProtoType.net_query_legend_item_data);
        data_list.Flush();
    }

    public bool LegendItemDataReady
    {
        get;
        set;
    }

    public bool IsLegendItemTimesChanged
    { get; set; }

    // 增加兑换列表上的兑换项目
    public void AddLegendItemData(ItemData data)
    {
        // Appends without checking for duplicates.
        if (null != m_DisplayData)
        {
            m_DisplayData.Add(data);
        }
    }

    // 获取物品总数
    public int GetLegendItemCount()
    {
        if (null == m_DisplayData)
        {
            return 0;
        }

        return m_DisplayData.Count;
    }

    // 获取一个物品类型
    public ItemData GetLegendItem(int index)
    {
        // A negative or out-of-range index returns null instead of throwing.
        if (null == m_DisplayData || index < 0 || index >= m_DisplayData.Count)
        {
            return null;
        }

        return m_DisplayData[index];
    }

    /// <summary>
    /// The private constructor leaves GetInstance as the only way to get an instance.
    /// LegendItemDataReady starts false and changes only through its setter.
    /// </summary>
    CWishFountainMgr()
    {
        m_bIfChanged = false;
        m_drawData = new CDrawItemData();
        m_DisplayData = new List<ItemData>();
        LegendItemDataReady = false;
    }

    static CWishFountainMgr s_Instance;
    bool  m_bIfChanged;
    CDrawItemData m_drawData;
    List<ItemData> m_DisplayData;
}

}
