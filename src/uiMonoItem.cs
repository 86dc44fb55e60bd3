/*
 * Shows one reward item: an icon texture looked up by its config id and a count drawn with digit
 * sprites. Awake caches the children and clears the slot, and Init reads the id and count from a
 * CDataArray. While the icon resource is not ready, a wait texture spins in its place, and Update
 * keeps calling LoadItemIcon each frame until m_loadDone is set. s_Instance points to the most
 * recently started instance and is cleared when that instance is destroyed.
 */
using System;
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Level;
using ZaldaDor.Framework.Resource;

using ZaldaDor.Logic;

/// <summary>
/// 物品
/// </summary>
public class uiMonoItem : MonoBehaviour
{
    public void OnPageInit()
    {
        // The isPageInit guard lets OnPageInit be called more than once, for example from Awake
        // and again by a page, without repeating the lookups.
        if (false == isPageInit)
        {
            isPageInit = true;
            m_IconTexture = transform.Find("gift/iconTexture").GetComponent<UITexture>();

            m_itemCount = new Transform[5];
            m_itemCount[0] = transform.Find("gift/GameObject/count4");
            m_itemCount[1] = transform.Find("gift/GameObject/count3");
            m_itemCount[2] = transform.Find("gift/GameObject/count2");
            m_itemCount[3] = transform.Find("gift/GameObject/count1");
            m_itemCount[4] = transform.Find("gift/GameObject/count0");
        }
    }

    void Awake()
    {
        // OnPageInit has to precede ResetItem, because ResetItem reads m_itemCount.
        OnPageInit();
        ResetItem();
    }

    void Start()
    {
        s_Instance = this;
    }

    void OnDestroy()
    {
        s_Instance = null;
    }

    void Update()
    {
        if (m_loadDone == false)
        {
            LoadItemIcon();
            return;
        }
    }

    public void Init(CDataArray item_data)
    {
        ResetItem();

        if (item_data == null)
        {
            return;
        }

        // Index 0 holds the config id and index 1 holds the count, with 0 as the default for each.
        ConfigID = item_data.GetInt(0, 0);
        ItemCounts = item_data.GetInt(1, 0);

        LoadItemIcon();
        ShowItemCounts();
    }

    private void LoadItemIcon()
    {
        string sIconPath = CShopManager.GetIconPath(ConfigID);
        // An empty path leaves m_loadDone false, so Update keeps calling this method every frame.
        // This also happens after ResetItem when no data was given.
        if (string.IsNullOrEmpty(sIconPath))
        {
            return;
        }

        UnityEngine.Object oTexObj = IResourceManager.GetInstance().CreateResource(sIconPath, true);
        if (null == oTexObj)
        {
            // A resource reported as not existing ends the retries and leaves the current texture
            // as it is.
            if (enumResState.enumResState_NotExist == IResourceManager.GetInstance().GetResState(sIconPath))
            {
                m_loadDone = true; //不存在的物件,不再new
            }
            else
            {
                Texture2D wait2d = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
                if (null != wait2d)
                {
                    m_IconTexture.mainTexture = wait2d;

                    // 转圈圈
                    float angle;
                    angle = Time.timeSinceLevelLoad;
                    // Gives one full turn per second with a decreasing angle. For example, at t =
                    // 2.25 the fraction 0.25 yields 360 − 90 = 270 degrees.
                    angle = 360.0f - 360.0f * (angle - Mathf.Floor(angle));
                    m_IconTexture.transform.localEulerAngles = new Vector3(0, 0, angle);

                    m_IconTexture.transform.localScale = new Vector3(wait2d.width, wait2d.height, 1.0f);//纹理显示大小
                }
            }

        }
        else
        {
            m_loadDone = true;

            Texture2D tex2d = (Texture2D)oTexObj;
            m_IconTexture.mainTexture = tex2d;
            m_IconTexture.transform.localScale = new Vector3(tex2d.width, tex2d.height, 1.0f); //纹理显示大小
            m_IconTexture.transform.localEulerAngles = new Vector3(0, 0, 0); //纹理角度
        }
    }

    private void ShowItemCounts()
    {
        // Counts outside 1 to 999 show nothing, because ResetItem has already hidden every count
        // sprite.
        if ((ItemCounts <= 0) || (ItemCounts > 999))
        {
            return;
        }

        int tempCount = ItemCounts;
        int digit = 0;
        int i = 0;
        // Digits are written from least significant upward, starting at slot 0 (count4). For
        // example, 25 puts "5" in slot 0 and "2" in slot 1, and then "x" goes into slot 2.
        while (tempCount != 0)
        {
            digit = tempCount % 10;

            UISprite itemSprite = m_itemCount[i].gameObject.GetComponent<UISprite>();
            itemSprite.spriteName = digit.ToString();

            m_itemCount[i].gameObject.SetActive(true);

            i++;
            tempCount /= 10;
        }
        // At most three digits are used, so an "x" slot is always left, with slot index 3 as the
        // highest reached.
        if (i < 5)
        {
            UISprite itemSprite = m_itemCount[i].gameObject.GetComponent<UISprite>();
            itemSprite.spriteName = "x";
            m_itemCount[i].gameObject.SetActive(true);
        }
    }

    private void ResetItem()
    {
        // The value -1 marks the slot as having no item.
        ConfigID = -1;
        ItemCounts = -1;
        m_loadDone = false;

        for (int i = 0; i < m_itemCount.Length; i++)
        {
            m_itemCount[i].gameObject.SetActive(false);
        }
    }

    // 需求组合ID
    private int ConfigID
    {
        get;
        set;
    }

    // 数量
    private int ItemCounts
    {
        get;
        set;
    }



    private UITexture m_IconTexture;
    private Transform[] m_itemCount;

    #region page init

    private bool isPageInit = false;

    #endregion

    #region mono_lua_controller

    private bool m_loadDone;

    /// <summary>
    /// Assigned in Start and cleared in OnDestroy, so it holds whichever instance started last, or
    /// null after that one is destroyed.
    /// </summary>
    private static uiMonoItem s_Instance;
    #endregion
}
