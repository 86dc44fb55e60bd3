/*
 * Drives one row of a leaderboard reward list for a given rank type and grade. The row shows a
 * rank badge for the grade's rank range and pages through the rewards four slots at a time with
 * left and right buttons. SetItem resets the row through InitItem and reads counts and rewards
 * from CTopRewardManager. It then picks a badge, has ProcessItemInformation split the honour title
 * and items into pages in _item_information, and has LoadIcon fill the slots for _cur_page. While
 * any item texture fails to load, LoadIcon returns false and Update calls it again every frame.
 * OnPageInit must run first, since every other method uses the transforms and scales it caches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiTopRewardItem : MonoBehaviour
{
    /// <summary>
    /// One slot's content: either an honour title, where _is_tile is true and _item_id holds the
    /// title id, or a reward item with its count.
    /// </summary>
    public class ItemInformation
    {
        public bool _is_tile;
        public int _item_id;
        public int _item_count;
        public ItemInformation()
        {
            _is_tile = false;
            _item_id = 0;
            _item_count = 0;
        }
    }
    /// <summary>
    /// Number of slots on one page; all paging arithmetic divides by this.
    /// </summary>
    private static readonly int MAX_ITEMS_ONE_COLUMN = 4;

    private Transform m_RewardRoot;
    private GameObject m_BtnLeft;
    private GameObject m_BtnRight;
    private Transform[] m_ItemRoot;
    private Transform[] m_ItemFrame;
    private Transform[] m_RankIcons;//rankIcon{1 2 3 4 5}
    /// <summary>
    /// Scale of each slot's "UI" child as laid out at init, restored after the placeholder image
    /// overrides it with its own pixel size.
    /// </summary>
    private Vector3[] m_RecordStartScale;
    /// <summary>
    /// Keyed by page index from 0 to _max_page - 1; LoadIcon reads the entry for _cur_page, so that
    /// key must exist.
    /// </summary>
    private Dictionary<int, List<ItemInformation>> _item_information;
    private int _rank_type;
    private int _grade;
    /// <summary>
    /// False means a texture is still missing and Update owes a retry; it starts true so that
    /// Update does nothing before SetItem runs.
    /// </summary>
    private bool _is_ready = true;
    private int _max_page;
    private int _cur_page;

    public void OnPageInit()
    {
        m_RewardRoot = transform.Find("root");
        m_BtnLeft = transform.Find("root/rankitems/icons/BtnLeft").gameObject;
        m_BtnRight = transform.Find("root/rankitems/icons/BtnRight").gameObject;

        m_ItemRoot = new Transform[MAX_ITEMS_ONE_COLUMN];
        m_ItemRoot[0] = transform.Find("root/rankitems/icons/neikuang01");
        m_ItemRoot[1] = transform.Find("root/rankitems/icons/neikuang02");
        m_ItemRoot[2] = transform.Find("root/rankitems/icons/neikuang03");
        m_ItemRoot[3] = transform.Find("root/rankitems/icons/neikuang04");
        m_ItemFrame = new Transform[MAX_ITEMS_ONE_COLUMN];
        m_ItemFrame[0] = transform.Find("root/rankitems/icons/neikuang01/neikuang");
        m_ItemFrame[1] = transform.Find("root/rankitems/icons/neikuang02/neikuang");
        m_ItemFrame[2] = transform.Find("root/rankitems/icons/neikuang03/neikuang");
        m_ItemFrame[3] = transform.Find("root/rankitems/icons/neikuang04/neikuang");

        m_RecordStartScale = new Vector3[MAX_ITEMS_ONE_COLUMN];
        m_RecordStartScale[0] = m_ItemRoot[0].transform.Find("UI").localScale;
        m_RecordStartScale[1] = m_ItemRoot[1].transform.Find("UI").localScale;
        m_RecordStartScale[2] = m_ItemRoot[2].transform.Find("UI").localScale;
        m_RecordStartScale[3] = m_ItemRoot[3].transform.Find("UI").localScale;

        // Six badge slots: indices 0 to 2 are ranks 1 to 3, and indices 3, 4 and 5 are rankIcon4,
        // rankIcon5 and rankIcon6.
        m_RankIcons = new Transform[6];
        m_RankIcons[0] = transform.Find("root/rankitems/1");
        m_RankIcons[1] = transform.Find("root/rankitems/2");
        m_RankIcons[2] = transform.Find("root/rankitems/3");
        m_RankIcons[3] = transform.Find("root/rankitems/rankIcon4");
        m_RankIcons[4] = transform.Find("root/rankitems/rankIcon5");
        m_RankIcons[5] = CMiscHelp.GetChildComponent<Transform>(transform, "root/rankitems/rankIcon6");
        transform.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
		for (int i = 0, max=m_ItemFrame.Length; i < max; i++) {
			m_ItemFrame [i].GetComponent<UISprite> ().holdScale = true;
		}
    }

    void Update()
    {
        if (!_is_ready)
        {
            _is_ready = LoadIcon();
        }
    }

    /// <summary>
    /// The button is identified by its GameObject name. A click at either end leaves the page
    /// unchanged but still reloads. With _max_page 2, BtnRight on page 0 moves to page 1, hides
    /// BtnRight and shows BtnLeft.
    /// </summary>
    void OnClickLRBtn(GameObject obj)
    {
        if (obj.name == "BtnLeft" && _cur_page != 0)
        {
            UnityEngine.Debug.Log("Click Left Button");
            _cur_page--;
        }
        else if (obj.name == "BtnRight" && _cur_page < _max_page - 1)
        {
            UnityEngine.Debug.Log("Click Right Button");
            _cur_page++;
        }
        m_BtnLeft.gameObject.SetActive(_cur_page > 0);
        m_BtnRight.gameObject.SetActive(_cur_page < _max_page - 1);
        _is_ready = LoadIcon();
    }

    public void InitItem()
    {
        // Resets the row to a hidden, empty state; rows are reused by the list, so stale badges or
        // slots must not carry over. An empty row has no icons to load.
        _grade = 0;
        _rank_type = 0;
        _max_page = 0;
        _cur_page = 0;
        m_BtnLeft.gameObject.SetActive(false);
        m_BtnRight.gameObject.SetActive(false);
		m_RewardRoot.gameObject.SetActive(false);
        for (int i = 0; i < m_ItemRoot.Length; i++)
        {
            m_ItemRoot[i].gameObject.SetActive(false);
        }

        for( int i=0;i<m_RankIcons.Length;i++)
        {
            m_RankIcons[i].gameObject.SetActive(false);
        }
        _is_ready = true;
    }

    public void SetItem(int rank_type, int grade)
    {
		InitItem ();

        // When the grade has no rewards, the row stays hidden from InitItem and no badge or page
        // is set up.
        int count = CTopRewardManager.GetInstance().GetRewardsCountByGrade(rank_type, grade);
        if (count == 0)
        {
            return;
        }
        CTopRewardManager.TopReward reward = CTopRewardManager.GetInstance().GetRewardsByGrade(rank_type, grade);
        if (reward == null)
        {
            return;
        }
        _rank_type = rank_type;
        _grade = grade;
        _max_page = _cur_page = 0;
		m_RewardRoot.gameObject.SetActive (true);
        int total_page = 0;
        // The honour title, when the grade has one, takes a slot on page 0 as in
        // ProcessItemInformation.
        count += (CTopRewardManager.GetInstance().GetTitlesByGrade(rank_type, grade) != null) ? 1 : 0;
        // Ceiling division, e.g. 5 slots / 4 per page = 2 pages; this only decides whether
        // BtnRight shows.
        if( count % MAX_ITEMS_ONE_COLUMN == 0)
        {
            total_page = count / MAX_ITEMS_ONE_COLUMN;
        }
        else
        {
            total_page = count / MAX_ITEMS_ONE_COLUMN + 1;
        }
        // The first page is shown initially, so only the right button can be needed.
        if (total_page > 1)
        {
            m_BtnLeft.gameObject.SetActive(false);
            m_BtnRight.gameObject.SetActive(true);
        }
        else
        {
            m_BtnLeft.gameObject.SetActive(false);
            m_BtnRight.gameObject.SetActive(false);
        }

        // Badge choice by rank range: a single rank 1, 2 or 3 uses badges 0 to 2, and a range like
        // 4 to 10 uses rankIcon4. A range from 11 to 50 uses rankIcon6 at index 5, and 51 to 100
        // uses rankIcon5 at index 4. Any other range, or a single rank above 3, shows no badge.
        int min_rank = reward._min_rank;
        int max_rank = reward._max_rank;
        if (min_rank == max_rank)
        {
            if (min_rank == 1)
            {
                m_RankIcons[0].gameObject.SetActive(true);
            }
            else if( min_rank==2)
            {
                m_RankIcons[1].gameObject.SetActive(true);
            }
            else if( min_rank==3)
            {
                m_RankIcons[2].gameObject.SetActive(true);
            }
        }
        else if (min_rank < 10 && max_rank == 10)
        {
            m_RankIcons[3].gameObject.SetActive(true);

        }
        else if (min_rank > 10 && max_rank == 50)
        {
            m_RankIcons[5].gameObject.SetActive(true);

        }
        else if (min_rank > 50 && max_rank == 100)
        {
            m_RankIcons[4].gameObject.SetActive(true);

        }


        // LoadIcon later resets slot visibility to match the page actually shown.
        for (int i = 0; i < reward._items.Count && i < m_ItemRoot.Length; i++)
        {
            m_ItemRoot[i].gameObject.SetActive(true);
        }
        // ProcessItemInformation must run before LoadIcon, which reads the page list it builds.
        ProcessItemInformation();
        _is_ready = LoadIcon();
    }

    //返回false表示有图片加载失败
    bool LoadIcon()
    {
        bool result = true;
        List<ItemInformation> current_items = _item_information[_cur_page];
        // If a page holds more entries than there are slots, nothing is drawn and the row still
        // counts as ready.
        if (current_items.Count > m_ItemRoot.Length)
        {
            return true;
        }
        for (int i = 0; i < current_items.Count; i++)
        {
            bool is_tile = current_items[i]._is_tile;
            int item_id = current_items[i]._item_id;
            // A title slot sets the frame sprite to "ch" plus the title level and then hides it.
            // Its texture comes from the specific texture id when one is set (not -1), and that
            // case grows the recorded scale by 30 on x and y; otherwise the texture comes from the
            // level.
            if (is_tile == true)
            {
                Transform uiframe = m_ItemFrame[i];
                Transform uibg = m_ItemRoot[i].transform.FindChild("UI");

                CTitleManager.CTitleDesc title_desc = CTitleManager.GetInstance().GetTitleDescById(item_id);
                if (title_desc != null && uiframe != null && uibg != null)
                {
                    UISprite uisprite = uiframe.gameObject.GetComponent<UISprite>();
                    if( uisprite != null )
                    {
                        uisprite.spriteName = "ch" + title_desc.m_level;
                        uisprite.transform.localScale = uiframe.localScale;
                        CMiscHelp.SetActive(uisprite.transform, false);
                    }
                    UITexture uitexture = uibg.gameObject.GetComponent<UITexture>(); ;
                    if (uitexture != null)
                    {
                        Texture2D tex = null;

                        if (title_desc.m_specificTitleTexID != -1)
                        {
                            tex = CMiscHelp.GetDestinationRes("ui/chenghaoICON/cht0" + title_desc.m_specificTitleTexID) as Texture2D;
                            uitexture.transform.localScale = m_RecordStartScale[i] + new Vector3(30f, 30f, 0f);

                        }
                        else
                        {
                            tex = CMiscHelp.GetDestinationRes("ui/chenghaoICON/cht0" + title_desc.m_level) as Texture2D;
                            uitexture.transform.localScale = m_RecordStartScale[i];

                        }
                    
                        uitexture.mainTexture = tex;
                        uitexture.transform.localEulerAngles = new Vector3( 0, 0, 0);
                    }

                }
                m_ItemRoot[i].gameObject.SetActive(true);
                // Title slots show no count text.
                Transform uitext = m_ItemRoot[i].transform.FindChild("Num");
                if (uitext != null)
                {
                    UILabel uilabel = uitext.gameObject.GetComponent<UILabel>();
                    if (uilabel != null)
                    {
                        uilabel.text = "";
                    }
                }
            }
            else
            {
                //1.先加载item_pic
                Transform uibg = m_ItemRoot[i].transform.FindChild("UI");
                UITexture ui_item_sprite = (null == uibg) ? null : uibg.gameObject.GetComponent<UITexture>();
                if (null != ui_item_sprite)
                {
                    string itemPic = CShopManager.GetIconPath(item_id);
                    Texture2D tex = IResourceManager.GetInstance().CreateResource(itemPic, false) as Texture2D;

                    // A failed load marks the whole page as not ready and shows the "wait" image
                    // instead. Its rotation is 360 minus 360 times the fractional part of the
                    // level time, e.g. 12.25 s gives 270 degrees. Because Update retries every
                    // frame until the load succeeds, the image turns once per second.
                    if (null == tex)
                    {
                        result = false;
                        Texture default_image = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                        if (null != default_image)
                        {
                            ui_item_sprite.mainTexture = default_image;
                            float offset_time = Time.timeSinceLevelLoad;
                            offset_time = 360f - 360f * (offset_time - Mathf.Floor(offset_time));
                            ui_item_sprite.transform.localEulerAngles = new Vector3(0f, 0f, offset_time);
                            ui_item_sprite.transform.localScale = new Vector3(default_image.width, default_image.height, 1f);
                            ui_item_sprite.gameObject.SetActive(true);
                        }
                    }
                    else
                    {

                        // Undoes the placeholder's pixel-size scale and rotation.
                        ui_item_sprite.mainTexture = tex;
                        ui_item_sprite.transform.localScale = m_RecordStartScale[i];
                        ui_item_sprite.transform.localEulerAngles = new Vector3(0, 0, 0);
                        ui_item_sprite.gameObject.SetActive(true);

                    }

                    m_ItemRoot[i].gameObject.SetActive(true);
                }
                //2.再加载文本
                Transform uitext = m_ItemRoot[i].transform.FindChild("Num");
                if (uitext != null)
                {
                    //item_number
                    UILabel uilabel = uitext.gameObject.GetComponent<UILabel>();
                    if (uilabel != null)
                    {
                        if (current_items[i]._is_tile == true)
                        {
                            uilabel.text = "";
                        }
                        else
                        {
                            // An item count of 5 shows as "X5".
                            uilabel.text = "X" + current_items[i]._item_count;
                        }

                    }
                }
            }
        }
        //过滤多余格子，
        if (current_items.Count < m_ItemRoot.Length)
        {
            for (int i = current_items.Count; i < m_ItemRoot.Length; i++)
            {
                m_ItemRoot[i].gameObject.SetActive(false);
            }
        }
        return result;
    }

    //重新组织数据
    private void ProcessItemInformation()
    {
        // Rebuilt from scratch on each SetItem, so pages from a previous grade never remain.
        _item_information = new Dictionary<int, List<ItemInformation>>();
		// A grade with an honour title reserves a slot for it on page 0, e.g. 7 items + 1 = 8
		// gives 2 pages.
		int total = CTopRewardManager.GetInstance().GetRewardsCountByGrade(_rank_type, _grade) + ((CTopRewardManager.GetInstance().GetTitlesByGrade(_rank_type, _grade) != null) ? 1 : 0);
        if (total % MAX_ITEMS_ONE_COLUMN == 0)
        {
            _max_page = total / MAX_ITEMS_ONE_COLUMN;
        }
        else
        {
            _max_page = total / MAX_ITEMS_ONE_COLUMN + 1;
        }
        // Shared cursor into reward._items across all pages, so each page continues where the
        // previous one stopped.
        int count = 0;
        for (int i = 0; i < _max_page; i++)
        {
            List<ItemInformation> items = new List<ItemInformation>();
            // Page 0 puts the title first when the grade has one, then fills with items until four
            // slots are used. For example, a title plus 7 items gives page 0 the title and items 0
            // to 2, and page 1 items 3 to 6.
            if (i == 0)
            {
                CTopRewardManager.TopTitle tinfo = CTopRewardManager.GetInstance().GetTitlesByGrade(_rank_type, _grade);
                if (tinfo != null)
                {
                    ItemInformation temp = new ItemInformation();
                    temp._item_id = tinfo._title_id;
                    temp._is_tile = true;
                    items.Add(temp);
                }
                CTopRewardManager.TopReward reward = CTopRewardManager.GetInstance().GetRewardsByGrade(_rank_type, _grade);
                if (reward != null)
                {
                    // Capped at four, but the break below stops earlier when the title has already
                    // taken a slot.
                    int number = (reward._items.Count < MAX_ITEMS_ONE_COLUMN) ? reward._items.Count : MAX_ITEMS_ONE_COLUMN;
                    for (int j = 0; j < number; j++)
                    {
                        ItemInformation temp = new ItemInformation();
                        temp._item_count = reward._items[count]._item_count;
                        temp._item_id = reward._items[count++]._item_id;
                        temp._is_tile = false;
                        items.Add(temp);
                        if (items.Count == MAX_ITEMS_ONE_COLUMN)
                        {//注意此处是如果每组超过MAX_ITEMS_ONE_COLUMN个物品则会截断后面的物品。
                            break;
                        }
                    }
                }

                _item_information[i] = items;
            }
            else
            {
                CTopRewardManager.TopReward reward = CTopRewardManager.GetInstance().GetRewardsByGrade(_rank_type, _grade);
                if (reward != null)
                {
                    // Continues from where page 0 stopped.
                    int number = (reward._items.Count - count < MAX_ITEMS_ONE_COLUMN) ? reward._items.Count - count : MAX_ITEMS_ONE_COLUMN;
                    for (int j = 0; j < number; j++)
                    {
                        ItemInformation temp = new ItemInformation();
                        temp._item_count = reward._items[count]._item_count;
                        temp._item_id = reward._items[count++]._item_id;
                        temp._is_tile = false;
                        items.Add(temp);
                        if (items.Count == MAX_ITEMS_ONE_COLUMN)
                        {
                            break;
                        }
                    }
                }
                _item_information[i] = items;
            }
        }
    }
}
