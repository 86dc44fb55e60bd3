/*
 * Builds and drives a paged emoticon picker. OnPageInit runs once: it collects the page and tab
 * objects by child path, then fills each page with icons cloned from page 0's first icon and
 * registers animated ones with a per-page uiChatEmotionAnim. OnPageShow returns to the first page.
 * A press and release pair records pointer positions, and the next Update turns a horizontal drag
 * into a one-page move.
 */
using System;
using UnityEngine;

/// <summary>
/// 表情选择面板
/// </summary>
public class uiChatEmoticons : MonoBehaviour
{
    /// <summary>
    /// 表情面板
    /// </summary>
    GameObject wnd_Emoticons;
    GameObject[] m_emotionPages = null;
    UISprite[] m_pageActiveFlag = null;
    GameObject m_ListEmoticon = null;
    /// <summary>
    /// Guards OnPageInit so icons are cloned only once; OnPageShow and SlideEmotionPage read the
    /// arrays it fills, so it must run before them.
    /// </summary>
    bool isPageInit = false;
    int currentEmootionPage = 0;
    /// <summary>
    /// Set on release so Update handles each press and release pair once, then clears it.
    /// </summary>
    bool isSlideOk = false;
    Vector3 m_beginPosition;
    Vector3 m_endPosition;

    public void OnPageInit()
    {
        if (isPageInit == true) return;
        isPageInit = true;
        int page_num = ZaldaDor.Logic.CEmotionConfig.GetInstance().PageCount;
        m_emotionPages = new GameObject[page_num];
        for (int i = 0; i < page_num; i++)
        {
            // A missing page child leaves a null slot, but CreateChatEmotions reads every slot's
            // transform, so each page up to PageCount has to exist.
            Transform trans = transform.FindChild("GameObject/main/page" + i);
            m_emotionPages[i] = null != trans ? trans.gameObject : null;
        }

        m_pageActiveFlag = new UISprite[page_num];
        for (int i = 0; i < page_num; i++)
        {
            m_pageActiveFlag[i] = (UISprite)transform.FindChild("GameObject/main/tabs" + i).GetComponent<UISprite>(); 
        }

        // Tab sprites are collected only for existing pages, so with fewer than three pages the
        // third tab is hidden here rather than through the array.
        if (page_num < 3)
        {
            transform.FindChild("GameObject/main/tabs2").gameObject.SetActive(false);
        }
        CreateChatEmotions(page_num);
        currentEmootionPage = 0;
        isSlideOk = false;
    }

    public void OnPageShow()
    {
        currentEmootionPage = 0;
        for (int i = 0; i < m_pageActiveFlag.Length; i++)
        {
            m_pageActiveFlag[i].spriteName = i == currentEmootionPage ? "tabs1" : "tabs2";
        }
        for (int i = 0; i < m_emotionPages.Length; i++)
        {
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_emotionPages[i], i == currentEmootionPage ? true : false);
        }
    }

    /// <summary>
    /// 关闭表情
    /// </summary>
    public void CloseEmoticons()
    {
        ZaldaDor.Logic.CWndController.GetInstance().HideUI(ZaldaDor.Logic.enumPersonPage.PersonPage_Emotion);
    }

    /// <summary>
    /// 点击表情
    /// </summary>
    /// <param name="destObj"></param>
    void ClickEmotionIcon(GameObject destObj)
    {
        if (null == destObj)
        {
            return;
        }

        // The icon object's name, such as icon05, is the key handed to the config.
        ZaldaDor.Logic.CEmotionConfig.GetInstance().Tell(destObj.name);
    }

    /// <summary>
    /// 滑动表情页面
    /// </summary>
    void Update()
    {
        if (isSlideOk)
        {
            // A drag counts only past 1% of screen width: at 1000 px wide, moving from x=500 to
            // x=480 (20 > 10) is a leftward swipe and shows the next page; smaller moves change
            // nothing.
            if (m_beginPosition.x - m_endPosition.x > 0.01f * Screen.width)
            {
                SlideEmotionPage(true);
            }
            else if (m_endPosition.x - m_beginPosition.x > 0.01f * Screen.width)
            {
                SlideEmotionPage(false);
            }

            m_beginPosition = Vector3.zero;
            m_endPosition = Vector3.zero;
            isSlideOk = false;
        }
    }

    void OnPressPage()
    {
        m_beginPosition = Input.mousePosition;
    }

    void OnReleasePage()
    {
        isSlideOk = true;
        m_endPosition = Input.mousePosition;
    }

    void SlideEmotionPage(bool is_left)
    {
        // Moves one page forward for a leftward swipe and back otherwise, then clamps, so swiping
        // past either end stays on the first or last page.
        currentEmootionPage += is_left ? 1 : -1;
        currentEmootionPage = Mathf.Clamp(currentEmootionPage, 0, ZaldaDor.Logic.CEmotionConfig.GetInstance().PageCount - 1);
        for (int i = 0; i < m_pageActiveFlag.Length; i++)
        {
            // Tabs at or beyond the configured page count are hidden; the rest are shown with the
            // active one marked tabs1.
            if (i >= ZaldaDor.Logic.CEmotionConfig.GetInstance().PageCount)
            {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_pageActiveFlag[i], false);
            }
            else
            {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_pageActiveFlag[i], true);
                m_pageActiveFlag[i].spriteName = i == currentEmootionPage ? "tabs1" : "tabs2";
                Debug.Log(m_pageActiveFlag[i].spriteName);
            }
        }
        for (int i = 0; i < m_emotionPages.Length; i++)
        {
            ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_emotionPages[i], i == currentEmootionPage ? true : false);
        }
    }

    void CreateChatEmotions(int pageNum)
    {
        // Page 0's icon01 is the template for every clone and keeps its own place as the first
        // icon; its position is the grid origin.
        Transform oriIcon = m_emotionPages[0].transform.Find("icon01");
        Vector3 begPos = oriIcon.localPosition;
        string tempName = "";

        Transform gameObj = null;
        for (int pidx = 0; pidx < pageNum; pidx++)
        {
            Transform pageObj = m_emotionPages[pidx].transform;
            uiChatEmotionAnim emotionAnim = pageObj.GetComponent<uiChatEmotionAnim>();
            if (null == emotionAnim)
            {
                emotionAnim = pageObj.gameObject.AddComponent<uiChatEmotionAnim>();
            }
            for (int col = 0; col < ZaldaDor.Logic.CEmotionConfig.COLUMN_SIZE; col++)
            {
                for (int row = 0; row < ZaldaDor.Logic.CEmotionConfig.ROW_SIZE; row++)
                {
                    if (!(0 == pidx && 0 == col && 0 == row))
                    {
                        // Icons are numbered from 1 with PAGE_SIZE per page and nine per row: on
                        // page 0, column 2, row 1 gives 2 + 9 + 1 = 12, named icon12 by the D2
                        // format, placed 214 right and 77 down from the origin.
                        int iconId = ZaldaDor.Logic.CEmotionConfig.PAGE_SIZE * pidx + col + row * 9 + 1;
                        tempName = string.Format("icon{0:D2}", iconId);
                        GameObject emotionObj = UnityEngine.Object.Instantiate(oriIcon.gameObject) as GameObject;
                        emotionObj.transform.parent = pageObj;
                        emotionObj.name = tempName;
                        UISprite tempSprite = emotionObj.GetComponent<UISprite>();
                        tempSprite.spriteName = tempName;
                        emotionObj.transform.localScale = oriIcon.localScale;
                        emotionObj.transform.localPosition = begPos + new Vector3(107 * col, -77 * row, 0);
                        gameObj = emotionObj.transform;
                    }
                    else
                    {
                        tempName = "icon01";
                        gameObj = oriIcon;
                    }

                    // Cells without a config entry, or whose entry has no animation, stay as
                    // static sprites.
                    ZaldaDor.Logic.EmotionUnit unit = ZaldaDor.Logic.CEmotionConfig.GetInstance().GetEmotionUnit(tempName);
                    if (null == unit)
                    {
                        continue;
                    }

                    if (unit.IfExistAnim())
                    {
                        emotionAnim.PushEmotionAnim(gameObj, unit);
                    }
                }
            }
        }
    }
}
