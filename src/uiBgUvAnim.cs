/*
 * Scrolls this object's UITexture by moving its UV rect offset each frame at fSpeedX and fSpeedY
 * per second, keeping the rect's size.
 */
using UnityEngine;

public class uiBgUvAnim : MonoBehaviour 
{
    /// <summary>
    /// X方向偏移速度（放大倍数百分比）
    /// </summary>
    public float fSpeedX = 0.02f;
    /// <summary>
    /// Y方向偏移速度（放大倍数百分比）
    /// </summary>
    public float fSpeedY = 0;

    private float m_fX = 0;
    private float m_fY = 0;

    void Update()
    {
        m_fX += fSpeedX * Time.deltaTime;
        m_fY += fSpeedY * Time.deltaTime;
        // Subtracting the floor keeps each offset in [0,1): 1.01 becomes 0.01, and -0.3 becomes
        // 0.7.
        m_fX -= Mathf.Floor(m_fX);
        m_fY -= Mathf.Floor(m_fY);

        UITexture texture = GetComponent<UITexture>();
        if (null != texture)
        {
            Rect rc = new Rect(m_fX, m_fY, texture.uvRect.width, texture.uvRect.height);
            texture.uvRect = rc;
        }
    }
	
}
