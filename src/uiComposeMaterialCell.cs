/*
 * A material row for composing one item. It shows the fragment's name, its icon, and the owned
 * count against the needed count, and it holds a get-more button. The needed count is looked up
 * against CFragmentManager.SelectedPrintID, so the blueprint selection must be set before SetData.
 * Clicking the button stores this fragment as the selected one and invokes the callback passed to
 * SetData. Update retries the icon load until it succeeds.
 */
using System;
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiComposeMaterialCell : MonoBehaviour
{
    public delegate void GetMaterialCallback();

    private UILabel m_MaterialName;
    private UITexture m_MaterialIcon;
    private UILabel m_MaterialCount;
    private UIButton m_BtnGetMore;

    private GetMaterialCallback m_GetMaterialCallback;

    private CFragment m_Data;
    private Vector3 m_PhotoSize;
    private bool m_IsIconReady;
    private bool m_IsPageInit = false;

    public void OnPageInit()
    {
        if (m_IsPageInit) return;
        m_IsPageInit = true;
        m_MaterialName = transform.Find("name").GetComponent<UILabel>();
        m_MaterialIcon = transform.Find("icon").GetComponent<UITexture>();
        m_MaterialCount = transform.Find("count").GetComponent<UILabel>();
        m_BtnGetMore = transform.Find("btnGetMore").GetComponent<UIButton>();
    }

    public void SetData(CFragment info, GetMaterialCallback cbGetMore)
    {
        m_Data = info;
        m_GetMaterialCallback = cbGetMore;

        if (null != m_Data)
        {
            this.gameObject.SetActive(true);
            m_MaterialName.text = m_Data.Name;
            CMiscHelp.SetActive(m_MaterialIcon.gameObject, true);
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_MaterialIcon, m_Data.IconPath, m_PhotoSize);
            // The count depends on the currently selected blueprint, so it goes stale if the
            // selection changes after SetData.
            int neeed_count = CFragmentManager.GetInstance().GetFragmentNeedCount(CFragmentManager.GetInstance().SelectedPrintID, m_Data.ConfigID);
            // Owned over needed, for example "2/5" when two of five are held.
            m_MaterialCount.text = m_Data.Count + "/" + neeed_count;
            // The colour is chosen from the needed and owned counts by CMiscHelp.GetTextColor.
            m_MaterialCount.color = CMiscHelp.GetTextColor(neeed_count, m_Data.Count);
            m_BtnGetMore.isEnabled = true;
        }
        else
        {
            // A null fragment hides the whole row and leaves the other widgets as they were.
            this.gameObject.SetActive(false);
        }
    }

    private void OnButtonClickProc()
    {
        // The bar ID is always reset to -1, so a material is selected by config ID only.
        CFragmentManager.GetInstance().SelectedFragmentID = (null != m_Data) ? m_Data.ConfigID: -1;
        CFragmentManager.GetInstance().SelectedFragmentBarID = -1;
        if (null != m_GetMaterialCallback)
            m_GetMaterialCallback();
    }

    private void Awake()
    {
        // This reads the icon cached by OnPageInit, so OnPageInit has to have run before this
        // Awake.
        m_PhotoSize = m_MaterialIcon.transform.localScale;
        m_IsIconReady = false;
    }

    private void Update()
    {
        if (null != m_Data && !m_IsIconReady)
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_MaterialIcon, m_Data.IconPath, m_PhotoSize);
    }
}
