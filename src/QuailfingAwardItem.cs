using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class QuailfingAwardItem : MonoBehaviour
{
    UITexture m_titleTex;
    UILabel uiLabel;
    List<QuailfingAwardCell> m_awardItemList;

    /// <summary>
    /// Expects children named titlepic, Label_Context and Cell0 to Cell2.
    /// </summary>
    void Awake()
    {
        m_titleTex = CMiscHelp.GetChildComponent<UITexture>(transform, "titlepic");
        uiLabel = transform.Find("Label_Context").GetComponent<UILabel>();
        m_awardItemList = new List<QuailfingAwardCell>();
        for (int i = 0; i < 3; ++i)
        {
            var cell = transform.Find("Cell" + i).gameObject.AddComponent<QuailfingAwardCell>();
            m_awardItemList.Add(cell);
        }
    }

    public void OnInit(QuailfingAwardItemData itemData)
    {
        // The title picture stays hidden unless its texture really loads.
        CMiscHelp.SetActive(m_titleTex, false);

        if (m_titleTex != null && itemData.TitleId > 0)
        {
            var data = CTitleManager.GetInstance().GetTitleDescById(itemData.TitleId);
            if (data != null && data.m_specificTitleTexID > 0)
            {
                var tex = CMiscHelp.GetDestinationRes("ui/chenghaoICON/cht0" + data.m_specificTitleTexID) as Texture;
                if (tex != null)
                {
                    m_titleTex.mainTexture = tex;
                    CMiscHelp.SetActive(m_titleTex, true);
                }                
            }
        }       
        uiLabel.text = itemData.ItemContext;

        List<QuailfingAwardCellData> cells = new List<QuailfingAwardCellData>(itemData.CellListData);
        for (int i = 0; i < cells.Count; i++)
        {
            // Sex 2 is kept for everyone. Any other value must match the player; rewards that do not
            // match are removed from a copy, so the shared data keeps them for a role of that sex.
            if (cells[i] != null && cells[i].Sex != 2 && IHelp.GetMainRole().GetSex() != cells[i].Sex)
            {
                cells.RemoveAt(i);
                // The index is stepped back after RemoveAt, so the entry that moves into this slot
                // is still checked.
                i--;
            }
        }

        // Only three cells exist, so more than three rewards left after filtering will throw.
        for (int i = 0; i < cells.Count; ++i)
        {
            m_awardItemList[i].OnInit(cells[i]);
            CMiscHelp.SetActive(m_awardItemList[i], true); ;
        }
    }
}
