/*
 * Animates shop item icons flying from a given point to a fixed destination, shrinking as they go,
 * and removes each one 0.6 seconds after it was added. AddAnimObj clones a template object and
 * records its start point and start time. Update then moves every entry by the time elapsed since
 * it was added. OnPageInit has to run before AddAnimObj, because it finds the template and the
 * destination. The icon may not be loaded yet, so each frame retries it and shows a spinning
 * placeholder until it arrives.
 */
using System.Collections.Generic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;

public class ScenePersonalShopListViewAnim : MonoBehaviour
{
    private class stAnimItem
    {
        public int itemServerID;
        public Vector2 itemPosStart;
        public float itemTime;
        public GameObject itemObj;
    }

    private GameObject m_OrgAnimItem;
    private Transform m_Dest;

    private bool isPageInit;

    List<stAnimItem> m_animList;

    public void OnPageInit()
    {
        if (isPageInit)
        {
            return;
        }

        isPageInit = true;
        if (m_OrgAnimItem == null)
        {
            m_OrgAnimItem = transform.Find("animItem").gameObject;
        }

        if (m_Dest == null)
        {
            m_Dest = transform.Find("animItemDest");
        }
    }

    public void AddAnimObj(int itemServerID, Vector2 posStart)
    {
        float s = CAppOSHelp.GetScale();

        stAnimItem val = new stAnimItem();
        val.itemPosStart = new Vector2(posStart.x, posStart.y);
        val.itemServerID = itemServerID;
        val.itemTime = Time.timeSinceLevelLoad;
        val.itemObj = CMiscHelp.Instantiate(m_OrgAnimItem) as GameObject;
        val.itemObj.SetActive(false);
        val.itemObj.transform.parent = transform;
        val.itemObj.name = "animQuote";
        val.itemObj.transform.position = new Vector3(posStart.x, posStart.y, -2.0f);
        val.itemObj.transform.localRotation = Quaternion.identity;
        // The starting size is 64 units times the app scale. Update replaces it with its own size
        // from the next frame on.
        val.itemObj.transform.localScale = new Vector3(64.0f * s, 64.0f * s, 1.0f);
        TryGetItemResource(val);
        val.itemObj.SetActive(true);

        m_animList.Add(val);
    }

    void Awake()
    {
        m_animList = new List<stAnimItem>();

        Vector3 p = m_Dest.localPosition;
        // Scales the destination with the screen: at 1920 by 1080, x doubles and y is multiplied
        // by 1.6875.
        p.x = p.x * (Screen.width / 960.0f);
        p.y = p.y * (Screen.height / 640.0f);
        m_Dest.localPosition = p;
    }

    void Update()
    {
        float fsclaeX = Screen.width / 960.0f;
        float fScaleY = Screen.height / 640.0f;

        float ct = Time.timeSinceLevelLoad;
        int index = 0;
        while (index < m_animList.Count)
        {
            stAnimItem anim = m_animList[index];
            float t = ct - anim.itemTime;
            float t0 = t / 0.6f;
            // Removal leaves index unchanged, because the next entry shifts into this slot and
            // still has to be processed.
            if (1.0f <= t0)
            {
                CMiscHelp.Destroy(anim.itemObj);
                m_animList.RemoveAt(index);
                continue;
            }

            index++;

            TryGetItemResource(anim);

            // The size shrinks linearly from 78 to 39 units before screen scaling. At 0.3 s, t0 is
            // 0.5 and the size is 58.5.
            float scale = 78.0f - 39.0f * t0;
            anim.itemObj.transform.localScale = new Vector3(scale * fsclaeX, scale * fScaleY, 1.0f);

            Vector3 p = new Vector3(0.0f, 0.0f, 0.0f);
            p.x = Mathf.Lerp(anim.itemPosStart.x, m_Dest.position.x, t0);
            p.y = Mathf.Lerp(anim.itemPosStart.y, m_Dest.position.y, t0);
            p.z = -2.0f;
            anim.itemObj.transform.position = p;
        }
    }

    private void TryGetItemResource(stAnimItem item)
    {
        // 加载商品图标
        string szPath = CItemManager.GetItemIconPath(item.itemServerID);
        Object kObject = IResourceManager.GetInstance().CreateResource(szPath, true);

        UITexture texPic = item.itemObj.GetComponent<UITexture>();

        if (null == kObject)
        {
            Texture2D icon = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != icon)
            {
                texPic.mainTexture = icon;
                float c = Time.timeSinceLevelLoad;
                // The placeholder turns once per second, counting down from 360. At 2.25 s the
                // fraction 0.25 gives 270 degrees.
                c = 360.0f - 360.0f * (c - Mathf.Floor(c));
                texPic.transform.localEulerAngles = new Vector3(0.0f, 0.0f, c);
            }
        }
        else
        {
            Texture2D kTexture = (Texture2D)kObject;
            texPic.mainTexture = kTexture;
            // Clears any rotation left by the spinning placeholder.
            texPic.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        }
    }
}
