/*
 * Shows up to two shop entries side by side in one row: OnPageInit looks up the WP1 and WP2 child
 * objects once. Init then passes each non-null entry to that slot's ContriShopCellItem and hides a
 * slot whose entry is null. OnPageInit must run before Init.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class ContriShopCell : MonoBehaviour 
{
    private GameObject mCell1;
    private GameObject mCell2;

    private bool mIsPageInit = false;

    public void OnPageInit()
    {
        if (mIsPageInit)
        {
            return;
        }

        mIsPageInit = true;
        mCell1 = transform.Find("WP1").gameObject;
        mCell2 = transform.Find("WP2").gameObject;
    }

    public void Init(ContriShopItemData data1, ContriShopItemData data2)
    {
        if (data1 != null)
        {
            mCell1.SetActive(true);
            mCell1.GetComponent<ContriShopCellItem>().Init(data1);
        }
        else
        {
            mCell1.SetActive(false);
        }

        if (data2 != null)
        {
            mCell2.SetActive(true);
            mCell2.GetComponent<ContriShopCellItem>().Init(data2);
        }
        else
        {
            mCell2.SetActive(false);
        }
    }
}
