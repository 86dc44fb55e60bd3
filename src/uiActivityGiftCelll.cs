/*
 * Fills one gift row with a name, description, validity text, amount and icon. OnPageInit finds
 * the child widgets and has to run before Init, which writes to them. Init takes its texts from
 * the shop config for clothing IDs or from the local property table otherwise, then tries the icon
 * once. While the icon resource is not yet available, Update retries LoadIcon every frame and a
 * spinning wait texture stands in.
 */
using UnityEngine;

using ZaldaDor.Logic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class uiActivityGiftCelll : MonoBehaviour
{
    UILabel m_uiDesc;
    UILabel m_uiName;
    UILabel m_uiCount;
    UILabel m_uiValid;
    UITexture m_uiIcon;
    Transform m_uiIconBg;
    
    int m_configId;
    int m_amount;
    bool m_bImageReady;

    void Awake()
    { 
        m_configId = -1;
        m_amount = 0;
        m_bImageReady = false;
    }

    public void OnPageInit()
    { 
        m_uiDesc = transform.Find("giftCell/desc").GetComponent<UILabel>();
        m_uiName = transform.Find("giftCell/name").GetComponent<UILabel>();
        m_uiCount = transform.Find("giftCell/amount").GetComponent<UILabel>();
        m_uiValid = transform.Find("giftCell/valid").GetComponent<UILabel>();
        m_uiIcon = transform.Find("giftCell/icon").GetComponent<UITexture>();
        m_uiIconBg = transform.Find("giftCell/giftBj");
    }

    void Update()
    {
        if (!m_bImageReady)
        {
            // Retrying stops as soon as LoadIcon returns true.
            m_bImageReady = LoadIcon(m_configId);
        }
    }

    public void Init(int configId, int amount, int valid)
    { 
        m_configId = configId;
        m_amount = amount;

        if (!CShopManager.IsClothing(configId))
        {
            CDataProperty task = CPropManager.GetLocalProperty(configId);
            if (task == null)
            {
                m_uiName.text = "";
                m_uiDesc.text = "";
            }
            else
            {
                m_uiName.text = task.GetWideStr("name", "");
                m_uiDesc.text = task.GetWideStr("desc_activityGift", "");
            }
        }
        else
        {
            m_uiName.text = CShopConfig.GetInstance().GetName(configId);
            m_uiDesc.text = "";
        }

        // A validity of 999 leaves the label empty; any other value is formatted into the
        // "valid_day" text.
        if (valid != 999) 
        {        
            string day = CTextHelp.GetInstance().GetText("valid_day");
            m_uiValid.text = string.Format(day, valid);
        }
        else 
        {
            m_uiValid.text = "";
        }

        // An amount of 3 shows "+3"; zero or negative shows nothing.
        if (m_amount > 0) 
        {
            m_uiCount.text = "+" + m_amount.ToString();
        }
        else 
        {
            m_uiCount.text = "";
        }

        m_bImageReady = LoadIcon(m_configId);
    }

    /// <summary>
    /// Returns true only when the real icon texture was created; callers store the result in
    /// m_bImageReady so the per-frame retry ends.
    /// </summary>
    bool LoadIcon(int configId)
    {
        // 读取道具信息
        string iconPath = CShopManager.GetIconPath(configId);
        Texture2D iconTexture = IResourceManager.GetInstance().CreateResource(iconPath, false) as Texture2D;
        if (null == iconTexture)
        {
            // 图片暂时未下载完成，获取默认的加载图片
            Texture2D waitTexture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != waitTexture)
            {
                m_uiIcon.mainTexture = waitTexture;
                float time = Time.timeSinceLevelLoad;
                // The fractional second drives one full turn per second: at 12.25s the fraction is
                // 0.25 and the angle is 360 - 90 = 270.
                time = 360 - 360 * (time - Mathf.Floor(time));
                m_uiIcon.transform.localEulerAngles = new Vector3(0, 0, time);
                // The wait texture is sized by its own pixel size, while the real icon below takes
                // the background's scale.
                m_uiIcon.transform.localScale = new Vector3(waitTexture.width, waitTexture.height, 1);

                m_uiIcon.gameObject.SetActive(true);
            }
            return false;
        }
        else
        {
            m_uiIcon.mainTexture = iconTexture;
            m_uiIcon.transform.localScale = m_uiIconBg.localScale;
            // Resets the spin angle the wait texture may have left behind.
            m_uiIcon.transform.localEulerAngles = new Vector3(0, 0, 0);

            m_uiIcon.gameObject.SetActive(true);

            return true;
        }
    }
}
