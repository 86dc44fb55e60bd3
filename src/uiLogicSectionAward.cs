/*
 * Shows one section's award panel. OnPageInit caches the child nodes once and must run before
 * InitSection, which relies on them. InitSection adds up the stars from the section's level
 * results, draws the star progress bar, shows either the claim button or a status label, and fills
 * the gift slots. Update reruns InitSection each frame that the main role's "IsPVEAward" property
 * for the section changes, and keeps retrying gift icons until every shown slot reports its
 * texture loaded. OnGetAwardProc pushes a request id and the section number into a CDataArray.
 */
using UnityEngine;
using System.Security;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiLogicSectionAward : MonoBehaviour
{
    /// <summary>
    /// Largest X scale of the middle bar segment; the fill is ratio times this, so 6 of 9 stars
    /// gives about 134.
    /// </summary>
    private static readonly float s_BarMiddleLength = 201f;

    private GameObject m_uiRoot;
    private Transform[] m_Awards;
    private UILabel m_descrip;
    private GameObject m_BtnGetAward;
    private UILabel m_StarGet;
    private UILabel m_StarAll;
    private UISprite m_BarProgress;
    private UISprite m_BarStart;
    private UISprite m_BarEnd;
    private bool isPageInit;
    private int m_SectionVal;
    private int m_StageVal;
    /// <summary>
    /// Set once every shown slot's icon has loaded; InitSection clears it so the slots are rebuilt.
    /// </summary>
    private bool m_bLoadGiftsIcon;
    /// <summary>
    /// Awake sets -1 so the first Update reruns InitSection, unless the stored property is itself
    /// -1.
    /// </summary>
    private int m_lastSectionAwardState;

    public void OnPageInit()
    {
        // Repeated calls do nothing, so the cached references are looked up only once.
        if (isPageInit)
        {
            return;
        }
        isPageInit = true;

        m_uiRoot = transform.Find("uiRootMin/uiRoot").gameObject;

        // Slot index 0 is gift1, 1 is gift2 and 2 is gift0; OnUpdateGiftsIcon fills them in that
        // index order.
        m_Awards = new Transform[3];
        m_Awards[0] = transform.Find("uiRootMin/uiRoot/gift1");
        m_Awards[1] = transform.Find("uiRootMin/uiRoot/gift2");
        m_Awards[2] = transform.Find("uiRootMin/uiRoot/gift0");

        m_descrip = transform.Find("uiRootMin/uiRoot/Label_title").GetComponent<UILabel>();
        m_BtnGetAward = transform.Find("uiRootMin/uiRoot/btnGetAward").gameObject;
        m_StarGet = transform.Find("uiRootMin/uiRoot/jindutiao/txt01").GetComponent<UILabel>();
        m_StarAll = transform.Find("uiRootMin/uiRoot/jindutiao/txt02").GetComponent<UILabel>();
        m_BarProgress = transform.Find("uiRootMin/uiRoot/jindutiao/jindu/smiddle").GetComponent<UISprite>();
        m_BarStart = transform.Find("uiRootMin/uiRoot/jindutiao/jindu/sleft").GetComponent<UISprite>();
        m_BarEnd = transform.Find("uiRootMin/uiRoot/jindutiao/jindu/sright").GetComponent<UISprite>();
    }

    private void Awake()
    {
        m_lastSectionAwardState = -1;
    }

    public void InitSection(int sectionVal, int subLevelCount)
    {
        m_bLoadGiftsIcon = false;
        m_SectionVal = sectionVal;
        m_StageVal = subLevelCount;

        int starGet = 0;
        int levelExtra = 0;
        // Levels are numbered from 1. Each result is added as a star count, and the extra value is
        // discarded.
        for (int level = 1; level <= subLevelCount; level++)
        {
            starGet += CPveManager.GetInstance().GetLevelResult(m_SectionVal, level, ref levelExtra);
        }

        // Assumes three stars per level, so 4 levels give 12. With 0 levels both totals are 0, so
        // allStars is true.
        int starAll = 3 * subLevelCount;
        _SetProgressBar(starGet, starAll);

        bool allStars = starGet == starAll;
        bool alreadyGot = CPveAwardManager.GetInstance().IsSectionAwardGetAlready(m_SectionVal);
        // The claim button appears only with full stars and an unclaimed award. Otherwise the
        // label shows the claimed or not-claimed text, each in its own colours.
        if (allStars && !alreadyGot)
        {
            CMiscHelp.SetActive(m_descrip.gameObject, false);
            CMiscHelp.SetActive(m_BtnGetAward, true);
        }
        else
        {
            CMiscHelp.SetActive(m_descrip.gameObject, true);
            CMiscHelp.SetActive(m_BtnGetAward, false);
            m_descrip.color = allStars
                ? CMiscHelp.Color32ToColor(255, 177, 0, 255)
                : CMiscHelp.Color32ToColor(252, 226, 255, 255);
            m_descrip.effectColor = allStars
                ? Color.white
                : CMiscHelp.Color32ToColor(255, 217, 253, 255);
            m_descrip.text = allStars
                ? CTextHelp.GetInstance().GetText("pveSectionAwardGot")
                : CTextHelp.GetInstance().GetText("pveSectionAwardNotGot");
        }

        OnUpdateGiftsIcon();
        CMiscHelp.PlayUIFadeInAnim(m_uiRoot);
    }

    private void Update()
    {
        OnUpdateGiftsIcon();

        // The key is built from the section number, so section 3 reads "IsPVEAward3". A change
        // reruns all of InitSection, which replays the fade-in.
        int awardState = IHelp.GetMainRole().GetNetProperty().GetInt("IsPVEAward" + m_SectionVal, 0);
        if (awardState != m_lastSectionAwardState)
        {
            m_lastSectionAwardState = awardState;
            InitSection(m_SectionVal, m_StageVal);
        }
    }

    private void OnUpdateGiftsIcon()
    {
        if (m_bLoadGiftsIcon)
        {
            return;
        }

        CPVEAward award = CPveAwardManager.GetInstance().GetSectionAward(m_SectionVal);
        // With no award, every slot is hidden and the flag stays false, so each frame tries again.
        if (award == null)
        {
            for (int i = 0; i < m_Awards.Length; i++)
            {
                CMiscHelp.SetActive(m_Awards[i], false);
            }
            return;
        }

        // Diamonds, gold, exp, then items take slots in that order while slots remain. Example:
        // diamond 50, gold 0, exp 200 and two items give "x50", "x200", then the first item "x1",
        // and the second item is dropped.
        int slot = 0;
        int loadedCount = 0;
        int shownCount = 0;

        int gold = award.GetGold();
        int diamond = award.GetDiamond();

        if (0 < diamond && slot < m_Awards.Length)
        {
            shownCount++;
            if (_SetAwardSlot(slot, 14, string.Format("x{0:D}", diamond)))
            {
                loadedCount++;
            }
            slot++;
        }

        if (0 < gold && slot < m_Awards.Length)
        {
            shownCount++;
            if (_SetAwardSlot(slot, 1, string.Format("x{0:D}", gold)))
            {
                loadedCount++;
            }
            slot++;
        }

        int exp = award.GetExp();
        if (0 < exp && slot < m_Awards.Length)
        {
            shownCount++;
            if (_SetAwardSlot(slot, 4, string.Format("x{0:D}", exp)))
            {
                loadedCount++;
            }
            slot++;
        }

        for (int i = 0; i < award.GetItemCount(); i++)
        {
            if (m_Awards.Length <= slot)
            {
                break;
            }
            shownCount++;
            if (_SetAwardSlot(slot, award.GetItemID(i), "x1"))
            {
                loadedCount++;
            }
            slot++;
        }

        for (int i = slot; i < m_Awards.Length; i++)
        {
            m_Awards[i].gameObject.SetActive(false);
        }

        // If any shown icon failed to load, the flag stays false and Update rebuilds the slots
        // next frame.
        if (loadedCount == shownCount)
        {
            m_bLoadGiftsIcon = true;
        }
    }

    /// <summary>
    /// Returns true only if the slot has an icon node with a UITexture and SetTextureIcon reports
    /// success. A missing icon counts as not loaded.
    /// </summary>
    private bool _SetAwardSlot(int slot, int iconId, string countText)
    {
        Transform slotRoot = m_Awards[slot];
        slotRoot.gameObject.SetActive(true);

        bool loaded = false;
        Transform icon = slotRoot.Find("icon");
        UITexture texture = null != icon ? icon.GetComponent<UITexture>() : null;
        if (null != texture)
        {
            loaded = CMiscHelp.SetTextureIcon(texture, CPropManager.GetIconPath(iconId), new Vector3(100f, 100f, 1f));
            CMiscHelp.SetActive(icon, true);
        }

        Transform numNode = slotRoot.Find("Label_Num");
        UILabel label = null != numNode ? numNode.GetComponent<UILabel>() : null;
        if (null != label)
        {
            label.text = countText;
        }

        return loaded;
    }

    private void OnGetAwardProc()
    {
        CDataArray data = new CDataArray();
        // The request id goes in first, then the section number, before Flush.
        data.Push((int)ZaldaDor.Net.CustomClient.CustomClient_GET_PVE_AWARD);
        data.Push(m_SectionVal);
        data.Flush();
    }

    private void _SetProgressBar(int starGet, int starAll)
    {
        m_StarGet.text = starGet.ToString();
        m_StarAll.text = "/ " + starAll;

        // Below 0.1 only the start cap shows. From 0.1 up to 0.95 the middle is scaled. From 0.95
        // up all three parts show, and the middle keeps its last scale. For example, 1/12 shows
        // the start only, and 2/12 scales the middle to about 33.5. With starAll 0 the ratio is
        // NaN, every comparison fails, and all three parts show.
        float ratio = starGet * 1f / starAll;
        if (ratio <= 0f)
        {
            _SetBarParts(false, false, false);
            return;
        }

        if (ratio < 0.1f)
        {
            _SetBarParts(true, false, false);
            return;
        }

        if (ratio >= 0.1f && ratio < 0.95f)
        {
            _SetBarParts(true, true, false);
            // The lower clamp keeps the X scale above zero.
            float scaleX = Mathf.Clamp(ratio * s_BarMiddleLength, 0.0001f, s_BarMiddleLength);
            CMiscHelp.SetObjectScaleX(m_BarProgress.gameObject, scaleX);
            return;
        }

        _SetBarParts(true, true, true);
    }

    private void _SetBarParts(bool showStart, bool showProgress, bool showEnd)
    {
        CMiscHelp.SetActive(m_BarStart.gameObject, showStart);
        CMiscHelp.SetActive(m_BarProgress.gameObject, showProgress);
        CMiscHelp.SetActive(m_BarEnd.gameObject, showEnd);
    }
}
