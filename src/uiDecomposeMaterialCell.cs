/*
 * A result row for decomposing, showing a fragment's name, its icon and the amount passed in by
 * the caller. A null fragment hides the row. Update retries the icon load until it succeeds.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiDecomposeMaterialCell : MonoBehaviour
{
    private UITexture m_uiMaterialIcon;
    private UILabel m_uiMaterialName;
    private UILabel m_uiMaterialCount;

    private CFragment m_Data;
    private Vector3 m_PhotoSize;
    private bool m_IsIconReady;
    private bool m_IsPageInit = false;

    public void OnPageInit()
    {
        if (m_IsPageInit) return;
        m_IsPageInit = true;

        m_uiMaterialIcon = transform.Find("icon").GetComponent<UITexture>();
        m_uiMaterialName = transform.Find("name").GetComponent<UILabel>();
        m_uiMaterialCount = transform.Find("count").GetComponent<UILabel>();
    }

    public void SetData(CFragment info, int count)
	{
		m_Data = info;		
		if(null != m_Data)
		{
			this.gameObject.SetActive(true);
			m_uiMaterialName.text = m_Data.Name;
			// Unlike the compose row, this shows only the caller's count, with no needed total.
			m_uiMaterialCount.text = count.ToString();
			// The colour is reset to white because the row may be reused.
			m_uiMaterialCount.color = Color.white;
			CMiscHelp.SetActive(m_uiMaterialIcon.gameObject, true);
			m_IsIconReady = CMiscHelp.SetTextureIcon(m_uiMaterialIcon, m_Data.IconPath, m_PhotoSize);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}

    private void Awake()
    {
        // m_uiMaterialIcon comes from OnPageInit, which has to run before this Awake.
        m_PhotoSize = m_uiMaterialIcon.transform.localScale;
        m_IsIconReady = false;
    }

    private void Update()
    {
        if (null != m_Data && !m_IsIconReady)
            m_IsIconReady = CMiscHelp.SetTextureIcon(m_uiMaterialIcon, m_Data.IconPath, m_PhotoSize);
    }
}
