/*
 * One cell of the exit-game notice list. When DMListViewItem reports an index, the cell reads that
 * exit entry and shows its icon, button label and description. It shows the not-got or already-got
 * button depending on CSignsManager.ExitSign. The not-got button's collider is enabled only in the
 * "personal" level. ClickNotGetBtn hides the exit page and opens the entry's pageID.
 */
using ZaldaDor.Logic;
using ZaldaDor;
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;

public class uiExitGameNoticeCell : MonoBehaviour 
{
    bool IsPageInit = false;

    UISprite m_icon;
    UILabel m_btnName;
    UILabel m_desc;
    Transform m_notGetBtnRoot;
    Transform m_alreadyGetBtnRoot;
    BoxCollider m_activeCollider;
    
    ExitGameNoticeData m_data;

    public void OnPageInit()
    {
        if (!IsPageInit)
        {
            m_icon = CMiscHelp.GetChildComponent<UISprite>(transform, "root/GameObjectIcon");
            m_btnName = CMiscHelp.GetChildComponent<UILabel>(transform, "root/label 1");
            m_desc = CMiscHelp.GetChildComponent<UILabel>(transform, "root/desc");
            m_notGetBtnRoot = CMiscHelp.GetChildComponent<Transform>(transform, "root/BtnRoot/notGet");
            m_alreadyGetBtnRoot = CMiscHelp.GetChildComponent<Transform>(transform, "root/BtnRoot/alreadyGet");
            m_activeCollider = CMiscHelp.GetChildComponent<BoxCollider>(transform, "root/BtnRoot/notGet/btn/btnCollider");
        }
        // This line is outside the guard, so every OnPageInit call sets the index callback again.
        this.transform.GetComponent<DMListViewItem>().indexChanged = IndexChanged;
    }

    private void IndexChanged(int index)
    {
        SetIndex(index);
    }

    void SetIndex(int index)
    {
        // The index must fall within the exit list, because it is used directly as the list
        // position.
        m_data = ExitGameNoticeConfig.GetInstance().GetExitGameList()[index];
        InitUI();
    }

    void InitUI()
    {
        m_icon.spriteName = m_data.iconName;
        m_btnName.text = m_data.btnName;
        m_desc.text = m_data.desc;
        if (CSignsManager.GetInstance().ExitSign(m_data.m_signMainType, m_data.m_signSubType))
        {
            CMiscHelp.SetActive(m_notGetBtnRoot, true);
            CMiscHelp.SetActive(m_alreadyGetBtnRoot, false);
        }
        else
        {
            CMiscHelp.SetActive(m_notGetBtnRoot, false);
            CMiscHelp.SetActive(m_alreadyGetBtnRoot, true);
        }

        // Outside the "personal" level, the not-got button's collider is disabled and the button
        // cannot be clicked.
        if (!CLevelManager.GetInstance().IsLevel("personal"))
        {
            if (null != m_activeCollider)
            {              
                m_activeCollider.enabled = false;
            }            
        }
        else
        {
            if (null != m_activeCollider)
            {
                m_activeCollider.enabled = true;
            }
        }
    }

    void ClickNotGetBtn()
    {
        enumPersonPage pageID = (enumPersonPage)m_data.pageID;
        CWndController.GetInstance().HideUI(enumPersonPage.PersonPage_ExitGame);
        CWndController.GetInstance().ShowUI(pageID);
    }
}
