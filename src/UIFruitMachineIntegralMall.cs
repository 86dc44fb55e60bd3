/*
 * Shows a points mall page with the player's fruit score and a shop list laid out three items per
 * row. Showing the page turns on a loading node and schedules DelayRequest through the event
 * manager to ask the controller for the shop. The mall data watcher then sizes the list and hides
 * loading once rows are needed. The score label is set on show and refreshed by a watcher on a
 * score model bound to the main role's net property. Hiding restores the chat button, cancels the
 * pending request and releases model and avatar resources.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;

public class UIFruitMachineIntegralMall : IMonoBase
{
    /// <summary>
    /// Row count is the item count divided by this and rounded up: 7 items give ceil(7 / 3.0) = 3
    /// rows.
    /// </summary>
    private const int SHOPLIST_UNIT = 3;//每行最大数

    private UILabel m_currentScore;

    private Transform m_loading; //下载中loading

    private DMListView shopList;

    //--------------------------------------------------------

    public override void OnPageInit()
    {
        CFruitMachineIntegralMallCtrllor.GetInstance().GetMallData().AddWatcher(OnMallListChangedAll);

        shopList = CMiscHelp.GetChildComponent<DMListView>(gameObject.transform, "anchorR/list");

        m_loading = FindTransform("uiRootBoth/AnchorRight/bg/root 1");
        m_currentScore = FindLabel("uiRootBoth/anchorLT/myScoreRoot/score/number");

        BindBtnClk("uiRootBoth/AnchorRight/popularityPrizeBtn", OnClkBtn);
        BindBtnClk("uiRootBoth/AnchorRight/ddBtn", OnClkBtn);

        //--------

        CFruitMachineIntegralMallCtrllor.GetInstance().GetMyScore().Bind(IHelp.GetMainRole().GetNetProperty());
        // The score model is bound to the main role's net property here and unbound with null in
        // OnDestroy.
        CFruitMachineIntegralMallCtrllor.GetInstance().GetMyScore().AddWatcher(OnChangeMyScore);
    }

    //--------------------------------------------------------

    public override void OnDestroy()
    {
        base.OnDestroy();
        CFruitMachineIntegralMallCtrllor.GetInstance().GetMallData().RemoveWatcher(OnMallListChangedAll);
        CFruitMachineIntegralMallCtrllor.GetInstance().GetMyScore().Bind(null);
        CFruitMachineIntegralMallCtrllor.GetInstance().GetMyScore().RemoveWatcher(OnChangeMyScore);
    }

    //--------------------------------------------------------

    public override void OnPageShow()
    {
        CChatManager.GetInstance().SetOpenChatBtnVisible(false);//聊天按钮隐藏

        CMiscHelp.SetActive(m_loading, true);

        // OnPageHide stops this event, so hiding before it fires sends no request.
        IHelp.GetEventManager().Push(1f, 0f, DelayRequest);

        long lMyScore = IHelp.GetMainRole().GetNetProperty().GetLong("FruitScore", 0L);
        // Set directly on show, since the watcher only updates the label on later changes.
        m_currentScore.text = CMiscHelp.ToCacheFormatFull(lMyScore);

        //查看当下角色绑定的套装ID，有则穿上
        int _firstSuitId = IHelp.GetMainRole().GetNetProperty().GetInt("SuitId", 0);
        // Only a positive suit id is worn; 0 leaves the role as it is.
        if (_firstSuitId > 0)
        {
            IHelp.GetMainRole().WearSuit(_firstSuitId);
        }

    }

    //--------------------------------------------------------

    private void OnMallListChangedAll(IEventBase evt)
    {
        IDataEvent e = (IDataEvent)evt;
        CDataModelList tListSouce = (CDataModelList)e.DataModel;

        if (shopList != null)
        {
            // The float cast matters: integer division 7 / 3 would give 2 and drop the last
            // partial row.
            int fCount = Mathf.CeilToInt(tListSouce.GetCount() / (float)SHOPLIST_UNIT);

            //这里发觉首次会进入2次,第一次的时候数据还没有传过来
            if (shopList.GetCount() < fCount)
            {
                // The list only grows here; a count needing the same or fewer rows changes
                // nothing. Loading hides only when at least one row is needed, so an empty shop
                // keeps it visible until the page hides.
                if (fCount > 0) { CMiscHelp.SetActive(m_loading, false); }
                // Called without a prefab path, unlike the history lists.
                shopList.SetCount(fCount);
            }
        }
    }

    private void OnChangeMyScore(IEventBase evt)
    {
        long _score = IHelp.GetMainRole().GetNetProperty().GetLong("FruitScore", 0L);
        m_currentScore.text = CMiscHelp.ToCacheFormatFull(_score);
    }

    //--------------------------------------------------------

    public override void OnPageHide()
    {
        CChatManager.GetInstance().SetOpenChatBtnVisible(true);//聊天按钮显示

        CMiscHelp.SetActive(m_loading, false);

        // Cancels DelayRequest if it has not fired yet.
        IHelp.GetEventManager().StopEvent(DelayRequest);

        // Restores the main role and frees item icons and avatar resources used while the page was
        // shown.
        shopModel.GetInstance().ResumeMainRole();

        IResHelp.ClearAllModelItemIcon();

        //集中清理本页签所使用的item资源
        IResHelp.ClearAllAvatarResource();
        shopModel.GetInstance().ClearUnUsedList();

        //切换待机动画名称和主角朝向:还原默认状态
        ZaldaDor.IHelp.GetMainRole().ResetIdleAnim();
    }

    //--------------------------------------------------------

    private void DelayRequest(bool firstCall, float fTimeDelta, int userData)
    {
        CFruitMachineIntegralMallCtrllor.GetInstance().RequestFruitMachineShop();
    }

    //--------------------------------------------------------

    private void OnClkBtn(GameObject go)
    {
        if (null == go)
        {
            return;
        }

        // Dispatch is by node name, so the button names in the prefab must match these cases.
        switch (go.name)
        {
            case "popularityPrizeBtn"://大奖

                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FruiMachinePopAward);
                break;

            case "ddBtn":
                CWndController.GetInstance().ShowUI(enumPersonPage.PersonPage_FruiMachineMyOrder);
                break;
        }
    }
}
