/*
 * Holds one quick-chat message label. Awake runs the one-time lookup and clears the text, and
 * activating the cell stores its list index in QuickChatConfig.ActiveIndex.
 */
using UnityEngine;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiMessageCell : MonoBehaviour {

    private UILabel m_MessageContent;
    private bool isPageInit = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
        m_MessageContent = (UILabel)transform.Find("message").GetComponent<UILabel>();
        }
    }

    void Awake() 
    {
        OnPageInit();
        m_MessageContent.text = "";
    }

    public void SetData(string content)
    {
        m_MessageContent.text = content;
    }

    public void OnActive()
    {
        // The index comes from the DMListViewItem on the same object.
        QuickChatConfig.ActiveIndex = gameObject.GetComponent<DMListViewItem>().GetIndex();      
    }
}
