/*
 * Shows one slot of the main player's card photo library. Each frame, a slot at or past the photo
 * count shows the upload button. Other slots show the show button plus the loaded texture, or a
 * spinning wait indicator while the texture is not yet available. OnPageInit must run before
 * Start, which uses the widgets it finds.
 */
using UnityEngine;

using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Logic;

public class uiPhotoItem : MonoBehaviour
{
    private GameObject m_Btn = null;
    private GameObject m_ShowBtn = null;
    private UITexture m_Texture = null;
    private GameObject m_WndWait = null;
    private bool isPageInit = false;

    private int m_MyIndes = 0;
    
    public void OnPageInit() 
    {
        if (isPageInit)
            return;
        isPageInit = true;
        m_Btn = transform.Find("btn_Submit0").gameObject;
        m_ShowBtn = transform.Find("btn_ShowPhoto").gameObject;
        m_Texture = transform.Find("itemPhoto").GetComponent<UITexture>();
        m_WndWait = transform.Find("itemWait").gameObject;
    }

    void Start()
    {
        // The slot index is the sixth character of the object name, so "photo3" gives 3; only one
        // digit is read.
        CMiscHelp.ToInt(gameObject.name.ToCharArray()[5].ToString(), ref m_MyIndes);
        m_Texture.gameObject.SetActive(false);
        m_WndWait.SetActive(false);
        m_Btn.SetActive(false);
        m_ShowBtn.SetActive(false);
    }

    void Update()
    {
        CPlayerPhotoLib tPhotoLib = CPhotoManager.GetInstance().GetPlayerPhotoLib(EPhotoType.EPhotoType_Card, IHelp.GetMainRole().GetUserId());
        if (null == tPhotoLib)
        {
            return;
        }

        if (tPhotoLib.GetPhotoCount() <= m_MyIndes)
        { 
            // 显示上传按钮
            m_Texture.gameObject.SetActive(false);
            m_WndWait.SetActive(false);
            m_Btn.SetActive(true);
            m_ShowBtn.SetActive(false);
        }
        else
        {
            m_Btn.SetActive(false);
            m_ShowBtn.SetActive(true);
            Texture2D tex = tPhotoLib.GetTexture(m_MyIndes, false);
            if (null != tex)
            {
                // Assigned only when it differs, so an unchanged texture is left alone.
                if (tex != m_Texture.mainTexture)
                {
                    m_Texture.mainTexture = tex;
                }
                m_WndWait.SetActive(false);
                m_Texture.gameObject.SetActive(true);
            }
            else
            {
                float LastTime = Time.timeSinceLevelLoad;
                // Spins one turn per second, counting down: at 2.25 seconds the fraction is 0.25
                // and the angle 270.
                float fdegree = 360 - 360 * (LastTime - Mathf.Floor(LastTime));
                m_WndWait.transform.localEulerAngles = new Vector3(0, 0, fdegree);
                m_WndWait.SetActive(true);
                m_Texture.gameObject.SetActive(false);            
            }
        }
    }
}
