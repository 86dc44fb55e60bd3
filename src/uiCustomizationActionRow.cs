/*
 * Holds a left and a right action cell and passes one item to each; OnPageInit must run before
 * SetData, and a null item hides its cell.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Logic;

public class uiCustomizationActionRow : MonoBehaviour
{
    private uiCustomizationActionCell m_CellLeft = null;
    private uiCustomizationActionCell m_CellRight = null;

    public void OnPageInit() 
    {
        m_CellLeft = transform.Find("cellLeft").GetComponent<uiCustomizationActionCell>();
        m_CellRight = transform.Find("cellRight").GetComponent<uiCustomizationActionCell>();
    }

    public void SetData(CustomItem infoL, CustomItem infoR)
    {
        m_CellLeft.SetData(infoL);
        m_CellRight.SetData(infoR);
    }
}
