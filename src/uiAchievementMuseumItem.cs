/*
 * Displays one achievement icon. SetData stores an ID and tries to load its texture, and while the
 * texture is missing Update retries each frame and shows a spinning wait image instead.
 */
using UnityEngine;
using ZaldaDor.Logic;
using ZaldaDor.Net;
using ZaldaDor.Framework;

using ZaldaDor.Framework.Resource;


public class uiAchievementMuseumItem : MonoBehaviour
{
    UITexture m_uiTexture;
    int m_AchID;
    bool m_bLoad;
    bool isPageInit = false;
    Vector3 m_InitialScale;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_uiTexture = transform.Find("iconTexture").GetComponent<UITexture>();
            m_InitialScale = m_uiTexture.transform.localScale;
        }
    }

    void Awark()
    {
        m_AchID = -1;
        m_bLoad = false;
    }

    void Update()
    {
        // IDs of zero or below mean an empty slot, so the icon is hidden.
        if (m_AchID <= 0)
        {
            m_uiTexture.gameObject.SetActive(false);
            return;
        }

        m_uiTexture.gameObject.SetActive(true);

        if (!m_bLoad)
        {
            m_bLoad = LoadImage();
        }
    }

    public void SetData(int id)
    {
        m_AchID = id;
        m_bLoad = LoadImage();
    }

    bool LoadImage()
    {
        // The texture path is the achievement ID appended to the folder, e.g. ID 12 gives
        // Texture/Achievement/12.
        string path = "Texture/Achievement/" + m_AchID;

        Texture2D texture = IResourceManager.GetInstance().CreateResource(path, true) as Texture2D;
        if (null == texture)
        {
            Texture waitTexture = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
            if (null != waitTexture)
            {
                m_uiTexture.mainTexture = waitTexture;
                float time = Time.timeSinceLevelLoad;
                // Spins the wait image once per second from the fractional part of the time: at
                // 2.25 s the angle is 360 - 90 = 270 degrees. The scale is set to the wait
                // texture's pixel size.
                time = 360 - 360 * (time - Mathf.Floor(time));
                m_uiTexture.transform.localEulerAngles = new Vector3(0, 0, time);
                m_uiTexture.transform.localScale = new Vector3(waitTexture.width, waitTexture.height, 1);
            }
            // Returning false makes Update retry the load on the next frame, which also advances
            // the spin.
            return false;
        }


        m_uiTexture.mainTexture = texture;
        // Restores the scale captured in OnPageInit and clears the spin rotation.
        m_uiTexture.transform.localScale = m_InitialScale;
        m_uiTexture.transform.localRotation = Quaternion.identity;
        return true;
    }
}
