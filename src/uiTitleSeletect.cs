/*
 * Runs a title selection panel. It lists every title from CTitleManager as uiTitleCell rows in a
 * vertical list view, and shows a details panel for the title at CurrentTitleIndex. Selection
 * state is kept in static fields behind static properties, so it is shared by all instances and
 * reachable without a reference. SelectedTitleId is the worn title, where 0 means none, and
 * CurrentTitleIndex is the row being inspected. OnChangeTitle fills in the details and chooses one
 * of three button states. OnClickWearButton toggles wearing, stores the result in
 * CTitleManager.curSeletedTitle and redraws every row.
 */
using System;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.UIHelp;
using UnityEngine;
public class uiTitleSeletect : MonoBehaviour
{
    DMListView m_TitleList = null;
    Transform m_InformationWnd = null;
    UILabel m_HowGetTitleLabel = null;
    UILabel m_TitleInformationLabel = null;
    UISprite m_uiBtnState = null;
    /// <summary>
    /// The GameObject names of these three labels are matched against the button's sprite name in
    /// OnChangeTitle.
    /// </summary>
    Transform[] m_uiBtnStateLabal = new Transform[3];
    UILabel m_uiTitleName = null;
    UISprite m_TitleIconBG = null;
    UITexture m_TitleIcon = null;
    GameObject m_uiSelectBtn = null;
    GameObject last_title_item_obj = null;

    /// <summary>
    /// These are static, so their values outlive any one panel instance until Init resets them.
    /// </summary>
    static int selected_title_id = 0;
    static int current_title_id = 0;
    static int current_title_index = -1;

    public static int SelectedTitleId
    {
        set { selected_title_id = value; }
        get { return selected_title_id; }
    }
    public static int CurrentTitleId
    {
        set { current_title_id = value; }
        get { return current_title_id; }
    }
    public static int CurrentTitleIndex
    {
        set { current_title_index = value; }
        get { return current_title_index; }
    }
    bool isPageInit = false;
    /// <summary>
    /// Runs once per instance and caches the details-panel controls and the list view.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit) return;
        isPageInit = !isPageInit;
        m_InformationWnd = transform.Find("TitleMenu/leftPanel/peidaiPanel");
        m_HowGetTitleLabel = transform.Find("TitleMenu/leftPanel/peidaiPanel/title_desc_1").GetComponent<UILabel>();
        m_TitleInformationLabel = transform.Find("TitleMenu/leftPanel/peidaiPanel/titletxt").GetComponent<UILabel>();
        m_uiBtnState = transform.Find("TitleMenu/leftPanel/peidaiPanel/btn/btn").GetComponent<UISprite>();
        m_uiBtnStateLabal[0] = transform.Find("TitleMenu/leftPanel/peidaiPanel/btn/adornBtn");
        m_uiBtnStateLabal[1] = transform.Find("TitleMenu/leftPanel/peidaiPanel/btn/debusBtn");
        m_uiBtnStateLabal[2] = transform.Find("TitleMenu/leftPanel/peidaiPanel/btn/notobtainBtn");
        m_uiTitleName = transform.Find("TitleMenu/leftPanel/peidaiPanel/Title/title_desc_1").GetComponent<UILabel>();
        m_TitleIconBG = transform.Find("TitleMenu/leftPanel/peidaiPanel/chenghaoPic/chenghao001/bg001").GetComponent<UISprite>();
        m_TitleIcon = transform.Find("TitleMenu/leftPanel/peidaiPanel/chenghaoPic/chenghao001/pic001").GetComponent<UITexture>();
        m_uiSelectBtn = transform.Find("TitleMenu/leftPanel/peidaiPanel/btn").gameObject;

        m_TitleList = transform.Find("ItemList/ItemDMViewList").GetComponent<DMListView>();
        m_TitleList.SetEnumInfo(DMListView.Type.Vertical, DMListView.Allign.Min);
    }

    public void SetLast_Title_Item_Obj(GameObject ob)
    {
        last_title_item_obj = ob;
    }
    public GameObject GetLast_Title_Item_Obj()
    {
        return last_title_item_obj;
    }
    /// <summary>
    /// Resets selection to the given worn id, clears the inspected id and index, hides the details
    /// and refills the list. With zero titles it returns before SetCount, so the list keeps its
    /// previous row count.
    /// </summary>
    public void Init(int curTitleId)
    {
        uiTitleSeletect.SelectedTitleId = curTitleId;
        uiTitleSeletect.CurrentTitleId = 0;
        uiTitleSeletect.CurrentTitleIndex = -1;
        m_InformationWnd.gameObject.SetActive(false);
        m_HowGetTitleLabel.text = "";
        m_TitleInformationLabel.text = "";
        m_uiTitleName.text = "";
        last_title_item_obj = null;
        m_TitleIconBG.spriteName = "ch1";

        int count = CTitleManager.GetInstance().GetTitleCount();
        if (count == 0)
        {
            return;
        }
        m_TitleList.SetCount(count);
        for (int i = 0; i < count; i++)
        {
            m_TitleList.GetChild(i).GetComponent<uiTitleCell>().SetItem(i);
        }
    }
    /// <summary>
    /// Closing is forwarded through the UI camera's hierarchy to the editCard object by
    /// SendMessage. DontRequireReceiver avoids an error if no handler exists, and the method
    /// returns silently if the camera or the path is missing.
    /// </summary>
    void OnCloseTitleList()
    {
        Camera uiCamera = CRoot.GetInstance().GetCamera().GetUICamera();
        if (null == uiCamera)
        {
            return;
        }
        Transform editCardTransform = uiCamera.transform.FindChild("Wnd_Card/SubWnd_Main/editCard");
        if (null == editCardTransform)
        {
            return;
        }
        editCardTransform.SendMessage("OnClkHideTitleList", SendMessageOptions.DontRequireReceiver);
    }
    void OnHideInformationWnd()
    {
        // Despite its name, this toggles the details panel's visibility.
        m_InformationWnd.gameObject.SetActive(!m_InformationWnd.gameObject.activeSelf);
    }
    /// <summary>
    /// Clicking the worn title takes it off, and clicking another title wears it. For example, with
    /// 5 worn, inspecting 5 sets 0 and inspecting 7 sets 7. Nothing happens when the title or the
    /// user's card info is missing.
    /// </summary>
    void OnClickWearButton()
    {
        CTitleManager.CTitleDesc titleDesc = CTitleManager.GetInstance().GetTitleDescByIndex(uiTitleSeletect.CurrentTitleIndex);
        CUserCardParams userCardParams = logicCardManager.GetInstance().GetUserCardInfo(IHelp.GetMainRole().GetUserId());
        if (null == titleDesc || null == userCardParams)
        {
            return;
        }
        if (uiTitleSeletect.SelectedTitleId == titleDesc.m_id)
        {
            uiTitleSeletect.SelectedTitleId = 0;
        }
        else
        {
            uiTitleSeletect.SelectedTitleId = titleDesc.m_id;
        }
        CTitleManager.GetInstance().curSeletedTitle = uiTitleSeletect.SelectedTitleId;
        int count = CTitleManager.GetInstance().GetTitleCount();
        if (count != 0)
        {
            for (int i = 0; i < count; i++)
            {
                m_TitleList.GetChild(i).GetComponent<uiTitleCell>().SetItem(i);
            }
        }
        m_InformationWnd.gameObject.SetActive(false);
    }

    /// <summary>
    /// Missing data shows "not obtained" texts and hides the button. Text keys are built from the
    /// title id, so id 12 uses "title_12", "title_fst_desc_12" and "title_snd_desc_12". Id 0 uses
    /// the empty-title name.
    /// </summary>
    void OnChangeTitle()
    {
        m_InformationWnd.gameObject.SetActive(true);
        CTitleManager.CTitleDesc titleDesc = CTitleManager.GetInstance().GetTitleDescByIndex(uiTitleSeletect.CurrentTitleIndex);
        CUserCardParams userCardParams = logicCardManager.GetInstance().GetUserCardInfo(IHelp.GetMainRole().GetUserId());
        if (null == titleDesc || null == userCardParams)
        {
            m_uiTitleName.text = CTextHelp.GetInstance().GetText("title_Not_Obtained");
            m_TitleInformationLabel.text = CTextHelp.GetInstance().GetText("title_desc_for_Not_Obtained");
            m_HowGetTitleLabel.text = CTextHelp.GetInstance().GetText("title_desc_for_Not_Obtained");
            m_uiSelectBtn.SetActive(false);
            return;
        }
        if (titleDesc.m_id == 0)
        {
            m_uiTitleName.text = CTextHelp.GetInstance().GetText("title_empty_show_in_card");
        }
        else
        {
            m_uiTitleName.text = CTextHelp.GetInstance().GetText("title_" + titleDesc.m_id);
        }
        m_TitleInformationLabel.text = CTextHelp.GetInstance().GetText("title_fst_desc_" + titleDesc.m_id);
        m_HowGetTitleLabel.text = CTextHelp.GetInstance().GetText("title_snd_desc_" + titleDesc.m_id);
        // There are three button states. An owned non-zero title offers remove if it is worn and
        // wear otherwise. Id 0 always offers wear. Any other title is greyed out, has its collider
        // disabled and shows "notobtainBtn".
        if (userCardParams.IsOwnTitle(titleDesc.m_id) && titleDesc.m_id != 0)
        {
            m_uiSelectBtn.SetActive(true);
            m_uiSelectBtn.gameObject.GetComponent<BoxCollider>().enabled = true;
            m_uiBtnState.color = Color.white;
            m_uiBtnState.spriteName = titleDesc.m_id == uiTitleSeletect.SelectedTitleId ? "debusBtn" : "adornBtn";
        }
        else if (titleDesc.m_id == 0)
        {
            m_uiSelectBtn.SetActive(true);
            m_uiSelectBtn.gameObject.GetComponent<BoxCollider>().enabled = true;
            m_uiBtnState.color = Color.white;
            m_uiBtnState.spriteName = "adornBtn";
        }
        else
        {
            m_uiSelectBtn.SetActive(true);
            m_uiSelectBtn.gameObject.GetComponent<BoxCollider>().enabled = false;
            m_uiBtnState.color = Color.grey;
            m_uiBtnState.spriteName = "notobtainBtn";
        }
        //查询相应的Lable是否应该显示
        for (int i = 0; i < m_uiBtnStateLabal.Length; i++)
        {
            // Exactly the label whose object name equals the chosen sprite name is shown, and the
            // other two are hidden.
            if (m_uiBtnStateLabal[i].gameObject.name == m_uiBtnState.spriteName)
                m_uiBtnStateLabal[i].gameObject.gameObject.SetActive(true);
            else
                m_uiBtnStateLabal[i].gameObject.gameObject.SetActive(false);
        }

        // Levels 1 to 3 choose the background "ch" plus the level and the icon "cht0" plus the
        // level, so level 2 gives "ch2" and "ui/chenghaoICON/cht02". Other levels use the level-1
        // art. If the texture fails to load, the previous icon stays.
        if (titleDesc.m_level >= 1 && titleDesc.m_level <= 3)
        {
            m_TitleIconBG.spriteName = "ch" + titleDesc.m_level;
            Texture2D tex = CMiscHelp.GetDestinationRes("ui/chenghaoICON/cht0" + titleDesc.m_level) as Texture2D;
            if (tex != null)
            {
                m_TitleIcon.mainTexture = tex;
            }
        }
        else
        {
            m_TitleIconBG.spriteName = "ch1";
            Texture2D tex = CMiscHelp.GetDestinationRes("ui/chenghaoICON/cht01") as Texture2D;
            if (tex != null)
            {
                m_TitleIcon.mainTexture = tex;
            }
        }
    }
}
