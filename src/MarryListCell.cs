/*
 * Drives one list row that holds up to three room slots, the children room0, room1 and room2, each
 * carrying a MarryListCellItem. OnPageInit has to run before any other call, because every other
 * method uses the three cached slot objects. Init hands each non-null data entry to its slot and
 * hides the slots that get null. SetClicked and HideAll then toggle the buttons of the three slot
 * items together, so at most one slot shows its buttons.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class MarryListCell : MonoBehaviour
{
    /// <summary>
    /// Slot objects, cached by OnPageInit, in the same order as mData1 to mData3.
    /// </summary>
    GameObject mCell1;
    GameObject mCell2;
    GameObject mCell3;

    /// <summary>
    /// The data last passed to Init for each slot. UpdateCellData reads it to decide which slots to
    /// hide.
    /// </summary>
    MarryListItemData mData1 = null;
    MarryListItemData mData2 = null;
    MarryListItemData mData3 = null;

    public void OnPageInit()
    {
        mCell1 = transform.Find("room0").gameObject;
        mCell2 = transform.Find("room1").gameObject;
        mCell3 = transform.Find("room2").gameObject;
    }

    /// <summary>
    /// A null entry hides its cell; a cell with data is shown (again).
    /// </summary>
    public void Init(MarryListItemData data1, MarryListItemData data2, MarryListItemData data3)
    {
        mData1 = data1;
        mData2 = data2;
        mData3 = data3;

        if (data1 != null)
        {
            mCell1.SetActive(true);
            mCell1.GetComponent<MarryListCellItem>().Init(data1);
        }
        else
        {
            mCell1.SetActive(false);
        }
        if (data2 != null)
        {
            mCell2.SetActive(true);
            mCell2.GetComponent<MarryListCellItem>().Init(data2);
        }
        else
        {
            mCell2.SetActive(false);
        }
        if (data3 != null)
        {
            mCell3.SetActive(true);
            mCell3.GetComponent<MarryListCellItem>().Init(data3);
        }
        else
        {
            mCell3.SetActive(false);
        }
    }

    /// <summary>
    /// Only hides slots whose stored data is null. It never re-shows a slot, so reactivating a
    /// filled slot needs Init.
    /// </summary>
    public void UpdateCellData()
    {
        if (mData1 == null)
        {
            mCell1.SetActive(false);
        }
        if (mData2 == null)
        {
            mCell2.SetActive(false);
        }
        if (mData3 == null)
        {
            mCell3.SetActive(false);
        }
    }

    /// <summary>
    /// Any index other than 0 or 1 selects the third slot. For example, 2 and also -1 both show the
    /// buttons of room2.
    /// </summary>
    public void SetClicked(int slotIndex)
    {
        if (slotIndex == 0)
        {
            mCell1.GetComponent<MarryListCellItem>().ShowBtn();
            mCell2.GetComponent<MarryListCellItem>().HideAllBtns();
            mCell3.GetComponent<MarryListCellItem>().HideAllBtns();
        }
        else if (slotIndex == 1)
        {
            mCell1.GetComponent<MarryListCellItem>().HideAllBtns();
            mCell2.GetComponent<MarryListCellItem>().ShowBtn();
            mCell3.GetComponent<MarryListCellItem>().HideAllBtns();
        }
        else
        {
            mCell1.GetComponent<MarryListCellItem>().HideAllBtns();
            mCell2.GetComponent<MarryListCellItem>().HideAllBtns();
            mCell3.GetComponent<MarryListCellItem>().ShowBtn();
        }
    }

    /// <summary>
    /// Clears the selection in all three slots. HideAllBtns also resets each item's clicked flag,
    /// so the next tap on any slot selects it again.
    /// </summary>
    public void HideAll()
    {
        mCell1.GetComponent<MarryListCellItem>().HideAllBtns();
        mCell2.GetComponent<MarryListCellItem>().HideAllBtns();
        mCell3.GetComponent<MarryListCellItem>().HideAllBtns();
    }


    void Start()
    {
    }

    void Update()
    {
    }
}
