/*
 * Fills one row of the vehicle invite list and toggles that role's selection. OnPageInit binds the
 * labels, the check mark and the check button, and hooks FillRoleData to the list item's index
 * change. FillRoleData shows role index+1 with a name colour based on sex, the current check state
 * and a localized vehicle-state text. The click handler finds the role again by its stored user id
 * and flips the "IsChoose" flag that the invite window reads.
 */
using System;
using ZaldaDor;
using ZaldaDor.Framework.Scene;
using UnityEngine;
using ZaldaDor.Framework.Misc;


public class uiWaitingRoomVehicleItem : MonoBehaviour
{
    private UILabel m_labelName;
    private UILabel m_labelState;
    private Transform m_transChecked;
    /// <summary>
    /// User id of the role shown, used on click so that toggling does not depend on the row index.
    /// </summary>
    private long m_usrID;

    public void OnPageInit()
    {
        m_labelName = CMiscHelp.GetChildComponent<UILabel>(this.transform, "LabelName");
        m_labelState = CMiscHelp.GetChildComponent<UILabel>(this.transform, "LabelState");
        m_transChecked = transform.Find("checked");
        CMiscHelp.SetActive(m_transChecked, false);
        CMiscHelp.BindBtn(transform, "btnCheck", OnClkActive);

        transform.GetComponent<DMListViewItem>().indexChanged = FillRoleData;
    }

    void FillRoleData(int index)
    {
        // Row index 0 maps to scene role 1, which matches the roleNum-1 rows generated by ShowWnd.
        ISceneBaseObj roleObj = IHelp.GetSceneManager().GetRoleObj(index+1);
        if (roleObj == null)
        {
            return;
        }

        m_usrID = roleObj.GetUserId();

        enumVehicleState ve = CRoleVehicleLogic.GetRoleVehicleState(roleObj);

        if (null != m_labelName)
        {
            m_labelName.text = roleObj.GetNetProperty().GetWideStr("Name", "???");
            // Sex 0 takes the "male" colour; any other value takes "female".
            if (roleObj.GetNetProperty().GetInt("Sex") == 0)
            {
                m_labelName.color = NGUITools.ParseColor(ColorMap.GetColorValue("male"), 0);
            }
            else
            {
                m_labelName.color = NGUITools.ParseColor(ColorMap.GetColorValue("female"), 0);
            }
        }

        if (null != m_transChecked)
        {
            m_transChecked.gameObject.SetActive(roleObj.GetUserProperty().GetInt("IsChoose", 0) != 0);
        }

        if (null != m_labelState)
        {
            // The "D" format writes the enum's numeric value, so a state with value 2 reads the
            // key "VehicleState2".
            m_labelState.text = CTextHelp.GetInstance().GetText(String.Format("VehicleState{0:D}", ve));
        }
    }

    void OnClkActive(GameObject go)
    {
        if (null == m_transChecked)
        {
            return;
        }

        ISceneBaseObj roleObj = IHelp.GetSceneManager().FindRoleByUserID(m_usrID);
        if (roleObj == null)
        {
            return;
        }

        bool isChecked = roleObj.GetUserProperty().GetInt("IsChoose", 0) != 0;
        // Flips the flag stored on the role itself, so it survives row recycling and is what the
        // invite button collects.
        roleObj.GetUserProperty().Add("IsChoose", isChecked ? 0 : 1);

        m_transChecked.gameObject.SetActive(!isChecked);
    }
};
