/*
 * Shows a titled list of tips taken from PageTipsManager's InformationContainer. OnPageInit sets
 * the list to vertical, caches the title and binds the close button. OnPageShow sizes the list to
 * the tip count and writes each tip into its row's child "label". Closing asks the manager to hide
 * the window and deletes all rows.
 */
using UnityEngine;
using ZaldaDor.Logic;

public class uiPageTips : IMonoBase
{
    DMListView mDMListView;

    UILabel titleLabel;

    public override void OnPageInit()
    {
        mDMListView = transform.Find("PanelList").GetComponent<DMListView>();
        mDMListView.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
        titleLabel = transform.Find("uiRootMin/root/AwardDescription/title").GetComponent<UILabel>();
        BindBtnClk("uiRootMin/root/AwardDescription/closebutton", ClkOnCloseBtn);
    }

    public override void OnPageShow()
    {
        PageTipsData tipsData = PageTipsManager.GetInstance().InformationContainer;
        if(tipsData == null)
        {
            // With no data, the previous title and rows stay as they were.
            return;
        }
        titleLabel.text = tipsData.title;
        int tipCount = tipsData.tipContent.Count;
        mDMListView.SetCount(tipCount);
        for(int i = 0 ; i < tipCount; i++)
        {
            mDMListView.GetChild(i).FindChild("label").GetComponent<UILabel>().text = tipsData.tipContent[i];
        }
    }

    void ClkOnCloseBtn(GameObject go)
    {
        PageTipsManager.GetInstance().HideTipWnd();
        mDMListView.DeleteAll();
    }
}
