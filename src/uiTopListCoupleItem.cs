/*
 * Shows one row of a couple leaderboard inside a scrolling list view. OnPageInit looks up and
 * caches the row's child widgets once, and registers IndexChanged with the row's DMListViewItem.
 * When the list asks for a row index, IndexChanged fetches the enumTopList_WeekLovers entry for
 * that index and passes it to SetData. SetData fills either a ranks 1–3 "special" layout or a
 * "commom" layout and resets isPhotoReady. Update then asks for both head photos every frame until
 * both report ready. OnActive and OnDisActive move a highlight between sibling rows, and
 * OnClickItem opens a menu for whichever partner's photo was clicked.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Misc;
/// <summary>
/// 头像脚本
/// </summary>
public class uiTopListCoupleItem : MonoBehaviour {
    
    #region "Controllers"
    /// <summary>
    /// Widgets of the layout used for ranks 1 to 3. Each rank has its own badge and background, and
    /// only the one that matches the rank is shown.
    /// </summary>
    private Transform special;
    private Transform special_active;
    private Transform special_rank1;
    private Transform special_rank2;
    private Transform special_rank1Bg;
    private Transform special_rank2Bg;
    private Transform special_rank3Bg;
    
    private Transform special_rank3;
    private UITexture special_photo1;
    private UITexture special_photo2;

    private UILabel special_namemale1;
    private UILabel special_namefemale1;
    private UILabel special_namemale2;
    private UILabel specia_namefemale2;


	private Transform special_ifme1;
    private Transform special_ifme2;
	
    private UISprite special_vip1;
    private UISprite special_vip2;

    private UILabel special_score;

    /// <summary>
    /// Widgets of the layout used for every other rank. Apart from the highlight, they sit under
    /// the "disactive" child.
    /// </summary>
    private Transform commom;
    private Transform commom_active;

    private UILabel commom_rank;

    private UITexture commom_photo1;
    private UITexture commom_photo2;
    
    private UILabel commom_namemale1;
    private UILabel commom_namefemale1;
    private UILabel commom_namemale2;
    private UILabel commom_namefemale2;

    private Transform commom_ifme1;
    private Transform commom_ifme2;

    private UISprite commom_vip1;
    private UISprite commom_vip2;

    private UILabel commom_score;

    #endregion

    #region "Variables"
    /// <summary>
    /// Entry currently shown. It stays null until SetData gets a non-null item, and while it is
    /// null Update and OnClickItem do nothing.
    /// </summary>
    private ITopListItem m_item = null;

    /// <summary>
    /// Scale of special_photo1 taken once at init, or 70×70×1 if that widget is missing. Both
    /// layouts pass it to the photo requests.
    /// </summary>
    private Vector3 oriPhotoSize;

    /// <summary>
    /// Cleared on every SetData. It is set only when both photo requests succeed in the same frame.
    /// </summary>
    private bool isPhotoReady = false;
    private bool isPageInit = false;
    #endregion


    #region "UIFunction"
    /// <summary>
    /// Runs its lookups only once and may be called from Start or SetData, whichever comes first.
    /// It needs a DMListViewItem on the same GameObject, because the index callback is assigned on
    /// it directly.
    /// </summary>
    public void OnPageInit()
    {
        if (isPageInit)
        {
            return;
        }
        isPageInit = true;
        special = CMiscHelp.GetChildComponent<Transform>(transform, "special");
        special_active = CMiscHelp.GetChildComponent<Transform>(special, "active");
        special_rank1Bg = CMiscHelp.GetChildComponent<Transform>(special, "disactive/SpriteBG1");
        special_rank2Bg = CMiscHelp.GetChildComponent<Transform>(special, "disactive/SpriteBG2");
        special_rank3Bg = CMiscHelp.GetChildComponent<Transform>(special, "disactive/SpriteBG3");        
        special_rank1 = CMiscHelp.GetChildComponent<Transform>(special, "rank1");
        special_rank2 = CMiscHelp.GetChildComponent<Transform>(special, "rank2");
        special_rank3 = CMiscHelp.GetChildComponent<Transform>(special, "rank3");
        special_photo1 = CMiscHelp.GetChildComponent<UITexture>(special, "HeadPhoto1");
        special_photo2 = CMiscHelp.GetChildComponent<UITexture>(special, "HeadPhoto2");
        oriPhotoSize = special_photo1 != null ? special_photo1.transform.localScale : new Vector3(70f, 70f, 1f);
        special_namemale1 = CMiscHelp.GetChildComponent<UILabel>(special, "labelNamemale1");
        special_namefemale1 = CMiscHelp.GetChildComponent<UILabel>(special, "labelNameFemale1");
        special_namemale2 = CMiscHelp.GetChildComponent<UILabel>(special, "labelNamemale2");
        specia_namefemale2 = CMiscHelp.GetChildComponent<UILabel>(special, "labelNameFemale2");
        special_ifme1 = CMiscHelp.GetChildComponent<Transform>(special, "ifMe1");
        special_ifme2 = CMiscHelp.GetChildComponent<Transform>(special, "ifMe2");
        special_vip1 = CMiscHelp.GetChildComponent<UISprite>(special, "vip1");
        special_vip2 = CMiscHelp.GetChildComponent<UISprite>(special, "vip2");
        special_score = CMiscHelp.GetChildComponent<UILabel>(special, "socorelabel");

        commom = CMiscHelp.GetChildComponent<Transform>(transform, "commom");
        commom_active = CMiscHelp.GetChildComponent<Transform>(commom, "active");

        commom_rank = CMiscHelp.GetChildComponent<UILabel>(commom, "disactive/rank");

        commom_photo1 = CMiscHelp.GetChildComponent<UITexture>(commom, "disactive/HeadPhoto1");
        commom_photo2 = CMiscHelp.GetChildComponent<UITexture>(commom, "disactive/HeadPhoto2");
        commom_namemale1 = CMiscHelp.GetChildComponent<UILabel>(commom, "disactive/labelNamemale1");
        commom_namefemale1 = CMiscHelp.GetChildComponent<UILabel>(commom, "disactive/labelNameFemale1");
        commom_namemale2 = CMiscHelp.GetChildComponent<UILabel>(commom, "disactive/labelNamemale2");
        commom_namefemale2 = CMiscHelp.GetChildComponent<UILabel>(commom, "disactive/labelNameFemale2");
        commom_ifme1 = CMiscHelp.GetChildComponent<Transform>(commom, "disactive/ifMe1");
        commom_ifme2 = CMiscHelp.GetChildComponent<Transform>(commom, "disactive/ifMe2");
        commom_vip1 = CMiscHelp.GetChildComponent<UISprite>(commom, "disactive/vip1");
        commom_vip2 = CMiscHelp.GetChildComponent<UISprite>(commom, "disactive/vip2");
        commom_score = CMiscHelp.GetChildComponent<UILabel>(commom, "disactive/scorelabel");

        transform.GetComponent<DMListViewItem>().indexChanged = IndexChanged;
        // Starts with no entry, so Update has nothing to load until the list view or a caller
        // supplies one.
        m_item = null;
    }

    void Awake()
    {
    }

    /// <summary>
    /// The list view calls this with a row index. If the manager returns null for that index,
    /// SetData returns early and the row keeps its previous content.
    /// </summary>
    private void IndexChanged(int _index)
    {
        this.SetData(CTopListManager.GetInstance().GetItem(enumTopListType.enumTopList_WeekLovers, _index));
    }

    void Start()
    {
        this.OnPageInit();
    }

    /// <summary>
    /// Polls photo loading each frame. The branch must match the one SetData chose, so that the
    /// photos land in the layout that is visible.
    /// </summary>
    void Update()
    {
        if (m_item != null)
        {
            // Same rank test as SetData. A rank of 0, a negative rank or a rank above 3 all go to
            // the commom layout.
            if (m_item._rank > 0 && m_item._rank <= 3)
            {
                if (!isPhotoReady)
                {
                    bool n1 = CMiscHelp.GetCustomUserPhoto(special_photo1, m_item.lover_a_userId, m_item.lover_a_photoId, m_item.lover_a_sex, oriPhotoSize, false);
                    bool n2 = CMiscHelp.GetCustomUserPhoto(special_photo2, m_item.lover_b_userId, m_item.lover_b_photoId, m_item.lover_b_sex, oriPhotoSize, false);
                    // If only one request succeeds, the flag stays false and both photos are
                    // requested again next frame.
                    if (n1 && n2)
                    {
                        isPhotoReady = true;
                    }
                }
            }
            else
            {
                if (!isPhotoReady)
                {
                    bool n1 = CMiscHelp.GetCustomUserPhoto(commom_photo1, m_item.lover_a_userId, m_item.lover_a_photoId, m_item.lover_a_sex, oriPhotoSize, false);
                    bool n2 = CMiscHelp.GetCustomUserPhoto(commom_photo2, m_item.lover_b_userId, m_item.lover_b_photoId, m_item.lover_b_sex, oriPhotoSize, false);
                    if (n1 && n2)
                    {
                        isPhotoReady = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the highlight to this row. It sends OnDisActive to every child of the parent, this row
    /// included, before switching its own highlight on. Doing it the other way round would switch
    /// the new highlight straight back off.
    /// </summary>
    void OnActive()
    {
        Transform parent = this.transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            // DontRequireReceiver lets siblings without an OnDisActive handler be skipped without
            // an error.
            parent.GetChild(i).SendMessage("OnDisActive", SendMessageOptions.DontRequireReceiver);
        }
        CMiscHelp.SetActive(commom_active, true);
        CMiscHelp.SetActive(special_active, true);
    }

    void OnDisActive()
    {
        CMiscHelp.SetActive(commom_active, false);
        CMiscHelp.SetActive(special_active, false);
    }

    /// <summary>
    /// 设置金榜数据
    /// </summary>
    public void SetData(ITopListItem item)
    {
        // Makes sure the cached widgets exist even when SetData is called before Start.
        this.OnPageInit();
        // A null item leaves m_item and the display unchanged.
        if (item == null) { return; }
        m_item = item;
        // Makes Update request the new pair's photos.
        isPhotoReady = false;

        // Example: rank 2 shows the special layout with only rank2Bg and rank2 active. Rank 7
        // shows the commom layout with its rank label set to "7".
        if (m_item._rank > 0 && m_item._rank <= 3)
        {
            CMiscHelp.SetActive(commom, false);
            CMiscHelp.SetActive(special, true);
            CMiscHelp.SetActive(special_rank1Bg, m_item._rank == 1);
            CMiscHelp.SetActive(special_rank2Bg, m_item._rank == 2);
            CMiscHelp.SetActive(special_rank3Bg, m_item._rank == 3);
            CMiscHelp.SetActive(special_rank1, m_item._rank == 1);
            CMiscHelp.SetActive(special_rank2, m_item._rank == 2);
            CMiscHelp.SetActive(special_rank3, m_item._rank == 3);

            // Both labels get the same name. A sex value of 0 shows the male label, and any other
            // value shows the female one.
            special_namemale1.text = item.lover_a_name;
            special_namefemale1.text = item.lover_a_name;
            CMiscHelp.SetActive(special_namemale1, item.lover_a_sex == 0);
            CMiscHelp.SetActive(special_namefemale1, item.lover_a_sex != 0);
            special_namemale2.text = item.lover_b_name;
            specia_namefemale2.text = item.lover_b_name;
            CMiscHelp.SetActive(special_namemale2, item.lover_b_sex == 0);
            CMiscHelp.SetActive(specia_namefemale2, item.lover_b_sex != 0);

            
			// Marks the partner whose user id equals the main role's id. Both markers can show if
			// both ids match.
			CMiscHelp.SetActive(special_ifme1, item.lover_a_userId == IHelp.GetMainRole().GetUserId());
            CMiscHelp.SetActive(special_ifme2, item.lover_b_userId == IHelp.GetMainRole().GetUserId());

            // The VIP sprite is chosen by name, so for example vip level 5 selects sprite "V5". A
            // missing vip widget is skipped.
            if(special_vip1 != null)special_vip1.spriteName = "V"+item.lover_a_viplevel;
            if(special_vip2 != null)special_vip2.spriteName = "V"+item.lover_b_viplevel;
            special_score.text = item.loveValue.ToString();
        }
        else
        {
            CMiscHelp.SetActive(commom, true);
            CMiscHelp.SetActive(special, false);
            // The commom layout shows the rank as a number, whereas ranks 1 to 3 use badges.
            commom_rank.text = item._rank.ToString();

            commom_namemale1.text = item.lover_a_name;
            commom_namefemale1.text = item.lover_a_name;
            CMiscHelp.SetActive(commom_namemale1, item.lover_a_sex == 0);
            CMiscHelp.SetActive(commom_namefemale1, item.lover_a_sex != 0);

            commom_namemale2.text = item.lover_b_name;
            commom_namefemale2.text = item.lover_b_name;
            CMiscHelp.SetActive(commom_namemale2, item.lover_b_sex == 0);
            CMiscHelp.SetActive(commom_namefemale2, item.lover_b_sex != 0);

            CMiscHelp.SetActive(commom_ifme1, item.lover_a_userId == IHelp.GetMainRole().GetUserId());
            CMiscHelp.SetActive(commom_ifme2, item.lover_b_userId == IHelp.GetMainRole().GetUserId());

            if(commom_vip1 != null) commom_vip1.spriteName = "V" + item.lover_a_viplevel;
            if(commom_vip2 != null) commom_vip2.spriteName = "V" + item.lover_b_viplevel;

            commom_score.text = item.loveValue.ToString();
        }
    }

    /// <summary>
    /// 打开对方资料版
    /// </summary>
    /// <param name="go"></param>
    public void OnClickItem(GameObject go)
    {
        // The clicked object's name picks the partner. The parameters are pushed as user id, name,
        // then guild id, with 0 when no chat user info is known. A name other than HeadPhoto1 or
        // HeadPhoto2 leaves the parameters empty, but the menu is still opened.
        if (m_item == null) { return; }
        CDataArray param = new CDataArray();
        if (go.name == "HeadPhoto1")
        {
            param.Push(m_item.lover_a_userId);
            param.Push(m_item.lover_a_name);
            CChatUserInfo chatUser = CChatManager.GetInstance().GetChatUser(m_item.lover_a_userId);
            param.Push(chatUser != null ? chatUser.GuildID : 0);
        }
        if (go.name == "HeadPhoto2")
        {
            param.Push(m_item.lover_b_userId);
            param.Push(m_item.lover_b_name);
            CChatUserInfo chatUser = CChatManager.GetInstance().GetChatUser(m_item.lover_b_userId);
            param.Push(chatUser != null ? chatUser.GuildID : 0);
        }
        // The before and end callbacks stay null when the leaderboard window script is
        // unavailable. They are then passed to the menu as null.
        OnItemClickBefore before = null;
        OnItemClickEnd end = null;
        uiTopListWnd uitopwnd = CTopListManager.GetInstance().GetTopListScript();
        if (null != uitopwnd)
        {
            before = new OnItemClickBefore(uitopwnd.OnShowGuildInfoBefore);
            end = new OnItemClickEnd(uitopwnd.OnShowGuildInfoEnd);
        }
        CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_TOP_COMMON, MenuLevel.Menu_List_First, param, before, end);
    }
    #endregion
}
