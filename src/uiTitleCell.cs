/*
 * Fills and styles one row of the title list and handles clicks on it. OnPageInit caches the
 * children once and must run before the other methods. SetItem clears the row, then styles it by
 * comparing its title with the static CurrentTitleId and SelectedTitleId on uiTitleSeletect and
 * with the main role's owned titles. OnClickTitleItem moves the highlight from the previously
 * clicked row to this one and records this title in those static fields. It then sends
 * OnChangeTitle to the TileList object.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;


class uiTitleCell : MonoBehaviour
{
    UILabel m_uiTitleName;
    UISprite m_uiBackgroud;
    UISprite m_uiRight;
    UISprite m_uiOutdate;
    UISprite m_SelectBackground;
    uiTitleSeletect m_uiTitleSelect;

    /// <summary>
    /// InitItem sets id 0 and index -1 to mark an empty row.
    /// </summary>
    int m_title_id;
    int m_title_index;
    bool isPageInit = false;
    public void OnPageInit()
    {
        // The guard makes repeated calls cheap; the lookups happen only on the first call.
        if (!isPageInit)
        {
            isPageInit = true;
            m_uiTitleName     = transform.Find("content/titleItem/txt").        GetComponent<UILabel>();
            m_uiBackgroud     = transform.Find("content/titleItem/back").       GetComponent<UISprite>();
            m_uiRight         = transform.Find("content/titleItem/right").      GetComponent<UISprite>();
            m_uiOutdate       = transform.Find("content/titleItem/outdate").    GetComponent<UISprite>();
            m_SelectBackground= transform.Find("content/titleItem/select").     GetComponent<UISprite>();
            m_uiTitleSelect   =(IHelp.GetUICamera().transform.Find("TileList")).GetComponent<uiTitleSeletect>();
        }
    }

    public void InitItem()
    {
        m_uiTitleName.text = "";
        m_uiRight.gameObject.SetActive(false);
        m_uiOutdate.gameObject.SetActive(false);
        m_SelectBackground.gameObject.SetActive(false);
        m_title_id = 0;
        m_title_index = -1;
    }
    public void OnChangeClickItem(bool is_show_high_light)
    {
        m_SelectBackground.gameObject.SetActive(is_show_high_light);
    }

    public void OnChangedWearItem(bool is_wear_new_title)
    {
        m_uiRight.gameObject.SetActive(is_wear_new_title);
    }

    public void OnClickTitleItem()
    {
        Camera uiCamera = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null == uiCamera)
        {
            return;
        }
        Transform temp = uiCamera.transform.FindChild("TileList");
        if (null == temp)
        {
            return;
        }
        if( null == m_uiTitleSelect)
        {
            return;
        }
        // The previously clicked row, tracked by uiTitleSeletect, loses its highlight before this
        // row takes it.
        if( m_uiTitleSelect.GetLast_Title_Item_Obj() != null)
        {
            m_uiTitleSelect.GetLast_Title_Item_Obj().GetComponent<uiTitleCell>().OnChangeClickItem(false);
        }
       

        m_SelectBackground.gameObject.SetActive(true);
        // The index, the last clicked row and the id are all written before OnChangeTitle is sent.
        uiTitleSeletect.CurrentTitleIndex = m_title_index;
        m_uiTitleSelect.SetLast_Title_Item_Obj(gameObject);

        uiTitleSeletect.CurrentTitleId = m_title_id;
        temp.SendMessage("OnChangeTitle", SendMessageOptions.DontRequireReceiver);

    }

    void HideHighLightBackground()
    {
        m_SelectBackground.gameObject.SetActive(false);
    }

    public void SetItem(int index)
    {
        InitItem();
        CTitleManager.CTitleDesc title_description = CTitleManager.GetInstance().GetTitleDescByIndex(index);
        if (null == title_description)
        {
            if (null != m_uiTitleName)
            {
                m_uiTitleName.text = "";

            }
            if (null != m_uiRight)
            {
                m_uiRight.gameObject.SetActive(false);
            }
            if (null != m_uiOutdate)
            {
                m_uiOutdate.gameObject.SetActive(false);
            }
            return;
        }
        CUserCardParams user_card = logicCardManager.GetInstance().GetUserCardInfo(IHelp.GetMainRole().GetUserId());
        if (null != m_uiBackgroud)
        {
            m_uiBackgroud.gameObject.SetActive(true);
            // The current title and unowned titles get a background alpha of 83/255 (about 0.33).
            // Owned titles that are not current get full opacity.
            if (title_description.m_id == uiTitleSeletect.CurrentTitleId)
            {
                m_uiBackgroud.alpha = 83f / 255;
            }
            else if (user_card.IsOwnTitle(title_description.m_id))
            {
                m_uiBackgroud.alpha = 1;
            }
            else
            {
                m_uiBackgroud.alpha = 83f / 255;
            }
        }
        m_title_id = title_description.m_id;
        m_title_index = index;

        if (null != m_uiTitleName)
        {
            // The current title's text is drawn at scale 22, and every other title at 20.
            if (title_description.m_id == uiTitleSeletect.CurrentTitleId)
            {
                (m_uiTitleName.transform).localScale = new Vector3(22, 22, 1);
            }
            else
            {
                (m_uiTitleName.transform).localScale = new Vector3(20, 20, 1);
            }
            // Colour precedence is current, then selected, then owned, then unowned. Current is
            // (1, 0.73, 0.08) and selected is (1, 0.85, 0.38). Owned is opaque white, and unowned
            // is white at alpha 81/255.
            if (title_description.m_id == uiTitleSeletect.CurrentTitleId)
            {
                m_uiTitleName.color = new Color(255f / 255, 0.729417f, 20f / 255);
                m_uiTitleName.alpha = 1;
            }
            else if (title_description.m_id == uiTitleSeletect.SelectedTitleId)
            {
                m_uiTitleName.color = new Color(255f / 255, 217f / 255, 97f / 255);
                m_uiTitleName.alpha = 1;
            }
            else if (user_card.IsOwnTitle(title_description.m_id))
            {
                m_uiTitleName.color = new Color(255f / 255, 255f / 255, 255f / 255);
                m_uiTitleName.alpha = 1;
            }
            else
            {
                m_uiTitleName.color = new Color(255f / 255, 255f / 255, 255f / 255);
                m_uiTitleName.alpha = 81f / 255;
            }
            // Id 0 uses the empty-title text. Any other id builds a key such as "title_12" for id
            // 12.
            if (title_description.m_id == 0)
            {
                m_uiTitleName.text = CTextHelp.GetInstance().GetText("title_empty_show_in_card");
            }
            else
            {
                m_uiTitleName.text = CTextHelp.GetInstance().GetText("title_" + title_description.m_id);
            }
        }


        if (null != m_uiRight)
        {
            // The selected title shows the check mark and is clicked at once, so the highlight and
            // the static fields follow it.
            m_uiRight.gameObject.SetActive(uiTitleSeletect.SelectedTitleId == title_description.m_id);
            if (uiTitleSeletect.SelectedTitleId == title_description.m_id)
            {
                OnClickTitleItem();
            }
        }
    }
}
