/*
 * Shows one reward as an amount label plus an item icon that is loaded by polling. OnInit writes
 * the amount, resolves the icon path from the cell ID, clears m_loadDone and makes a first load
 * attempt. Update keeps calling LoadItemIcon each frame until m_loadDone is set again. Awake
 * leaves m_loadDone true, so nothing polls before OnInit.
 */
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;


public class QuailfingAwardCell : MonoBehaviour
{
    void Awake()
    {
        icon = transform.Find("icon").GetComponent<UITexture>();
        label_num = transform.Find("Label_Num").GetComponent<UILabel>();
        m_loadDone = true;
        iconPath = null;
        configId = 0;
    }

    UITexture icon = null;
    UILabel label_num = null;
    bool m_loadDone = false;
    string iconPath = null;
    int configId = 0;

    public void OnInit(QuailfingAwardCellData data)
    {
        // Appending an empty string turns the numeric amount into label text.
        label_num.text = data.Amount + "";

        m_loadDone = false;
        iconPath = CShopManager.GetIconPath(data.CellID);
        configId = data.CellID;
        LoadItemIcon();        
    }

    void OnClickItem(GameObject go)
    {
        // Uses the configId stored by OnInit; it is 0 before any OnInit call.
        CShopManager.GetInstance().ItemPreview(configId);
    }

    void LoadItemIcon()
    {
        // An empty path leaves m_loadDone false, so Update calls this again every frame and
        // returns here each time.
        if (string.IsNullOrEmpty(iconPath))
            return;

        Object obj = null;
        obj = IResourceManager.GetInstance().CreateResource(iconPath, true);
        if (null == obj)
        {
            // A resource reported as missing ends polling and leaves the icon as it was. Any other
            // state keeps polling and shows the wait texture.
            if (enumResState.enumResState_NotExist == IResourceManager.GetInstance().GetResState(iconPath))
            {
                m_loadDone = true;
                return;
            }
            else
            {
                Texture2D wait = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != wait)
                {
                    icon.mainTexture = wait;

                    float z = Time.timeSinceLevelLoad;
                    // Gives one full turn per second, with the angle falling. For example, at
                    // 12.25 s the fraction is 0.25, so z = 360 - 90 = 270 degrees.
                    z = 360.0f - (360.0f * (z - Mathf.Floor(z)));

                    icon.transform.localEulerAngles = new Vector3(0f, 0f, z);
                    icon.transform.localScale = new Vector3(wait.width, wait.height, 1f);

                    return;
                }
                else
                {
                    return;
                }
            }
        }

        m_loadDone = true;

        Texture2D texture = (Texture2D)obj;
        icon.mainTexture = texture;
        // Fixed 60x60 size and zero rotation undo the spinner's texture-sized scale and angle.
        icon.transform.localScale = new Vector3(60f, 60f, 1f);
        icon.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    void Update()
    {
        if (!m_loadDone)
        {
            LoadItemIcon();
        }
    }

}
