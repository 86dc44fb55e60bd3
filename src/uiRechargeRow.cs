/*
 * Holds the left and right product cells of one list row and passes each its unit in SetData.
 * OnPageInit finds the two cells and sets their slide optimizers to vertical.
 */
using UnityEngine;

using ZaldaDor.Framework;
using ZaldaDor.Logic;


using ZaldaDor;

public class uiRechargeRow : MonoBehaviour
{
    private GameObject m_UnitLeft;
    private GameObject m_UnitRight;

    private bool isPageInit = false;
    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_UnitLeft = transform.Find("cellLeft").gameObject;
            m_UnitRight = transform.Find("cellRight").gameObject;

            m_UnitLeft.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
            m_UnitRight.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
        }
    }

    public void SetData(CRechargeUnit lunit, CRechargeUnit runit)
    {
        _InitCell(m_UnitLeft, lunit);
        _InitCell(m_UnitRight, runit);
    }

    /// <summary>
    /// Until OnPageInit has run the cell references are null, so SetData skips both cells. A
    /// missing uiRechargeCell component is skipped the same way.
    /// </summary>
    private void _InitCell(GameObject destUI, CRechargeUnit destData)
    {
        if (null == destUI)
        {
            return;
        }
        uiRechargeCell cell = destUI.GetComponent<uiRechargeCell>();
        if (null != cell)
        {
            cell.SetData(destData);
        }
    }
}
