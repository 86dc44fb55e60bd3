/*
 * Manages one list row of five day cells. OnPageInit caches the cells box1 to box5 and sets each
 * to vertical slide handling. SetIndex gives the cells consecutive day indices, and GetItem
 * returns a cell by slot; both depend on OnPageInit having run.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using Object = UnityEngine.Object;
using UnityEngine;

public class uiSignInGroup : MonoBehaviour
{
    /// <summary>
    /// Stays null until OnPageInit, so SetIndex and GetItem must come after it.
    /// </summary>
    uiSignInItem[] itemList = null;
    private bool isPageInit = false;

    public void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            itemList = new uiSignInItem[5];
            itemList[0] = transform.Find("box1").GetComponent<uiSignInItem>();
            itemList[1] = transform.Find("box2").GetComponent<uiSignInItem>();
            itemList[2] = transform.Find("box3").GetComponent<uiSignInItem>();
            itemList[3] = transform.Find("box4").GetComponent<uiSignInItem>();
            itemList[4] = transform.Find("box5").GetComponent<uiSignInItem>();

            itemList[0].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
            itemList[1].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
            itemList[2].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
            itemList[3].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
            itemList[4].GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
        }
    }

    public void SetIndex(int index)
    {
        for (int i = 0; i < itemList.Length; ++i)
        {
            // Row 2 gets days 10 to 14, since the row length is 5.
            itemList[i].SetIndex(itemList.Length * index + i);
        }
    }

    public uiSignInItem GetItem(int index)
    {
        // Out-of-range slots return null, which the page checks before animating.
        if (index >= 0 && index < itemList.Length) return itemList[index];
        return null;
    }
}
