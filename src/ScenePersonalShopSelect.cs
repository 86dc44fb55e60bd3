/*
 * Sets up a list of ten shop filter buttons and highlights the one that is clicked. Awake finds
 * the list view. Start sizes the list, then for each button sets its label and routes its click
 * message to OnBtnItemClick on this object.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;

public class ScenePersonalShopSelect : MonoBehaviour
{
    private DMListView selectBtnList;

    private bool isPageInit;

    void Awake()
    {
        OnPageInit();
    }

    void Start()
    {
        OnPageShow();
    }

    #region 页面初始化，显示相关
    void OnPageInit()
    {
        if (isPageInit)
        {
            return;
        }

        if (selectBtnList == null)
        {
            selectBtnList = transform.GetComponent<DMListView>();
        }
    }

    void OnPageShow()
    {
        // Must come before InitSelectBt, which loops over GetCount.
        selectBtnList.SetCount(10);
        InitSelectBt();
    }

    void InitSelectBt()
    {
        DisActiveAllBt();
        int btnCnt = selectBtnList.GetCount();
        for (int i = 0; i < btnCnt; i++)
        {
            UILabel btnTextLabel = CMiscHelp.GetChildComponent<UILabel>(selectBtnList.GetChild(i), "Button/Wnd_Shop_LabelItem_001");
            if (btnTextLabel != null)
            {
                // The label text comes from the key ShopSelectBtn_ plus the button index, such as
                // ShopSelectBtn_3.
                btnTextLabel.text = CTextHelp.GetInstance().GetText("ShopSelectBtn_" + i, string.Empty);    
            }

            UIButtonMessage btnMessage = selectBtnList.GetChild(i).GetComponent<UIButtonMessage>();
            if (btnMessage != null)
            {
                btnMessage.target = gameObject;
                // A function name already set on the button is kept.
                if (string.IsNullOrEmpty(btnMessage.functionName))
                {
                    btnMessage.functionName = "OnBtnItemClick";
                }
            }
        }
    }

    public void DisActiveAllBt()
    {
        int btnCnt = selectBtnList.GetCount();
        for (int i = 0; i < btnCnt; i++)
        {
            Transform bgTransform = CMiscHelp.GetChildComponent<Transform>(selectBtnList.GetChild(i), "Button/ActiveRoot");
            CMiscHelp.SetActive(bgTransform, false);
        }
    }
    #endregion

    void OnBtnItemClick(GameObject go)
    {
        // 先隐藏所有的active
        DisActiveAllBt();
        int idx = -1;
        if (go != null)
        {
            // 显示自己的active
            Transform bgTransform = CMiscHelp.GetChildComponent<Transform>(go.transform, "Button/ActiveRoot");
            CMiscHelp.SetActive(bgTransform, true);
            // The button index is parsed from its name with "item" removed, so "item3" gives 3.
            // When go is null, idx stays -1.
            CMiscHelp.ToInt(go.name.Replace("item", string.Empty), ref idx);
        }
    }

    void Update()
    {
    }
}
