/*
 * Represents one level entry of the jewel handbook, labelled with the localized "level" text and
 * its level number. OnPageInit binds the three labels and two roots once and starts in the
 * inactive state. InitUi stores the level. OnActive looks up the jewel of the currently selected
 * HandBookJewelType at that level, writes it to HandBookJewelId and pushes it to the workshop
 * model's role effect. A jewel-type item whose type is selected follows that id change in its own
 * Update.
 */
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework;
using ZaldaDor.Framework.Scene;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using UnityEngine;

/// <summary>
/// ui for jewel handbook level item
/// </summary>
public class uiJewelLevelItem : MonoBehaviour
{
    /// <summary>
    /// label for disactive
    /// </summary>
    UILabel label1;

    /// <summary>
    /// labels for active
    /// </summary>
    UILabel label2;
    UILabel label3;

    private Transform m_activeRoot;
    private Transform m_disActiveRoot;
    /// <summary>
    /// One-based level number set by InitUi. OnActive turns it into index level-1, so level 1 reads
    /// index 0.
    /// </summary>
    private int level;


    /// <summary>
    /// is page inited
    /// </summary>
    private bool isPageInit;

    public void OnPageInit()
    {
        if(!isPageInit)
        {
            isPageInit = true;
            label1 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/disactive/label");
            label2 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/active/label1");
            label3 = CMiscHelp.GetChildComponent<UILabel>(transform, "root/active/label2");
            m_activeRoot = CMiscHelp.GetChildComponent<Transform>(transform, "root/active");
            m_disActiveRoot = CMiscHelp.GetChildComponent<Transform>(transform, "root/disactive");

            CMiscHelp.SetActive(m_activeRoot, false);
            CMiscHelp.SetActive(m_disActiveRoot, true);
        }
    }

    // Use this for initialization
    void Start()
    {
        OnPageInit ();
    }

    /// <summary>
    /// init this item
    /// </summary>
    /// <param name="i">level</param>
    public void InitUi(int i)
    {
        // All three labels get the same text: the localized "level" string followed by the number,
        // for example the prefix plus "3" for i = 3.
        level = i;
        if (label1 != null)
            label1.text = CTextHelp.GetInstance().GetText("level", string.Empty) + i.ToString();
        if (label2 != null)
            label2.text = CTextHelp.GetInstance().GetText("level", string.Empty) + i.ToString();
        if (label3 != null)
            label3.text = CTextHelp.GetInstance().GetText("level", string.Empty) + i.ToString();
    }

    public void OnClick()
    {
    }

    void OnActive()
    {
        // Reads the type chosen by the jewel-type items, so this item acts on whichever type is
        // selected when it is activated.
        int currentType = MagicWorkShopMainManager.GetInstance().HandBookJewelType.Data;

        // set current jewel level and jewelId
        JewelData jewelData = MagicWorkShopConfig.GetInstance().GetJewelEffectByTypeAndIndex(currentType, level-1);
        if (jewelData != null)
        {
            MagicWorkShopMainManager.GetInstance().HandBookJewelId.Data = jewelData.JewelId;

            //set up player's jewel logic
            ISceneRole role = MagicWorkShopMainManager.GetInstance().GetMagicWorkShopModel();
            List<CRoleModelItem_JwelData> jewelDataList = new List<CRoleModelItem_JwelData>();
            List<int> categoryList = MagicWorkShopConfig.GetInstance().GetCategoryList();
            // Fills four slots with the same jewel. Each slot takes a category from the list while
            // the list has one for that index.
            for (int i = 0; i < 4; i++ )
            {
                CRoleModelItem_JwelData newData = new CRoleModelItem_JwelData();
                newData.m_jewelId = jewelData.JewelId;
                if(categoryList.Count > i)
                {
                    newData.m_catogroy = categoryList[i];
                }
                jewelDataList.Add(newData);
            }
            if (role.GetRoleEffect() != null)
            {
                role.GetRoleEffect().FlushJwel(jewelDataList);
            }
        }

        CMiscHelp.SetActive(m_activeRoot, true);
        CMiscHelp.SetActive(m_disActiveRoot, false);
    }

    public void OnDisactive()
    {
        // Only switches the visuals; the shared jewel id and the role effect stay as they were.
        CMiscHelp.SetActive(m_activeRoot, false);
        CMiscHelp.SetActive(m_disActiveRoot, true);
    }
}
