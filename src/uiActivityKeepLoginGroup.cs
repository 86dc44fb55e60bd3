/*
 * Lays out one list row of five keep-login award cells. The list view reports a row index through
 * the item's indexChanged callback, and SetIndex turns that row index into five consecutive award
 * indices.
 */
using UnityEngine;

public class uiActivityKeepLoginGroup : MonoBehaviour
{
    private uiActivityKeepLoginAwardCell[] itemList;
    private bool isPageInit = false;
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            itemList = new uiActivityKeepLoginAwardCell[5];
            itemList[0] = transform.Find("root/box1").GetComponent<uiActivityKeepLoginAwardCell>();
            itemList[1] = transform.Find("root/box2").GetComponent<uiActivityKeepLoginAwardCell>();
            itemList[2] = transform.Find("root/box3").GetComponent<uiActivityKeepLoginAwardCell>();
            itemList[3] = transform.Find("root/box4").GetComponent<uiActivityKeepLoginAwardCell>();
            itemList[4] = transform.Find("root/box5").GetComponent<uiActivityKeepLoginAwardCell>();
        }
        // The callback is set on every call, outside the one-time guard, so the item always points
        // back to this row.
        transform.GetComponent<DMListViewItem>().indexChanged = IndexChanged;
    }

    void Start()
    {
    }

    void IndexChanged(int _index)
    {
        SetIndex(_index);
    }

    /// <summary>
    /// Cell i of row r receives award index 5 * r + i, so row 2 covers awards 10 to 14. This
    /// matches the five-per-row count used to size the list.
    /// </summary>
    public void SetIndex(int index)
    {
        for (int i = 0; i < itemList.Length; i++)
        {
            itemList[i].SetIndex(itemList.Length * index + i);
        }
    }
    void Update()
    {

    }
}
