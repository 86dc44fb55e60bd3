using UnityEngine;
using ZaldaDor.Logic;

/// <summary>
/// The card window's root: shows one of its pages (the card's view and edit pages, the photo edit
/// and photo view pages) as the pages ask.
/// </summary>
public class ScenePersonalWndCard : MonoBehaviour
{
    GameObject m_Main, m_View, m_Edit, m_PhotoEdit, m_PhotoView;

    void Awake()
    {
        m_Main = transform.Find("SubWnd_Main").gameObject;
        m_View = transform.Find("SubWnd_Main/viewCard").gameObject;
        m_Edit = transform.Find("SubWnd_Main/editCard").gameObject;
        m_PhotoEdit = transform.Find("SubWnd_EditPhoto").gameObject;
        m_PhotoView = transform.Find("SubWnd_ViewPhoto").gameObject;
    }

    void OnPageShow()
    {
        OnClkView();
    }

    void OnClkView()
    {
        logicCardManager.GetInstance().EndEdit();
        ShowPage(m_View);
    }

    void OnClkEdit()
    {
        logicCardManager.GetInstance().BeginEdit();
        ShowPage(m_Edit);
    }

    void OnQuitEdit()
    {
        OnClkView();
    }

    void OnChangePagePhotoEdit()
    {
        ShowPage(m_PhotoEdit);
    }

    // The viewer opens at the photo; it goes back to the page it came from (0 edit, 1 view).
    void OnChangePagePhotoViewAtIndex(int index)
    {
        ShowPage(m_PhotoView);
        m_PhotoView.SendMessage("OnSetActiveIndex", index);
        m_PhotoView.SendMessage("SetReturnCardPage", logicCardManager.GetInstance().IsInEdit() ? 0 : 1);
    }

    void ShowPage(GameObject page)
    {
        m_Main.SetActive(page == m_View || page == m_Edit);
        m_View.SetActive(page == m_View);
        m_Edit.SetActive(page == m_Edit);
        m_PhotoEdit.SetActive(page == m_PhotoEdit);
        m_PhotoView.SetActive(page == m_PhotoView);
        page.SendMessage("OnOpen", SendMessageOptions.DontRequireReceiver);
    }
}
