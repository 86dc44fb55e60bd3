/*
 * List item for one entry of a popularity prize ranking. On Start it reads its list index, fetches
 * the matching prize entry from the integral mall controller, and fills in the name, rank and sold
 * count. The icon loads across frames: SetItem clears isLoadPic, and Update keeps calling
 * LoadImage until it reports the icon as loaded or missing, showing a spinning wait texture in the
 * meantime.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class uiIntergraPopAwardItem : MonoBehaviour
{
    private DMListViewItem dmItem;
    private UILabel m_name;
    private UITexture m_texture;
    private UILabel m_index;
    private UISprite m_indexPic;
    private UILabel m_sendNum;
    private int dmItemIndex;
    /// <summary>
    /// True means no icon load is pending. Start sets it to true, and only SetItem with a non-null
    /// entry sets it back to false.
    /// </summary>
    private bool isLoadPic;

    void Start()
    {
        dmItem = GetComponent<DMListViewItem>();
        m_name = CMiscHelp.GetChildComponent<UILabel>(transform, "root/labal");
        m_texture = CMiscHelp.GetChildComponent<UITexture>(transform, "root/photo 2");
        m_index = CMiscHelp.GetChildComponent<UILabel>(transform, "root/labal 3");
        m_indexPic = CMiscHelp.GetChildComponent<UISprite>(transform, "root/bg 1");
        m_sendNum = CMiscHelp.GetChildComponent<UILabel>(transform, "root/labal 2");

        // The index is read once here, and BindItem runs only from Start, so the item is filled
        // once.
        dmItemIndex = dmItem.GetIndex();
        isLoadPic = true;

        BindItem();
    }

    private void BindItem()
    {
        CFruitMachineIntegralMallCtrllor.PopularityPrizeItem item = CFruitMachineIntegralMallCtrllor.GetInstance().GetAwardRanktem(dmItemIndex);

        SetItem(item);
    }

    /// <summary>
    /// Keeps the bound entry for the per-frame icon load; a null entry leaves the item blank and
    /// starts no load.
    /// </summary>
    private CFruitMachineIntegralMallCtrllor.PopularityPrizeItem item0 = null;
    private void SetItem(CFruitMachineIntegralMallCtrllor.PopularityPrizeItem item0)
    {
        if(item0 == null)
        {
            return;
        }

        this.item0 = item0;
        m_name.text = CShopConfig.GetInstance().GetName(item0.NConfigId);
        isLoadPic = false;

        // NIndex is 0-based and shown 1-based. Ranks 1–3 swap the number for a medal sprite:
        // NIndex 0 shows "1st" and hides the label, while NIndex 5 shows the label "6". Without
        // the sprite, the label keeps its prefab state.
        m_index.text = (item0.NIndex + 1).ToString();
        if (m_indexPic != null)
        {
            if(item0.NIndex >= 0 && item0.NIndex < 3)
            {
                switch (item0.NIndex + 1)
                {
                    case 1:
                        m_indexPic.spriteName = "1st";
                        break;
                    case 2:
                        m_indexPic.spriteName = "2nd";
                        break;
                    case 3:
                        m_indexPic.spriteName = "3rd";
                        break;
                    default:
                        break;
                }

                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_indexPic, true);
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_index, false);

            }
            else
            {
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_indexPic, false);
                ZaldaDor.Framework.Misc.CMiscHelp.SetActive(m_index, true);
            }
        }


        // The sold count is inserted into a localized template that defaults to an empty string.
        m_sendNum.text = string.Format(
            CTextHelp.GetInstance().GetText("FMPopAwardSendNum", string.Empty),
            item0.NSellCount);

    }

    void Update()
    {
        LoadItemsIcon();
    }


    void LoadItemsIcon()
    {
        if (!isLoadPic && item0 != null)
        {
            this.isLoadPic = this.LoadImage(this.isLoadPic, item0.NConfigId, this.m_texture);
        }
    }

    /// <summary>
    /// Returns the new done flag. If the resource was created, the texture is shown and its
    /// rotation reset. If the resource manager marks it as nonexistent, the icon is hidden and the
    /// load ends. Otherwise the wait texture spins and the incoming flag is returned unchanged, so
    /// the load is retried next frame.
    /// </summary>
    bool LoadImage(bool bLoadDone, int configId, UITexture m_TextureIcon)
    {
        string iconPath = CShopManager.GetIconPath(configId);
        UnityEngine.Object resObj = IResourceManager.GetInstance().CreateResource(iconPath, true);
        if (null == resObj)
        {
            if (ZaldaDor.Framework.Resource.enumResState.enumResState_NotExist == IResourceManager.GetInstance().GetResState(iconPath))
            {
                bLoadDone = true;
                m_TextureIcon.gameObject.SetActive(false);
                Debug.Log("[Warning] : Cant't Find Model ICON : MODEL_ID : " + configId + " SERVER_ID : " + configId);
 
            }
            else
            {
                Texture2D waitTex2d = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != waitTex2d)
                {
                    m_TextureIcon.mainTexture = (Texture)waitTex2d;
                    float scale = Time.timeSinceLevelLoad;
                    // One turn per second: the angle is 360 minus 360 times the fractional second,
                    // so at 12.25 s it is 270 degrees.
                    scale = 360f - 360f * (scale - Mathf.Floor(scale));
                    m_TextureIcon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, scale);
                    m_TextureIcon.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            bLoadDone = true;
            Texture2D cachedSceneTypeIcon = (Texture2D)resObj;
            m_TextureIcon.mainTexture = (Texture)cachedSceneTypeIcon;
            m_TextureIcon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            m_TextureIcon.gameObject.SetActive(true);
        }

        return bLoadDone;
    }

    /// <summary>
    /// Resumes the sub-models, loads the role model only if the main role is inactive, and then
    /// resets the idle animation on the current shop model.
    /// </summary>
    void OnRefreshModel()
    {
        shopModel.GetInstance().GetCurShopModel().ResumeSubModels();
        if (!shopModel.GetInstance().IsMainRoleActive())
        {
            shopModel.GetInstance().GetCurShopModel().LoadRoleModel();
        }
         
        shopModel.GetInstance().GetCurShopModel().ResetIdleAnim();
    }
}
