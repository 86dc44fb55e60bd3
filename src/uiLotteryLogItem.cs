/*
 * One row of the lottery log: a player name coloured by sex, an optional VIP badge and a formatted
 * line naming the item won. OnPageInit must run before SetItem, because SetItem uses the labels it
 * finds. SetItem clears the row first, so a reused row keeps nothing from its previous entry.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiLotteryLogItem : MonoBehaviour
{
    UILabel _usr_name;
    UISprite _vip_level;
    UILabel _info_desc;
    bool isPageInit = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            _usr_name = transform.Find("root/name").GetComponent<UILabel>();
            _vip_level = transform.Find("root/vip").GetComponent<UISprite>();
            _info_desc = transform.Find("root/desc").GetComponent<UILabel>();
        }
    }

    void Init()
    {
        _usr_name.text = "";    
        _info_desc.text = "";                
        _vip_level.gameObject.SetActive(false);
    }

    /// <summary>
    /// An empty or null name leaves the name label blank.
    /// </summary>
    public void SetItem(string name, int sex, int vip, string item_name)
    {
        this.Init();  
        if (!string.IsNullOrEmpty(name))
        {
            _usr_name.text = name;
            _usr_name.color = CMiscHelp.GetRoleNameColor(0, false, (int)(sex));
        }
        // The VIP badge appears only for levels 1 to 9, and the name is repositioned next to it
        // only then.
        if (vip > 0 && vip < 10)
        {
            _vip_level.gameObject.SetActive(true);
            CVipManager.SetVipLevel(_vip_level, vip);
            CMiscHelp.AdjustVipPosition(_usr_name, _vip_level.gameObject);
        }
      
        string desc = CTextHelp.GetInstance().GetText("LotteryInfoDesc");      
        _info_desc.text = String.Format(desc,item_name);
        
    }
}
