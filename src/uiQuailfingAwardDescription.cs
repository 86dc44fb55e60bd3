/*
 * Lays out the reward description window: an instruction label above a vertical list of up to 20
 * reward rows, then a scroll limit. OnPageInit runs only once, guarded by isPageInit. It caches
 * the children, hides every row and attaches a QuailfingAwardItem to rows Item0 to Item19, 100
 * units apart. Start calls OnInit, which needs OnPageInit to have run already. OnInit fills the
 * rows from config, moves the label below them and sets the scroll maximum.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;


public class uiQuailfingAwardDescription : MonoBehaviour
{
    UILabel m_label_Instruction = null;
    List<QuailfingAwardItem> m_listItemsArray;
    Transform m_listRoot = null;
    Transform m_scrollRoot = null;
    bool isPageInit = false;

    void Start()
    {
        OnInit();       
    } 

    public void OnPageInit()
    {
        if (isPageInit) return; 
        isPageInit = true;
        
        m_listItemsArray = new List<QuailfingAwardItem>();

        m_label_Instruction = transform.Find("uiRootMin/Wnd/Label_Instruction").GetComponent<UILabel>();
        m_label_Instruction.transform.localPosition = new Vector3(-260f, 120f, -1.5f);

        m_listRoot = transform.Find("uiRootMin/Wnd/ItemList");
        m_listRoot.transform.localPosition = new Vector3(0f, 75f, 0f);

        m_scrollRoot = transform.Find("uiRootMin");

        int itemCount = 20;
        foreach (Transform item in m_listRoot)
            item.gameObject.SetActive(false);


        for (int i = 0; i < itemCount; ++i)
        {
            // Rows named Item0 to Item19 must exist under ItemList.
            var cell = m_listRoot.FindChild("Item" + i).gameObject.AddComponent<QuailfingAwardItem>();
            m_listItemsArray.Add(cell);
            cell.transform.localPosition = Vector3.down * 100f * i;
        }
    }

    public void OnInit()
    {
        float maxValue = 0f;
        string text = QualifyingCfgManager.GetInstance().WndContext;
        m_label_Instruction.text = text;

        var spacingX = m_label_Instruction.spacingX;
        var spacingY = m_label_Instruction.spacingY;
        var lineWidth = m_label_Instruction.lineWidth;
        var localScaleY = m_label_Instruction.transform.localScale.y;
        var localScaleX = m_label_Instruction.transform.localScale.x;

        // Estimates the label's line count. For example, 50 characters with scale x 20, spacing 2
        // and line width 400 gives 50*22/400 = 2.75, rounded up to 3, plus one spare line, so 4
        // lines.
        int count = (int)Mathf.Ceil(text.Length * (localScaleX + spacingX) / (float)lineWidth) + 1;
        float height = (localScaleY + spacingY) * count;

        var datas = QualifyingCfgManager.GetInstance().GetItemDataList();

        // Rows beyond the config data, or beyond the 20 cached rows, stay hidden.
        for (int i = 0, max = Mathf.Min(m_listItemsArray.Count, datas.Count); i < max; ++i)
        {
            // The 100 units per row match the row spacing set in OnPageInit.
            maxValue += 100f;
            m_listItemsArray[i].gameObject.SetActive(true);
            m_listItemsArray[i].OnInit(datas[i]);
        }

        maxValue += spacingY;
        maxValue += localScaleY;
        // The label moves down by the filled rows plus one line, starting from the position set in
        // OnPageInit.
        m_label_Instruction.transform.localPosition += Vector3.down * maxValue;
        maxValue += height;
        maxValue += localScaleY;

        Vector4 range = m_scrollRoot.GetComponent<UIPanel>().clipRange;
        // Subtracts half of the panel's clip height, which is the w component of the clip range.
        maxValue -= range.w * 0.5f;

        m_scrollRoot.GetComponent<DMScrollWnd>().m_fMax = maxValue;
    }
}
