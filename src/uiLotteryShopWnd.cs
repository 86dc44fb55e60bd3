/*
 * Exchange shop window with two tabs over one horizontal list. Update refills the list from the
 * current tab's shop data when its _bChange flag is set, then clears the flag. Tab clicks switch
 * m_curType and raise that flag, so the next Update redraws the list. On every frame Update also
 * refreshes both tabs' currency counts. OnPageShow requests fresh shop data and opens tab A.
 */
using System;
using UnityEngine;
using ZaldaDor.Logic;

public class uiLotteryShopWnd : IMonoBase
{
    DMListView                  m_List;
    UISprite                    m_AShopBg;
    UILabel                     m_AShopCount;
    UISprite                    m_BShopBg;
    UILabel                     m_BShopCount;
    int                         m_curType;

    public override void OnPageInit()
    {
        m_curType = 0;
        // Registering for F_UPDATE is what makes the Update override run each frame.
        CMonoManager.AddFrame(EMonoFrame.F_UPDATE, this);
        m_List                                      = transform.Find("BAO/List").GetComponent<DMListView>();
        m_List.SetEnumInfo(DMListView.Type.Horizontal, DMListView.Allign.Min);
        m_AShopBg                                   = transform.Find("uiRootMin/neirong/yeqian/bgbtm 3").GetComponent<UISprite>();
        m_AShopCount                                = transform.Find("uiRootMin/neirong/yeqian/count").GetComponent<UILabel>();
        m_BShopBg                                   = transform.Find("uiRootMin/neirong/yeqian 1/bgbtm 3").GetComponent<UISprite>();
        m_BShopCount                                = transform.Find("uiRootMin/neirong/yeqian 1/count").GetComponent<UILabel>();
        BindBtnClk("uiRootMin/neirong/yeqian", OnBtnAClick);
        BindBtnClk("uiRootMin/neirong/yeqian 1", OnBtnBClick);
        BindBtnClk("uiRootBoth/bk", OnClkClose);
    }

    public override void OnPageShow()
    {
        CLotteryNew.GetInstance().RequestLotteryShopData();
        OnBtnAClick(null);
    }

    /// <summary>
    /// The list is rebuilt only when the current tab's _bChange is set, not on every frame. Null
    /// entries keep their previous cell contents.
    /// </summary>
    public override void Update()
    {
        if (CLotteryNew.GetInstance().GetShopData(m_curType)._bChange == true)
        {
            CLotteryNew.CLotteryShopData data   = CLotteryNew.GetInstance().GetShopData(m_curType);
            m_List.SetCount(data._count);
            for (int i = 0; i < data._count; ++i)
            {
                CLotteryNew.ClotteryShopItem item  = data._dataList[i];
                if (null != item)
                {
                    m_List.GetChild(i).GetComponent<uiLotteryShopItem>().SetItemData(item);
                }
            }
            data._bChange   = false;
        }

        // Tab A corresponds to shop type 1 and tab B to type 0, both for the list and for these
        // counts.
        m_AShopCount.text                           = "X" + CLotteryNew.GetInstance().GetShopData(1)._diamond;
        m_BShopCount.text                           = "X" + CLotteryNew.GetInstance().GetShopData(0)._diamond;
    }

    void OnBtnAClick(GameObject go)
    {
        m_curType       = 1;
        m_AShopBg.spriteName                        = "label1A";
        m_BShopBg.spriteName                        = "label2B";
        CLotteryNew.GetInstance().GetShopData(m_curType)._bChange      = true;
    }

    void OnBtnBClick(GameObject go)
    {
        m_curType       = 0;
        m_AShopBg.spriteName                        = "label1B";
        m_BShopBg.spriteName                        = "label2A";
        CLotteryNew.GetInstance().GetShopData(m_curType)._bChange      = true;
    }

    void OnClkClose(GameObject go)
    {
        // Closing is blocked while the draw state is past Waiting (the wheel is turning or ending).
        if (CLotteryNew.enumLotteryState.enumLotteryState_Waiting < CLotteryNew.GetInstance().curState)
        {
            return;
        }
        Camera cam = ZaldaDor.CRoot.GetInstance().GetCamera().GetUICamera();
        if (null != cam)
        {
            // DontRequireReceiver keeps the message from raising an error when no component on the
            // UI camera handles "Return2MainPage".
            cam.gameObject.SendMessage("Return2MainPage", SendMessageOptions.DontRequireReceiver);
        }
    }
}
