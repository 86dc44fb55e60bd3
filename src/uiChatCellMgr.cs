/*
 * Keeps one chat bubble under a list cell and fills it with a chat message. The bubble comes from
 * one of two window templates, chosen by whether the sender is the main role. It is rebuilt only
 * when that side changes between messages. The bubble's uiChatCell then receives the data along
 * with this cell's DMListViewItem.
 */
using UnityEngine;

/// <summary>
/// 聊天框
/// </summary>
public class uiChatCellMgr : MonoBehaviour
{
    /// <summary>
    /// Side the current bubble was built for; only meaningful once m_Child is set.
    /// </summary>
    private bool m_bOldMySelf = false;
    private Transform m_Child = null;
    public void ChooseBubble(ZaldaDor.Logic.CChatInfo chatInfo)
    {
        if (null == m_Child)
        {
            InitUI(chatInfo);
            m_bOldMySelf = chatInfo.UserInfo.IsMainRole();
        }
        else if (m_bOldMySelf != chatInfo.UserInfo.IsMainRole())
        {
            ZaldaDor.Framework.Misc.CMiscHelp.Destroy(m_Child.gameObject);
            InitUI(chatInfo);
            m_bOldMySelf = !m_bOldMySelf;
        }
        m_Child.GetComponent<uiChatCell>().SetData(chatInfo, this.GetComponent<DMListViewItem>());
    }

    private void InitUI(ZaldaDor.Logic.CChatInfo chatInfo)
    {
        // 根据自己和别人在ui上进行区分
        GameObject go = null;
        if (chatInfo.UserInfo.IsMainRole())
        {
            go = ZaldaDor.Logic.CWndController.GetInstance().CreateDelayBindWnd(ZaldaDor.Logic.enumPersonPage.PersonPage_ChatMe);
        }
        else
        {
            go = ZaldaDor.Logic.CWndController.GetInstance().CreateDelayBindWnd(ZaldaDor.Logic.enumPersonPage.PersonPage_ChatOther);
        }

        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        m_Child = go.transform;
    }
}
