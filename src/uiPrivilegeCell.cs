/*
 * Holds one privilege row; OnPageInit must find its label before SetData writes the description
 * text.
 */
using UnityEngine;

public class uiPrivilegeCell : MonoBehaviour {
    private UILabel m_PrivilegeDesc = null;

    public void OnPageInit() {
        m_PrivilegeDesc = transform.Find("Label_MyGold").GetComponent<UILabel>();
    }

    public void SetData(string desc) {
        m_PrivilegeDesc.text = desc;
    }
}
