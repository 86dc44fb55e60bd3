/*
 * Shows one picture from the activity picture source in a child UITexture, chosen by index and
 * loaded lazily. SetIndex records the wanted index and clears the ready flag. Update then polls
 * each frame: it hides the texture for an out-of-range index, and otherwise retries until the
 * source returns a texture. OnPageInit must run before Start, which hides the texture through the
 * cached reference.
 */
using UnityEngine;

public class uiActivityBilCell : MonoBehaviour
{
    private UITexture m_bill_texture;
    private bool m_is_ready = false;
    /// <summary>
    /// Starts apart from m_curIndex so the first Update sees a change. The index -1 is out of
    /// range, so the cell hides and marks itself ready.
    /// </summary>
    private int m_lastIndex = -2;
    private int m_curIndex = -1;
    private bool isPageInit = false;

    public void OnPageInit()
    {
        if (!isPageInit)
        {
            isPageInit = true;
            m_bill_texture = transform.Find("iconTexture").GetComponent<UITexture>();
        }
    }

    // Use this for initialization
    void Awake()
    {
        m_is_ready = false;
        m_lastIndex = -2;
        m_curIndex = -1;
    }

    void Start()
    {
        this.m_bill_texture.gameObject.SetActive(false);
    }

    public void SetIndex(int index)
    {
        if (this.m_curIndex == index)
        {
            return;
        }
        m_curIndex = index;
        m_is_ready = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_lastIndex != m_curIndex)
        {
            m_lastIndex = m_curIndex;
            m_is_ready = false;
        }

        if (m_is_ready)
        {
            return;
        }

        if (0 > m_curIndex || m_curIndex >= ZaldaDor.Logic.logicActivityPic.GetInstance().GetCount())
        {
            m_is_ready = true;
            this.m_bill_texture.mainTexture = null;
            this.m_bill_texture.gameObject.SetActive(false);
            return;
        }
        Texture2D tex = ZaldaDor.Logic.logicActivityPic.GetInstance().GetTexture(m_curIndex);

        if (tex != null)
        {
            m_is_ready = true;
            this.m_bill_texture.mainTexture = tex;
            this.m_bill_texture.gameObject.SetActive(true);
        }
        else
        {
            // A null texture is not available yet; m_is_ready stays false, so the lookup repeats
            // next frame.
            this.m_bill_texture.gameObject.SetActive(false);
        }

    }
}
