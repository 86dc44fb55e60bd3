/*
 * Shows one reward cell: a count label and an icon texture. One of three InitPage overloads sets
 * the icon path, and Update loads it lazily, retrying each frame until CMiscHelp.SetTextureIcon
 * reports success. OnPageInit must run before any InitPage, since only it assigns the count label.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;
using ZaldaDor;
public class uiAwardcell : MonoBehaviour
{
    private UILabel m_AwardNum;
    private UITexture m_AwardIcon;
    private string currentUsePath;
    private bool IsIconShow;
    private Vector3 m_IconSize;
    private int modelId;
	
    void Awake()
    {
        currentUsePath = "";
        IsIconShow = false;
        // m_AwardIcon is looked up here as well as in OnPageInit, so its size is known before
        // OnPageInit runs.
        m_AwardIcon = transform.Find("icon").GetComponent<UITexture>();
        // The icon's original scale is kept and passed to every load attempt.
        m_IconSize = m_AwardIcon.transform.localScale;
    }
    public void OnPageInit()
    {
        m_AwardIcon = transform.Find("icon").GetComponent<UITexture>();
        m_AwardNum = transform.Find("Num").GetComponent<UILabel>();
    }

    public void InitPage(int configId, int num)
    {

        IsIconShow = false;
        // A zero or negative count shows "???"; a count of 3 shows "x3".
        if (num <= 0)
        {
            m_AwardNum.text = "???";
        }
        else
        {
            m_AwardNum.text = "x"+ num;
        }
        currentUsePath = CShopManager.GetIconPath(configId);
        modelId = configId;

    }

    void Update()
    {
        // Each InitPage clears IsIconShow, which makes this retry with the new path.
        if (!IsIconShow)
        {
            IsIconShow = CMiscHelp.SetTextureIcon(m_AwardIcon, currentUsePath, m_IconSize);
        }
    }

    public void InitPage(string questionPath)
    {
        IsIconShow = false;
        // Cells that take only a path hide the count label entirely.
        m_AwardNum.gameObject.SetActive(false);
        currentUsePath = questionPath;
    }

    public void InitPage(CTaskAwardUnit unit)
    {
        if (unit == null)
        {
            return ;
        }

        // Unlike the int overload, this one leaves modelId unchanged, so OnClickItem previews the
        // last id set by InitPage(int, int).
        m_AwardNum.text = unit.Count > 0? "x" + unit.Count : "???";

        currentUsePath = CShopManager.GetIconPath(unit.AwardID);
        CMiscHelp.SetActive(m_AwardIcon, true);
        IsIconShow = false;
    }

    void OnClickItem()
    {
        CShopManager.GetInstance().ItemPreview(modelId);
    }
}
