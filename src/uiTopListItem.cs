/*
 * A Unity row widget for a ranking list. OnPageInit resolves every child widget from a
 * name-to-path map and must run before SetItem or Update, since both dereference the fields it
 * fills. SetItem copies an ITopListItem into the row and picks name, rank and value layouts from
 * CTopListItemManager's current TopListType. Update keeps retrying the head photo load with the
 * item, size and big-photo flag that SetItem stored, and shows or hides the head-box children by
 * world height. OnClickItem opens a context menu for the row's user.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

using System.Collections.Generic;


using UnityEngine;

public class uiTopListItem : MonoBehaviour
{
    private UILabel _Name;
    private UISprite _VIPLevel;
    private UITexture _HeadPhoto;
    /// <summary>
    /// Three digit sprites for ordinary rows, or an empty array for special rows; its Length is
    /// tested throughout as the ordinary-versus-special switch.
    /// </summary>
    private UISprite[] _ranks_sprite;
    /// <summary>
    /// Medal sprite for special rows; only assigned when OnPageInit runs with isCommman false.
    /// </summary>
    private UISprite _special_rank_value;
    private UISprite m_HeadBox;

    private UILabel _guild_name;
    private UISprite _guild_level;
    private UILabel _user_name;
    private UISprite _user_vip_level;

    private GameObject _ActiveBG;
    private GameObject _DisactiveBG;
    private Transform _root_level;
    private Transform _root_fashion;
    private Transform _root_money;
    private Transform _root_common;
    private Transform _root_guild;
    private Transform _root_cash;
    private Transform _root_horn;

    /// <summary>
    /// False until GetCustomUserPhoto reports success; Awake, OnEnable and SetItem clear it so
    /// Update tries again.
    /// </summary>
    private bool _is_photo_loaded;
    private bool _is_big_photo;
    private ITopListItem m_item;
    /// <summary>
    /// Photo size for the current item, taken from CTopListItemManager by RankPhotoSize; a zero
    /// vector makes SetItem stop early.
    /// </summary>
    private Vector3 _photo_size;

    void Awake()
    {
        _is_photo_loaded = false;
        _is_big_photo = false;
    }

    /// <summary>
    /// Every key read below must be in nameAndPath, or the dictionary indexer throws
    /// KeyNotFoundException. "special_rank_value" is only read when isCommman is false, and
    /// "ranks_sprite_0..2" only when it is true.
    /// </summary>
    public void OnPageInit(Dictionary<string, string> nameAndPath, bool isCommman)
    {
        m_HeadBox = CMiscHelp.GetChildComponent<UISprite>(transform, nameAndPath["HeadBox"]);
        _Name = CMiscHelp.GetChildComponent<UILabel>(transform, nameAndPath["Name"]);
        _VIPLevel = CMiscHelp.GetChildComponent<UISprite>(transform, nameAndPath["VIPLevel"]);
        _HeadPhoto = CMiscHelp.GetChildComponent<UITexture>(transform, nameAndPath["HeadPhoto"]);

        if (isCommman)
        {
            _ranks_sprite = new UISprite[3];
            _ranks_sprite[0] = CMiscHelp.GetChildComponent<UISprite>(transform, nameAndPath["ranks_sprite_0"]);
            _ranks_sprite[1] = CMiscHelp.GetChildComponent<UISprite>(transform, nameAndPath["ranks_sprite_1"]);
            _ranks_sprite[2] = CMiscHelp.GetChildComponent<UISprite>(transform, nameAndPath["ranks_sprite_2"]);
        }
        else
        {
            // An empty array rather than null, so the Length checks in SetItem and the SetRoot
            // helpers still work for special rows.
            _ranks_sprite = new UISprite[0];
            _special_rank_value = CMiscHelp.GetChildComponent<UISprite>(transform, nameAndPath["special_rank_value"]);
        }

        _guild_name = CMiscHelp.GetChildComponent<UILabel>(transform, nameAndPath["guild_name"]);
        _guild_level = CMiscHelp.GetChildComponent<UISprite>(transform, nameAndPath["guild_level"]);
        _user_name = CMiscHelp.GetChildComponent<UILabel>(transform, nameAndPath["user_name"]);
        _user_vip_level = CMiscHelp.GetChildComponent<UISprite>(transform, nameAndPath["user_vip_level"]);

        _ActiveBG = CMiscHelp.GetChildGameObject(transform, nameAndPath["ActiveBG"]);
        _DisactiveBG = CMiscHelp.GetChildGameObject(transform, nameAndPath["DisactiveBG"]);
        // transform.Find returns null for a path that does not exist. SetItem calls gameObject on
        // these roots without checking, so each path must resolve.
        _root_level = transform.Find(nameAndPath["root_level"]);
        _root_fashion = transform.Find(nameAndPath["root_fashion"]);
        _root_money = transform.Find(nameAndPath["root_money"]);
        _root_common = transform.Find(nameAndPath["root_common"]);
        _root_guild = transform.Find(nameAndPath["root_guild"]);
        _root_cash = CMiscHelp.GetChildComponent<Transform>(transform, nameAndPath["root_cash"]);
        _root_horn = CMiscHelp.GetChildComponent<Transform>(transform, nameAndPath["root_horn"]);

        // The row's GameObject must carry a DMListViewSlideOptimize component; GetComponent
        // returns null otherwise and the call throws.
        transform.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);//设置滑动类型
    }
    void Start()
    {
    }

    void OnEnable()
    {
        // A list that recycles rows disables and re-enables them, so clearing the flag here makes
        // Update load the photo again for whatever item the row holds.
        _is_photo_loaded = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Polls once per frame. The return value is stored, so GetCustomUserPhoto keeps being
        // called until it returns true.
        if (!_is_photo_loaded && m_item != null)
        {
            _is_photo_loaded = CMiscHelp.GetCustomUserPhoto(_HeadPhoto, m_item._userID, m_item._photoID, m_item._sex, _photo_size, _is_big_photo);
        }

        // Walks the head box's direct children. A child whose world y is outside −0.6 to 0.6 is
        // hidden: y = 0.7 hides it, while y = 0.5 or exactly 0.6 keeps it shown.
        foreach (Transform headbox in m_HeadBox.transform)
        {
            if (headbox.transform.position.y > 0.6f || headbox.transform.position.y < -0.6f)
            {
                CMiscHelp.SetActive(headbox.gameObject, false);
            }
            else
            {
                CMiscHelp.SetActive(headbox.gameObject, true);
            }
        }
    }

    public ITopListItem GetItemData()
    {
        return m_item;
    }


    /// <summary>
    /// Exactly one of the two backgrounds is active after this call.
    /// </summary>
    public void SetSelectedBG(bool is_active)
    {
        _ActiveBG.SetActive(is_active);
        _DisactiveBG.SetActive(!is_active);
    }

    /// <summary>
    /// Does nothing until SetItem has stored an item.
    /// </summary>
    public void OnClickItem()
    {
        if (m_item == null)
        {
            return;
        }

        // The menu payload is pushed in this order: user ID, name, then guild ID. The guild ID is
        // 0 when the chat manager has no record for the user.
        CDataArray userInfo = new CDataArray();
        userInfo.Push(m_item._userID);
        userInfo.Push(m_item._name);
        CChatUserInfo chatUserInfo = CChatManager.GetInstance().GetChatUser(m_item._userID);
        userInfo.Push(chatUserInfo != null ? chatUserInfo.GuildID : 0);

        OnItemClickBefore shownctBe = null;
        OnItemClickEnd showScriptEnd = null;

        // The guild-info callbacks are wired only when the top list window script exists;
        // otherwise both are passed as null.
        uiTopListWnd uiScript = CTopListManager.GetInstance().GetTopListScript();
        if (null != uiScript)
        {
            shownctBe = uiScript.OnShowGuildInfoBefore;
            showScriptEnd = uiScript.OnShowGuildInfoEnd;
        }

        CMenuManager.GetInstance().OnShowMenu(MainMenuType.MAIN_MENU_TYPE_TOP_COMMON, MenuLevel.Menu_List_First, userInfo, shownctBe, showScriptEnd);

        // Sets the page to return to after the menu so that it is the top list.
        CWndController.GetInstance().CustomReturnPage = enumPersonPage.PersonPage_TopList;
        // Notifies the row's great-grandparent. With DontRequireReceiver, a missing SetItemDisable
        // method raises no error.
        transform.parent.parent.parent.SendMessage("SetItemDisable", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Rejects a null item and any photo_type from PHOTO_SIZE_TYPE_MAX up to, but not including,
    /// PHOTO_SIZE_MAXIMUM.
    /// </summary>
    public void SetItem(ITopListItem item, RankPhotoSize photo_type)
    {
        // common ui
        if (item == null || (photo_type < RankPhotoSize.PHOTO_SIZE_MAXIMUM && photo_type >= RankPhotoSize.PHOTO_SIZE_TYPE_MAX))
        {
            return;
        }

        // 如果上一个item与此item相同，则不重复设置
        if (m_item != null)
        {
            // Only user ID, photo ID, rank and value are compared. An item that differs only in
            // name, VIP level or guild fields leaves the row as it was.
            if (m_item._userID == item._userID
                && m_item._photoID == item._photoID
                && m_item._rank == item._rank
                && m_item._value == item._value)
            {
                return;
            }
        }

        // 将之前设置的全部关闭
        _root_common.gameObject.SetActive(false);
        // All value roots except the horn root are hidden here, so at most one is shown again by
        // the switch at the end.
        _root_fashion.gameObject.SetActive(false);
        _root_level.gameObject.SetActive(false);
        _root_money.gameObject.SetActive(false);
        _root_guild.gameObject.SetActive(false);
        CMiscHelp.SetActive(_root_cash, false);

        _is_photo_loaded = false;
        _photo_size = CTopListItemManager.GetInstance().GetPhotoSize(photo_type);
        // A zero size ends the call after the roots are hidden but before m_item is replaced, so
        // the row keeps its previous item and shows no value root.
        if (_photo_size == Vector3.zero)
        {
            return;
        }

        m_item = item;
        // Guild lists show guild name, guild level and user name in place of the plain name and
        // VIP widgets, and other lists do the reverse.
        if (CTopListItemManager.GetInstance().TopListType == enumTopListType.enumTopList_TotalGuild)
        {
            _Name.gameObject.SetActive(false);
            _VIPLevel.gameObject.SetActive(false);

            _guild_name.gameObject.SetActive(true);
            _guild_level.gameObject.SetActive(true);
            _user_name.gameObject.SetActive(true);
            _guild_name.text = m_item._guildName;
            _user_name.text = m_item._name;
            _user_name.color = ZaldaDor.Framework.Misc.CMiscHelp.GetRoleNameColor(m_item._member_level, m_item._userID, m_item._sex);
            // The VIP sprite shows here only for levels 1 to 9; for example, level 10 hides it.
            // The other branch asks CVipManager.IsValid instead.
            if (m_item._vipLevel > 0 && m_item._vipLevel < 10)
            {
                _user_vip_level.gameObject.SetActive(true);
                CVipManager.SetVipLevel(_user_vip_level, m_item._vipLevel);
                // Runs after the VIP sprite is set, so the sprite is positioned next to the name
                // label.
                CMiscHelp.AdjustVipPosition(_user_name, _user_vip_level.gameObject);
            }
            else
            {
                _user_vip_level.gameObject.SetActive(false);
            }
        }
        else
        {
            _guild_name.gameObject.SetActive(false);
            _guild_level.gameObject.SetActive(false);
            _user_name.gameObject.SetActive(false);
            _user_vip_level.gameObject.SetActive(false);

            if (m_HeadBox != null)
            {
                // Looks up the head-box sprite name in PersonaliseConfig by the item's head box
                // ID.
                m_HeadBox.spriteName = PersonaliseConfig.GetInstance().GetUserHeadBoxInfoByID(m_item._headBoxID).headBoxName;
            }

            _Name.gameObject.SetActive(true);
            _Name.text = m_item._name;
            _Name.color = ZaldaDor.Framework.Misc.CMiscHelp.GetRoleNameColor(m_item._member_level, m_item._userID, m_item._sex);
            if (CVipManager.GetInstance().IsValid(m_item._vipLevel))
            {
                _VIPLevel.gameObject.SetActive(true);
                CVipManager.SetVipLevel(_VIPLevel, m_item._vipLevel);
                CMiscHelp.AdjustVipPosition(_Name, _VIPLevel.gameObject);
            }
            else
            {
                _VIPLevel.gameObject.SetActive(false);
            }
        }

        // Both axes must exceed 150. For example, 200×200 sets the big-photo flag, while 200×100
        // leaves it as it was.
        if (_photo_size.x > 150 && _photo_size.y > 150)
        {
            _is_big_photo = true;
        }
        // This is the first load attempt. If it returns false, Update keeps retrying.
        _is_photo_loaded = CMiscHelp.GetCustomUserPhoto(_HeadPhoto, m_item._userID, m_item._photoID, m_item._sex, _photo_size,_is_big_photo);

        // Ordinary rows draw the rank with "N" digit sprites. Rank 7 shows only the middle sprite
        // as "N7". Rank 42 shows "N4" and "N2" in the first two sprites and hides the third. Rank
        // 123 fills all three. Longer ranks show only their first three digits, so 1234 shows
        // "N1", "N2", "N3".
        if (_ranks_sprite.Length != 0 && item._rank != 0)
        {
            if (item._rank > 0 && item._rank < 10)
            {
                _ranks_sprite[0].gameObject.SetActive(false);
                _ranks_sprite[2].gameObject.SetActive(false);

                _ranks_sprite[1].gameObject.SetActive(true);
                _ranks_sprite[1].spriteName = "N" + item._rank;
            }
            else if (item._rank > 9 && item._rank < 100)
            {
                _ranks_sprite[0].gameObject.SetActive(true);
                _ranks_sprite[1].gameObject.SetActive(true);
                _ranks_sprite[2].gameObject.SetActive(false);

                string str = item._rank.ToString();
                _ranks_sprite[0].spriteName = "N" + str[0];
                _ranks_sprite[1].spriteName = "N" + str[1];
            }
            else
            {
                string str = item._rank.ToString();
                for (int i = 0; i < _ranks_sprite.Length; ++i)
                {
                    _ranks_sprite[i].spriteName = "N" + str[i];
                    _ranks_sprite[i].gameObject.SetActive(true);
                }
            }
        }
        else if (item._rank == 1)
        {
            _special_rank_value.spriteName = "1st";
        }

        else if (item._rank == 2)
        {
            _special_rank_value.spriteName = "2nd";
        }

        else if (item._rank == 3)
        {
            _special_rank_value.spriteName = "3rd";
        }

        // Picks the one value root for the list type. WeekHorn uses the common root, WeekLovers
        // calls the empty SetRootCouple, and music or unlisted types show no value root.
        switch (CTopListItemManager.GetInstance().TopListType)
        {
            case enumTopListType.enumTopList_TotalLevel:
                {
                    SetRootLevel();
                }
                break;
            case enumTopListType.enumTopList_TotalFashion:
                {
                    SetRootFashion();
                }
                break;

            case enumTopListType.enumTopList_TotalConsume:
            case enumTopListType.enumTopList_WeekConsume:
                {
                    SetRootMoney();
                }
                break;
            case enumTopListType.enumTopList_WeekCharm:
            case enumTopListType.enumTopList_WeekScore:
            case enumTopListType.enumTopList_WeekWin:
            case enumTopListType.enumTopList_TotalFans:
                {
                    SetRootCommon();
                }
                break;
            case enumTopListType.enumTopList_TotalGuild:
            case enumTopListType.enumTopList_WeekguildContribution:
                {
                    SetRootGuild();
                }
                break;
            case enumTopListType.enumTopList_TotalRecharge:
            case enumTopListType.enumTopList_WeekRecharge:
                {
                    SetRootCash();
                }
                break;

            case enumTopListType.enumTopList_WeekLovers:
                {
                    SetRootCouple();
                }
                break;

            case enumTopListType.enumTopList_WeekHorn:
                {
                    SetRootCommon();

                }
                break;
            case enumTopListType.enumTopList_music:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The label shows the raw stored value, and the digits show the level that LevelConfig derives
    /// from it. A level of 0 stops before any digits are placed.
    /// </summary>
    void SetRootLevel()
    {
        _root_level.gameObject.SetActive(true);

        Transform label_val = _root_level.FindChild("label_level");
        if (null == label_val)
        {
            return;
        }

        UILabel label = label_val.gameObject.GetComponent<UILabel>();
        if (null == label)
        {
            return;
        }

        label.text = m_item._value.ToString();
        int val = LevelConfig.GetInstance().GetLevelFromExp(m_item._value);
        if (0 == val)
        {
            return;
        }

        Transform root = _root_level.Find("Number0");
        if (_ranks_sprite.Length != 0)
        {
            float x_pos = 0;

            // AdjustNumberLocation returns an x position through x_pos, and the "LV" label is
            // moved to that x.
            CTopListItemManager.GetInstance().AdjustNumberLocation(root, val, "F", ref x_pos);
            Transform LV_Label = _root_level.FindChild("LV");
            if (LV_Label != null)
            {
                LV_Label.transform.localPosition = new Vector3(x_pos, LV_Label.transform.localPosition.y, LV_Label.transform.localPosition.z);
            }
        }
        else
        {
            // Special rows, with no rank digits, use the manager's first-place layout instead.
            CTopListItemManager.GetInstance().AdjustNumberLocationForFirst(root, val);
        }
    }

    /// <summary>
    /// Draws the stored value directly and places the star sprite 15 units left of the x position
    /// returned for the number.
    /// </summary>
    void SetRootFashion()
    {
        _root_fashion.gameObject.SetActive(true);

        Transform root = _root_fashion.Find("Number0");
        if (_ranks_sprite.Length != 0)
        {
            float x_pos = 0;
            CTopListItemManager.GetInstance().AdjustNumberLocation(root, m_item._value, "F", ref x_pos);
            Transform starTransform = _root_fashion.FindChild("star");
            if (starTransform != null)
            {
                starTransform.transform.localPosition = new Vector3(x_pos - 15, starTransform.transform.localPosition.y, starTransform.transform.localPosition.z);
            }
        }
        else
        {
            CTopListItemManager.GetInstance().AdjustNumberLocationForFirst(root, m_item._value);
        }
    }

    /// <summary>
    /// Draws the stored value and places the "zuan" sprite 15 units left of the returned x
    /// position.
    /// </summary>
    void SetRootMoney()
    {
        _root_money.gameObject.SetActive(true);

        Transform root = _root_money.FindChild("Number0");
        if (_ranks_sprite.Length != 0)
        {
            float x_pos = 0;
            CTopListItemManager.GetInstance().AdjustNumberLocation(root, m_item._value, "F", ref x_pos);
            Transform zuanTransform = _root_money.FindChild("zuan");
            if (zuanTransform != null)
            {
                zuanTransform.transform.localPosition = new Vector3(x_pos - 15, zuanTransform.transform.localPosition.y, zuanTransform.transform.localPosition.z);
            }
        }
        else
        {
            CTopListItemManager.GetInstance().AdjustNumberLocationForFirst(root, m_item._value);
        }
    }

    void SetRootCouple()
    {
    }

    /// <summary>
    /// Draws the stored value under the horn root. The "horn" icon is searched for under the money
    /// root.
    /// </summary>
    void SetRootHorn()
    {
        CMiscHelp.SetActive(_root_horn, true);
        if (_root_horn == null)
        {
            return;
        }

        Transform root = _root_horn.FindChild("Number0");
        if (_ranks_sprite.Length != 0)
        {
            float x_pos = 0;
            CTopListItemManager.GetInstance().AdjustNumberLocation(root, m_item._value, "F", ref x_pos);
            Transform hornTransform = _root_money.FindChild("horn");
            if (hornTransform != null)
            {
                hornTransform.transform.localPosition = new Vector3(x_pos - 15, hornTransform.transform.localPosition.y, hornTransform.transform.localPosition.z);
            }
        }
        else
        {
            CTopListItemManager.GetInstance().AdjustNumberLocationForFirst(root, m_item._value);
        }
    }

    /// <summary>
    /// Draws the stored value under the cash root and shows one of its two icons. Nothing is shown
    /// when the cash root is missing.
    /// </summary>
    void SetRootCash()
    {
        if (_root_cash == null)
        {
            return;
        }

        // The list type's integer value picks the icon. Type 9 shows the "Cash" icon, and any
        // other type shows "zuan".
        int currentIndex = (int)CTopListItemManager.GetInstance().TopListType;

        Transform zuanTransform = _root_cash.FindChild("zuan");
        Transform cashTransform = _root_cash.FindChild("Cash");

        CMiscHelp.SetActive(_root_cash, true);

        Transform root = _root_cash.FindChild("Number0");
        if (_ranks_sprite.Length != 0)
        {
            float x_pos = 0;
            CTopListItemManager.GetInstance().AdjustNumberLocation(root, m_item._value, "F", ref x_pos);
            // Icons are toggled only when both are found. In ordinary rows the Cash icon sits 30
            // units left of the number's x position, and zuan sits 15 units left.
            if (zuanTransform != null && cashTransform != null)
            {
                if (currentIndex == 9)
                {
                    cashTransform.transform.localPosition = new Vector3(x_pos - 30, cashTransform.transform.localPosition.y, cashTransform.transform.localPosition.z);
                    CMiscHelp.SetActive(cashTransform, true);
                    CMiscHelp.SetActive(zuanTransform, false);
                }
                else
                {
                    zuanTransform.transform.localPosition = new Vector3(x_pos - 15, zuanTransform.transform.localPosition.y, base.transform.localPosition.z);
                    CMiscHelp.SetActive(zuanTransform, true);
                    CMiscHelp.SetActive(cashTransform, false);
                }
            }
        }
        else
        {
            // Special rows make the same icon choice but keep the icons' existing positions.
            if (zuanTransform != null && cashTransform != null)
            {
                if (currentIndex == 9)
                {
                    CMiscHelp.SetActive(cashTransform, true);
                    CMiscHelp.SetActive(zuanTransform, false);
                }
                else
                {
                    CMiscHelp.SetActive(cashTransform, false);
                    CMiscHelp.SetActive(zuanTransform, true);
                }
            }
            CTopListItemManager.GetInstance().AdjustNumberLocationForFirst(root, m_item._value);
        }
    }

    /// <summary>
    /// Shows the value with no icon. On ordinary rows, the x_pos returned by AdjustNumberLocation
    /// is not used.
    /// </summary>
    void SetRootCommon()
    {
        _root_common.gameObject.SetActive(true);

        Transform root = _root_common.FindChild("Number0");
        if (_ranks_sprite.Length != 0)
        {
            float x_pos = 0;
            CTopListItemManager.GetInstance().AdjustNumberLocation(root, m_item._value, "F", ref x_pos);
        }
        else
        {
            CTopListItemManager.GetInstance().AdjustNumberLocationForFirst(root, m_item._value);
        }
    }

    /// <summary>
    /// Works like SetRootLevel, but converts the value with the guild level table and places the
    /// guild root's "LV" label.
    /// </summary>
    void SetRootGuild()
    {
        _root_guild.gameObject.SetActive(true);

        Transform label_val = _root_guild.FindChild("label_level");
        if (null == label_val)
        {
            return;
        }

        UILabel label = label_val.gameObject.GetComponent<UILabel>();
        if (null == label)
        {
            return;
        }

        label.text = m_item._value.ToString();
        int val = LevelConfig.GetInstance().GetGuildLevelFromExp(m_item._value);
        if (0 == val)
        {
            return;
        }

        Transform root = _root_guild.Find("Number0");
        if (_ranks_sprite.Length != 0)
        {
            float x_pos = 0;

            CTopListItemManager.GetInstance().AdjustNumberLocation(root, val, "F", ref x_pos);
            Transform LV_Label = _root_guild.FindChild("LV");
            if (LV_Label != null)
            {
                LV_Label.transform.localPosition = new Vector3(x_pos, LV_Label.transform.localPosition.y, LV_Label.transform.localPosition.z);
            }
        }
        else
        {
            CTopListItemManager.GetInstance().AdjustNumberLocationForFirst(root, val);
        }
    }

    /// <summary>
    /// Hides every sprite in digits, then writes the first min(digits.Length, digit count)
    /// characters of value. For example, 57 with three sprites gives "F5" and "F7" and leaves the
    /// third hidden. 12345 gives "F1", "F2" and "F3". An empty array returns at once.
    /// </summary>
    private void SetRoot(UISprite[] digits, int value, bool is_rank_value)
    {
        if (digits.Length == 0)
        {
            return;
        }

        int i;
        for (i = 0; i < digits.Length; ++i)
        {
            digits[i].gameObject.SetActive(false);
        }

        char[] num = value.ToString().ToCharArray();
        // Caps the loop at the array length so a long value cannot index past the sprites.
        int len = num.Length > digits.Length ? digits.Length : num.Length;
        for (i = 0; i < len; ++i)
        {
            // 0x46 = 'F' , 0x4E = 'N'
            if (!is_rank_value)
            {
                digits[i].spriteName = "F" + num[i];
            }
            else
            {
                digits[i].spriteName = "N" + num[i];
            }

            digits[i].gameObject.SetActive(true);
        }
    }
}
