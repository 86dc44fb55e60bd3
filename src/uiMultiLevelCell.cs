/*
 * Shows one row of a multi-level activity: an item name, an owned/needed count, up to several
 * award units, and an accept button. OnPageInit receives the child paths once. SetData then fills
 * the row and sets the button from the award state, and the button's click runs through an
 * optional confirm box before acting on that state.
 */
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiMultiLevelCell : MonoBehaviour
{
    private UILabel m_resItemName;
    private UILabel m_resCount;
    private uiAwardUnit[] m_resAwardInfo;

    private GameObject m_resBtnRoot;
    private UILabel m_resBtnDesc;
    private UISprite m_resBtnState;

    private bool m_isPageInit = false;
    private int m_index;
    private bool m_needAcceptConfirm;
    private enumAwardState m_awardState;

    /// <summary>
    /// giftPath lists one path per award unit. otherPath must hold at least five paths, in this
    /// order: name, count, button root, button text, button sprite. Only the first call has any
    /// effect.
    /// </summary>
    public void OnPageInit(List<string> giftPath, List<string> otherPath)
    {
        if (m_isPageInit)
        {
            return;
        }
        m_isPageInit = true;

        int count = (null != giftPath) ? giftPath.Count : 0;
        if (count > 0)
        {
            m_resAwardInfo = new uiAwardUnit[count];
            for (int i = 0; i < count; i++)
            {
                m_resAwardInfo[i] = CMiscHelp.GetChildComponent<uiAwardUnit>(transform, giftPath[i]);
            }
        }
        m_resItemName = CMiscHelp.GetChildComponent<UILabel>(transform, otherPath[0]);
        m_resCount = CMiscHelp.GetChildComponent<UILabel>(transform, otherPath[1]);
        m_resBtnRoot = CMiscHelp.GetChildGameObject(transform, otherPath[2]);
        m_resBtnDesc = CMiscHelp.GetChildComponent<UILabel>(transform, otherPath[3]);
        m_resBtnState = CMiscHelp.GetChildComponent<UISprite>(transform, otherPath[4]);
    }

    /// <summary>
    /// The int and float overloads do the same work, and differ only in the type of the counts.
    /// </summary>
    public void SetData<T>(string itemName, int ownedCount, int needCount, CAwardInfo<T> awardList, enumAwardState awardState, int index, bool needAcceptConfirm) where T : System.IComparable<T>
    {
        m_index = index;
        m_needAcceptConfirm = needAcceptConfirm;

        m_awardState = awardState;
        if (null != m_resCount)
        {
            m_resCount.text = ownedCount + "/" + needCount;
            // The count text reads owned/needed, for example 3/5, and its colour is chosen from
            // how needed compares with owned.
            m_resCount.color = CMiscHelp.GetTextColor(needCount, ownedCount);
        }
        if (null != m_resItemName)
        {
            m_resItemName.text = itemName;
            // Places the name to the left of the count by the count's drawn width. A count at x =
            // 200 that draws 40 pixels wide puts the name at x = 160.
            m_resItemName.transform.localPosition = m_resCount.transform.localPosition - new Vector3(CFontHelp.GetDrawPixelWidth(m_resCount), 0, 0);
        }
        
        // m_resAwardInfo is only created when gift paths were given; without them this loop
        // is skipped.
        for (int i = 0, imax = (null != m_resAwardInfo) ? m_resAwardInfo.Length : 0; i < imax; i++)
        {
            m_resAwardInfo[i].SetData(awardList.GetAwardItem(i));
        }

        // The button root stays active only when SetButtonState returns true for this state.
        CMiscHelp.SetActive(m_resBtnRoot, CActivityManager.GetInstance().SetButtonState(awardState, m_resBtnDesc, m_resBtnState, m_resBtnRoot.transform));
    }
    public void SetData<T>(string itemName, float ownedCount, float needCount, CAwardInfo<T> awardList, enumAwardState awardState, int index, bool needAcceptConfirm) where T : System.IComparable<T>
    {
        m_index = index;
        m_needAcceptConfirm = needAcceptConfirm;

        m_awardState = awardState;
        if (null != m_resCount)
        {
            m_resCount.text = ownedCount + "/" + needCount;
            m_resCount.color = CMiscHelp.GetTextColor(needCount, ownedCount);
        }
        if (null != m_resItemName)
        {
            m_resItemName.text = itemName;
            m_resItemName.transform.localPosition = m_resCount.transform.localPosition - new Vector3(CFontHelp.GetDrawPixelWidth(m_resCount), 0, 0);
        }

        for (int i = 0, imax = (null != m_resAwardInfo) ? m_resAwardInfo.Length : 0; i < imax; i++)
        {
            m_resAwardInfo[i].SetData(awardList.GetAwardItem(i));
        }

        CMiscHelp.SetActive(m_resBtnRoot, CActivityManager.GetInstance().SetButtonState(awardState, m_resBtnDesc, m_resBtnState, m_resBtnRoot.transform));
    }

    /// <summary>
    /// When confirmation is needed, the message box calls OnAcceptConfirmResult with the user's
    /// choice. Otherwise it is called directly as if confirmed.
    /// </summary>
    void OnClickAccept()
    {
        if (m_needAcceptConfirm)
        {
            CMiscHelp.ShowMessageBox(enumMsgBoxType.enumMsgBox_ConfirmCancel, CTextHelp.GetInstance().GetText("activity_accept_confirm_desc"),
                this.OnAcceptConfirmResult);
        }
        else
        {
            this.OnAcceptConfirmResult(true, null);
        }
    }

    /// <summary>
    /// An enabled award is claimed by its row index. A disabled one instead runs the current
    /// activity's condition function, and an already accepted one does nothing.
    /// </summary>
    void OnAcceptConfirmResult(bool bConfirmed, CDataArray userData)
    {
        if (bConfirmed)
        {
            switch (m_awardState)
            {
                case enumAwardState.Accepted:
                    break;

                case enumAwardState.EnableAccept:
                    CActivityManager.GetInstance().AcceptAward(m_index);
                    break;

                case enumAwardState.DisableAccept:
                    CActivityManager.CurrentActivityDetail.AchieveConditionFunction();
                    break;

                default:
                    break;
            }
        }
    }
}
