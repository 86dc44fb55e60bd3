/*
 * Fills a result panel with base and bonus experience and gold, and with the icons for the sources
 * of each bonus. OnPageInit caches the two labels and two five-slot icon arrays once. Awake runs
 * it and records the starting local positions of the icons. SetData reads the beat key manager's
 * revenue detail and shows or hides each icon from its flag. It then packs the shown icons into
 * the recorded positions, starting from the first slot.
 */
using System.Collections.Generic;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiDanceRevenue : MonoBehaviour
{
    void Awake()
    {
        // The icon arrays are filled in OnPageInit, so it is run here before reading them.
        OnPageInit();
        // Positions are stored only for non-null icons, in array order. The list length therefore
        // equals the number of icons that exist, and the later packing never indexes past it.
        for (int i = 0, LenExp = m_ExpFlagList.Length; i<LenExp; ++i)
        {
            if (null != m_ExpFlagList[i])
            {
                m_OrginalPosExpFlag.Add(m_ExpFlagList[i].localPosition);
            }
        }
        for (int i = 0, LenGold = m_GoldFlagList.Length; i < LenGold; ++i)
        {
            if (null != m_GoldFlagList[i])
            {
                m_OrginalPosGoldFlag.Add(m_GoldFlagList[i].localPosition);
            } 
        }
    }

    public void OnPageInit()
    {
        // The guard lets both Awake and outside callers run this without rebuilding the arrays.
        if (m_IsPageInit)
        {
            return;
        }
        m_IsPageInit = true;

        m_ExpValue = transform.Find("exp/Label exp").GetComponent<UILabel>();
        m_ExpFlagList = new Transform[5];
        // Slots follow a fixed order (iconFirstWin, iconDouble, iconVip, iconLover, iconMember),
        // which matches the indices SetData uses.
        m_ExpFlagList[0] = transform.Find("exp/iconFirstWin");
        m_ExpFlagList[1] = transform.Find("exp/iconDouble");
        m_ExpFlagList[2] = transform.Find("exp/iconVip");
        m_ExpFlagList[3] = transform.Find("exp/iconLover");
        m_ExpFlagList[4] = transform.Find("exp/iconMember");

        m_GoldValue = transform.Find("gold/Label exp").GetComponent<UILabel>();
        m_GoldFlagList = new Transform[5];
        m_GoldFlagList[0] = transform.Find("gold/iconFirstWin");
        m_GoldFlagList[1] = transform.Find("gold/iconDouble");
        m_GoldFlagList[2] = transform.Find("gold/iconVip");
        m_GoldFlagList[3] = transform.Find("gold/iconLover");
        m_GoldFlagList[4] = transform.Find("gold/iconMember");
    }

    public void SetData()
    {
        RevenueDetailData destUIData = (null != IHelp.GetBeatKeyManager()) ? IHelp.GetBeatKeyManager().RevenueDetail : null;
        // Without a manager or revenue detail, the labels and icons keep whatever they last
        // showed.
        if(null == destUIData)
        {
            return;
        }

        int expBase = IHelp.GetBeatKeyManager().RevenueDetail.ExpBase;
        int expAdded = IHelp.GetBeatKeyManager().RevenueDetail.ExpAdd;
        // A bonus of zero or less prints only the base, with an empty second format argument, and
        // hides every icon. A positive bonus shows both values and picks icons by flag.
        if (expAdded > 0)
        {
            m_ExpValue.text = string.Format(CTextHelp.GetInstance().GetText("pvp_result_exp_value"), "+" + expBase, "+" + expAdded);
            _SetVisible(m_ExpFlagList,0, (1 == destUIData.ExpFirstWinFlag));
            _SetVisible(m_ExpFlagList,1, (1 == destUIData.ExpDoubleFlag));
            _SetVisible(m_ExpFlagList,2, (1 == destUIData.ExpVipFlag));
            _SetVisible(m_ExpFlagList,3, (1 == destUIData.ExpLoverFlag));
            // Slot 4 shows when either the member flag or the pet flag equals 1. Any other flag
            // value counts as off.
            _SetVisible(m_ExpFlagList,4, (1 == destUIData.ExpMemberFlag || 1 == destUIData.ExpPetFlag));
            // Must run after the visibility calls, because it packs only the icons that are active
            // at that moment.
            _AdjustIconPosition(m_ExpFlagList, m_OrginalPosExpFlag);
        }
        else
        {
            m_ExpValue.text = string.Format(CTextHelp.GetInstance().GetText("pvp_result_exp_value"), "+" + expBase, "");
            int expFlagCount = m_ExpFlagList.Length;
            for (int i = 0; i < expFlagCount; i++)
            {
                CMiscHelp.SetActive(m_ExpFlagList[i], false);
            }
        }

        int goldBase = IHelp.GetBeatKeyManager().RevenueDetail.GoldBase;
        int goldAdded = IHelp.GetBeatKeyManager().RevenueDetail.GoldAdd;
        if (goldAdded > 0)
        {
            m_GoldValue.text = string.Format(CTextHelp.GetInstance().GetText("pvp_result_gold_value"), "+" + goldBase, "+" + goldAdded);
            _SetVisible(m_GoldFlagList,0, (1 == destUIData.GoldFirstWinFlag));
            _SetVisible(m_GoldFlagList,1, (1 == destUIData.GoldDoubleFlag));
            _SetVisible(m_GoldFlagList,2, (1 == destUIData.GoldVipFlag));
            _SetVisible(m_GoldFlagList,3, (1 == destUIData.GoldLoverFlag));
            _SetVisible(m_GoldFlagList,4, (1 == destUIData.GoldMemberFlag || 1 == destUIData.ExpPetFlag));
            _AdjustIconPosition(m_GoldFlagList, m_OrginalPosGoldFlag);
        }
        else
        {
            m_GoldValue.text = string.Format(CTextHelp.GetInstance().GetText("pvp_result_gold_value"), "+" + goldBase, "");
            int goldFlagCount = m_GoldFlagList.Length;
            for (int i = 0; i < goldFlagCount; i++)
            {
                CMiscHelp.SetActive(m_GoldFlagList[i], false);
            }
        }
    }

    void _SetVisible(Transform[] destIconSet, int index, bool bShow)
    {
        if(null == destIconSet)
        {
            return ;
        }

        int maxSize = destIconSet.Length;
        // Null arrays, out-of-range indices and missing icons are ignored.
        if (index < 0 || index >= maxSize)
        {
            return ;            
        }

        Transform destIcon = destIconSet[index];
        if (null != destIcon)
        {
            destIcon.gameObject.SetActive(bShow);
        }    
    }

    void _AdjustIconPosition(Transform[] destIcon, List<Vector3> destPos)
    {
        List<Transform> destIconSet = new List<Transform>(destIcon.Length);     
        int validCount = 0;
        int AllCount = destIcon.Length;
        for (int i = 0; i < AllCount; i++ )
        {
            // activeInHierarchy also depends on the parents. If this panel is inactive when
            // SetData runs, no icon counts as shown and none is moved.
            if (null == destIcon[i] || !destIcon[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            ++validCount;
            destIconSet.Add(destIcon[i]);
        }

        for (int i = 0; i < validCount; i++)
        {
            // Shown icons take the recorded positions from the first onward. For example, with
            // only the vip and member icons shown, vip moves to slot 0's position and member to
            // slot 1's, closing the gaps.
            destIconSet[i].localPosition = destPos[i];
        }
    }

    UILabel m_ExpValue;
    Transform[] m_ExpFlagList;
    UILabel m_GoldValue;
    Transform[] m_GoldFlagList;
    List<Vector3> m_OrginalPosExpFlag = new List<Vector3>();
    List<Vector3> m_OrginalPosGoldFlag = new List<Vector3>();
    bool m_IsPageInit = false;
}
