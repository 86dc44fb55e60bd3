/*
 * Displays one reward item as an icon, a name label and an amount label, and previews the item
 * when clicked. OnPageInit caches the child widgets and the icon's starting scale. Init fills
 * them, and Update retries loading the icon each frame until SetTextureIcon reports success.
 */
using UnityEngine;

public class uiActivityDayRechargeCell : MonoBehaviour
{
    UITexture m_Icon;
    UILabel m_NameLabel;
    UILabel m_AmountLabel;
    bool m_isIconReady;
    int m_configId;
    Vector3 m_iconScale;

    public void OnPageInit()
    {
        m_Icon = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UITexture>(transform, "icon");
        m_NameLabel = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UILabel>(transform, "Label");
        m_AmountLabel = ZaldaDor.Framework.Misc.CMiscHelp.GetChildComponent<UILabel>(transform, "amount");
        // This starting scale is passed to every icon load, both in Init and in the Update
        // retries.
        this.m_iconScale = this.m_Icon.transform.localScale;
    }
    void Start()
    {
    }

    void Update()
    {
        if (null != m_Icon && !m_isIconReady)
        {
            m_isIconReady = ZaldaDor.Framework.Misc.CMiscHelp.SetTextureIcon(m_Icon, ZaldaDor.Logic.CShopManager.GetIconPath(m_configId), m_iconScale);
        }
    }

    public void Init(int configId, int amount, string name)
    {
        this.m_configId = configId;
        if (null != this.m_AmountLabel)
        {
            // A negative amount hides the amount label; zero is still shown.
            if (amount < 0)
            {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(this.m_AmountLabel, false);
            }
            else
            {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(this.m_AmountLabel, true);
                m_AmountLabel.text = amount.ToString();
            }
        }

        if (null != this.m_NameLabel)
        {
            // A null or empty name hides the name label.
            if (!string.IsNullOrEmpty(name))
            {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(this.m_NameLabel, true);
                m_NameLabel.text = name;
            }
            else
            {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(this.m_NameLabel, false);
            }
        }

        if (null != m_Icon)
        {
            m_isIconReady = ZaldaDor.Framework.Misc.CMiscHelp.SetTextureIcon(m_Icon, ZaldaDor.Logic.CShopManager.GetIconPath(m_configId), m_iconScale);
        }
    }

    void OnClickItem()
    {
        ZaldaDor.Logic.CShopManager.GetInstance().ItemPreview(m_configId);
    }
}
