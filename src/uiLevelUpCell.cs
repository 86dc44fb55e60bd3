/*
 * Drives a reward or list cell that shows one item's name, icon, and either its count or a
 * clothing duration. Awake runs OnPageInit to find the child widgets, records the icon's starting
 * scale and clears the icon state. InitPage then sets the labels and the icon path, and Update
 * retries the texture load each frame until the helper reports success. A click opens a shop
 * preview for the config id last passed to the integer overload, unless the user guide has locked
 * the screen.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;

public class uiLevelUpCell : MonoBehaviour
{
    private UISprite m_QualityLevel;
    private UITexture m_Icon;
    private string mIconPath;
    private Vector3 m_IconSize;
    private UILabel m_Name;
    private UILabel m_OwnedCount;
    /// <summary>
    /// Guards OnPageInit so the child lookups run once even when both Awake and outside code call
    /// it.
    /// </summary>
    private bool isPageInit = false;
    /// <summary>
    /// Stays false until SetTextureIcon succeeds; each InitPage clears it so Update loads the new
    /// path.
    /// </summary>
    private bool isIconShow = false;
    private bool m_IsIconReady = false;
    private int modelID;
    
    public void  OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_QualityLevel = transform.Find("WP/photo/photobg").GetComponent<UISprite>();
            m_Icon = transform.Find("WP/photo/photoicon").GetComponent<UITexture>();
            m_Name = transform.Find("WP/label").GetComponent<UILabel>();
            m_OwnedCount = transform.Find("WP/photo/label").GetComponent<UILabel>();
        }
    }

    public void InitPage(int configId, int num, int valid)
    {
        this.isIconShow = false;
        // A count of zero or less shows "???"; for example, num 3 shows "x3".
        if (num <= 0)
        {
            m_OwnedCount.text = "???";
        }
        else
        {
            m_OwnedCount.text = "x" + num.ToString();
        }

        //如果是服装
        if (CShopManager.IsClothing(configId))
        {
            //时效值不为999
            if (valid != 999)
            {
                //时间单位 天
                string time = CTextHelp.GetInstance().GetText("day");
                // This overwrites the count text set above, so clothing cells show their validity,
                // such as "7" plus the day text, and never the owned amount.
                m_OwnedCount.text = valid.ToString() + time;
            }
            else
            {
                //时效值为999时，显示永久
                m_OwnedCount.color = new Color(1, 0.92f, 0.015f, 1);
                m_OwnedCount.text = CTextHelp.GetInstance().GetText("dayForver");
            }
        }

        // A config id of zero or less clears the icon path and shows "???" as the name.
        if (configId <= 0)
        {
            m_Name.text = "???";
            this.mIconPath = "";
        }
        else
        {
            this.mIconPath = CShopManager.GetIconPath(configId);
            m_Name.text = CShopConfig.GetInstance().GetName(configId);
        }

        modelID = configId;
    }

    /// <summary>
    /// A null reward leaves the cell untouched; otherwise only the count and icon are updated, and
    /// the name and the preview id keep their previous values.
    /// </summary>
    public void InitPage(CAwardItem reward)
    {
        if (reward == null)
        {
            return;
        }

        m_OwnedCount.text = reward.Amount > 0 ? "x" + reward.Amount : "???";
        mIconPath = CShopManager.GetIconPath(reward.ConfigId);
        CMiscHelp.SetActive(m_Icon, true);
        isIconShow = false;
    }

    void Awake()
    {
        // Reads m_Icon, which only OnPageInit assigns, so it is run here first.
        OnPageInit();
        // The original scale is kept so every later SetTextureIcon call sizes the icon the same
        // way.
        this.m_IconSize = m_Icon.transform.localScale;
        this.m_IsIconReady = false;
        this.isIconShow = false;
        this.mIconPath = "";
    }

    void Update()
    {
        if (!isIconShow)
        {
            // Runs every frame until the load succeeds, which covers textures that are not yet
            // ready on the first attempt.
            isIconShow = CMiscHelp.SetTextureIcon(m_Icon, this.mIconPath,this.m_IconSize);
        }
    }

    private void OnClickItem()
    {
        if (CUserGuideHelp.GetInstance().CheckScreenLocked())
        {
            return;
        }

        CShopManager.GetInstance().ItemPreview(modelID);
        
    }
}
