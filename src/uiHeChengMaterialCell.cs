/*
 * One material slot in the crafting panel. It keeps the fragment and the get-more callback passed
 * in by uiFragmentHeCheng, and shows its GameObject only while it holds a fragment.
 */
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using UnityEngine;

public class uiHeChengMaterialCell : MonoBehaviour
{
    private UILabel m_uiMaterialName;
    private UILabel m_uiMaterialCount;

    public delegate void GetMaterialCallback();
    private GetMaterialCallback m_GetMaterialCallback;

    private CFragment m_Data1 = null;
    private Vector3 m_PhotoSize;
    private bool m_IsIconReady = false;

    private bool m_IsPageInit = false;

    public void OnPageInit()
    {
        if (m_IsPageInit)
        {
            return;
        }
        m_IsPageInit = true;

        m_uiMaterialName = CMiscHelp.GetChildComponent<UILabel>(transform, "name");
        m_uiMaterialCount = CMiscHelp.GetChildComponent<UILabel>(transform, "count");
    }

    /// <summary>
    /// Stores the fragment and callback, activating the slot's GameObject for a non-null fragment
    /// and deactivating it for null.
    /// </summary>
    public void SetData(CFragment info, GetMaterialCallback cbGetMore)
    {
        m_Data1 = info;

        CFragmentManager.GetInstance().GetFragmentNeedCount(CFragmentManager.GetInstance().SelectedPrintID + 10, CFragmentManager.GetInstance().SelectedPrintID);
        m_GetMaterialCallback = cbGetMore;

        if (null != m_Data1)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        m_IsIconReady = false;
    }

    void Update()
    {
    }
}
