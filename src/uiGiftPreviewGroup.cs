/*
 * Fills one list row of four item cells, found by child name; when the list assigns the row an
 * index, each cell is given its slot in the current package list.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiGiftPreviewGroup : MonoBehaviour
{
    uiGiftPreviewItemCell Obj1;
    uiGiftPreviewItemCell Obj2;
    uiGiftPreviewItemCell Obj3;
    uiGiftPreviewItemCell Obj4;

    //---------------------初始化UI-------------------------------

    //UI是否初始化
    private bool isPageInit = false;

    //------------------------------------------------------------  

    //初始化UI
    public void OnPageInit()
    {
        if (isPageInit == false)
        {
            isPageInit = true;
            
            Obj1 = CMiscHelp.GetChildComponent<uiGiftPreviewItemCell>(this.transform, "box1");
            Obj2 = CMiscHelp.GetChildComponent<uiGiftPreviewItemCell>(this.transform, "box2");
            Obj3 = CMiscHelp.GetChildComponent<uiGiftPreviewItemCell>(this.transform, "box3");
            Obj4 = CMiscHelp.GetChildComponent<uiGiftPreviewItemCell>(this.transform, "box4");
        }
        // Runs on every OnPageInit call, not only the first, so the list item always reports index
        // changes to this row.
        this.transform.GetComponent<DMListViewItem>().indexChanged = IndexChanged;
    }

	void Start () {
	
	}

    private void IndexChanged(int index)
    {
        SetIndex(index);
    }

    private void SetIndex(int index)
    {
        // Each slot is the row index times the configured per-row count, plus 0 to 3: with 4 per
        // row, row 2 fills items 8, 9, 10 and 11.
        int childItemCount = CMiscConfig.GetInstance().GetInt("GiftPackageChildItemCount", 4);//ListView每个条目里的图片数
        Obj1.SetItemData(childItemCount * index);
        Obj2.SetItemData(childItemCount * index + 1);
        Obj3.SetItemData(childItemCount * index + 2);
        Obj4.SetItemData(childItemCount * index + 3);
    }
}
