/*
 * Keeps one shared store for the contribution shop. It holds a list of item entries merged by id,
 * the player's contribution value and a count. Display calls are forwarded to a uiContriShop
 * window that is created on first use, and list and purchase requests are sent as CDataArray
 * messages. SetPreData should run before the window is first built, because the stored count and
 * contribution are handed to the window only when it is created.
 */
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Logic;
using UnityEngine;

public class ContriShopManager
{
    private bool mDataChanged;
    private List<ContriShopItemData> mList;
    private int mCon;
    private int mCount;
    private uiContriShop mUIContriShop;
    private static ContriShopManager s_Instance;

    /// <summary>
    /// Creates the instance on first call; the constructor is private, so all access goes through
    /// here.
    /// </summary>
    public static ContriShopManager GetInstance()
    {
        if (s_Instance != null)
        {
            return s_Instance;
        }
        s_Instance = new ContriShopManager();
        return s_Instance;
    }

    public void ShowDetail(int id)
    {
        ContriShopInstance.ShowDetail(id);
    }

    public void ShowBuy(int id, int num, string iconpath, string name, int contri)
    {
        ContriShopInstance.ShowBuy(id, num, iconpath, name, contri);
    }

    private ContriShopManager()
    {
        mList = new List<ContriShopItemData>();
    }

    public bool Changed
    {
        get
        {
            return mDataChanged;
        }
        set
        {
            mDataChanged = true;
        }
    }

    /// <summary>
    /// Upserts by id. When an entry with the same id exists, only its leftNum is replaced and the
    /// stored entry keeps its other fields. Otherwise the passed object itself is appended, so
    /// later changes made to it show up in the list.
    /// </summary>
    public void SetData(ContriShopItemData data)
    {
        bool flage = false;
        for (int i = 0; i < mList.Count; i++)
        {
            if (mList[i].id == data.id)
            {
                flage = true;
                mList[i].leftNum = data.leftNum;
                break;
            }
        }

        if (!flage)
        {
            mList.Add(data);
        }
    }

    public void SetPreData(int count, int con)
    {
        mCon = con;
        mCount = count;
    }

    /// <summary>
    /// Returns null instead of throwing when index is at or past the end of the list.
    /// </summary>
    public ContriShopItemData GetData(int index)
    {
        if (mList.Count > index)
        {
            return mList[index];
        }

        return null;
    }

    public int GetCount()
    {
        return mList.Count;
    }

    public void Refresh()
    {
        ContriShopInstance.Refresh();
    }

    public void RequestNewData(int beginIndex, int endIndex)
    {
        CDataArray sendData = new CDataArray();
        sendData.Push(1155);
        sendData.Push(beginIndex);
        sendData.Push(endIndex);
        sendData.Flush();
    }

    /// <summary>
    /// Buys a single unit: the same message as the two-argument overload with num fixed at 1.
    /// </summary>
    public void RequestBuy(int id)
    {
        CDataArray sendData = new CDataArray();
        sendData.Push(1156);
        sendData.Push(id);
        sendData.Push(1);
        sendData.Flush();
    }

    public void RequestBuy(int id, int num)
    {
        CDataArray sendData = new CDataArray();
        sendData.Push(1156);
        sendData.Push(id);
        sendData.Push(num);
        sendData.Flush();
    }

    public int MyContri
    {
        get
        {
            return mCon;
        }

        set
        {
            mCon = value;
        }
    }

    public int Count
    {
        get
        {
            return mCount;
        }
    }

    /// <summary>
    /// Builds the window on first access and passes it the stored count and contribution. If window
    /// creation returns null, null is returned and the next access tries again.
    /// </summary>
    public uiContriShop ContriShopInstance
    {
        get
        {
            if (null == mUIContriShop)
            {
                GameObject go = CWndController.GetInstance().CreateDelayBindWnd(enumPersonPage.PersonPage_ContriShop);
                if (null != go)
                {
                    mUIContriShop = go.GetComponent<uiContriShop>();
                    mUIContriShop.SetPreData(mCount, mCon);
                }
            }
            return mUIContriShop;
        }

        set
        {
            mUIContriShop = value;
        }
    }
}
