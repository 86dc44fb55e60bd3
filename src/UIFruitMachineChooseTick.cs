/*
 * Lets the player pick one of up to four tick options in a popup without committing the pick until
 * confirmed. Each button writes its index into the controller's temporary tick model, and a
 * watcher on that model recolors the buttons so the chosen one is white and the rest gray. On
 * show, the temporary value is copied from the active value. Confirm copies it back and hides the
 * page; cancel only hides. The watcher is added in OnPageInit and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using ZaldaDor.Logic;

/// <summary>
/// 联机时选择抽奖次数的界面
/// </summary>
public class UIFruitMachineChooseTick : IMonoBase
{
    /// <summary>
    /// SetActiveBtn highlights by position in this list, which matches each entry's own tick index
    /// only while no earlier button was skipped as missing.
    /// </summary>
    private List<UIFruitTickData> m_list;

    public UIFruitMachineChooseTick()
    {
        m_list = new List<UIFruitTickData>();
    }

    //--------------------------------------------------------

    public override void OnPageInit()
    {
        //初始化各个按钮
        Transform tBtn = null;
        // Buttons are named btn1 to btn4 while indices run 0 to 3, so btn1 maps to tick index 0.
        for (int i = 0; i < 4; ++i)
        {
            tBtn = transform.Find("Panel/uiRootMin/BtnGroup/btn" + (i + 1).ToString());
            if (null != tBtn)
            {
                UIFruitTickData tData = new UIFruitTickData(tBtn, i);
                m_list.Add(tData);
            }
        }

        BindBtnClk("Panel/uiRootMin/BtnComfirm", OnClkConfrim);
        BindBtnClk("Panel/uiRootMin/BtnClose", OnClkCancel);

        // Every later change to the temporary tick model, whether from a button click or from
        // OnPageShow, reaches OnChooseUIChanged through this watcher.
        CFruitMachineCtrllor.GetInstance().GetTempTickID().AddWatcher(OnChooseUIChanged);
    }

    //--------------------------------------------------------

    public override void OnDestroy()
    {
        base.OnDestroy();
        CFruitMachineCtrllor.GetInstance().GetTempTickID().RemoveWatcher(OnChooseUIChanged);
    }

    //--------------------------------------------------------

    public override void OnPageShow()
    {
        // Resets the temporary pick to the active one, so the dialog opens on the current choice
        // and any unconfirmed pick from an earlier opening is dropped.
        CFruitMachineCtrllor.GetInstance().GetTempTickID().Data = CFruitMachineCtrllor.GetInstance().GetActiveTickID().Data;
    }

    //--------------------------------------------------------

    private void OnChooseUIChanged(IEventBase evt)
    {
        IDataEvent e = (IDataEvent)evt;
        // The model value is used directly as a list position; a value outside 0 to Count-1 leaves
        // every button gray.
        int iCount = ((CDataModelInt)e.DataModel).Data;
        SetActiveBtn(iCount);
    }

    //--------------------------------------------------------

    private void OnClkConfrim(GameObject go)
    {
        // This is the only place the temporary pick becomes the active one.
        CFruitMachineCtrllor.GetInstance().GetActiveTickID().Data = CFruitMachineCtrllor.GetInstance().GetTempTickID().Data;
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FruitMachineChoose);
    }

    //--------------------------------------------------------

    private void OnClkCancel(GameObject go)
    {
        // The active value is left as it was, and the temporary value is overwritten on the next
        // OnPageShow.
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_FruitMachineChoose);
    }

    //--------------------------------------------------------

    private void SetActiveBtn(int index)
    {
        for (int i = 0; i < m_list.Count; ++i)
        {
            m_list[i].OnSetActive(i == index);
        }
    }

    //--------------------------------------------------------

    private class UIFruitTickData
    {
        private int m_TickIndex;            //按钮的索引
        private UISprite m_btnIcon;          //按钮背景
        private UILabel m_labelText;        //按钮文字

        /// <summary>
        /// Binds this button's click and looks up optional "bg" sprite and "label" children; a
        /// missing child stays null and OnSetActive skips it. The label text comes from the
        /// controller for this tick index.
        /// </summary>
        public UIFruitTickData(Transform root, int nTickIndex)
        {
            m_TickIndex = nTickIndex;

            //绑定自身按钮

            UIEventListener.Get(root.gameObject).onClick += OnClkChoose;

            //绑定其自身对应的UI
            Transform tChild = root.Find("bg");
            m_btnIcon = (null != tChild) ? tChild.GetComponent<UISprite>() : null;

            tChild = root.Find("label");
            m_labelText = (null != tChild) ? tChild.GetComponent<UILabel>() : null;

            if (null != m_labelText)
            {
                m_labelText.text = CFruitMachineCtrllor.GetTickText(nTickIndex);
            }
        }

        private void OnClkChoose(GameObject go)
        {
            // Writes only the temporary model; the page's watcher does the recoloring, and nothing
            // is applied until confirm.
            CFruitMachineCtrllor.GetInstance().GetTempTickID().Data = m_TickIndex;
        }

        public void OnSetActive(bool bActive)
        {
            if (null != m_btnIcon)
            {
                m_btnIcon.color = bActive ? Color.white : Color.gray;
            }

            if (null != m_labelText)
            {
                m_labelText.color = bActive ? Color.white : Color.gray;
            }
        }
    }
}
