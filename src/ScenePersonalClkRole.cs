/*
 * Rotates the current shop model about the vertical axis when the player presses inside this
 * object's box collider and drags sideways. Each Update rebuilds the collider's screen rectangle.
 * A drag starts only on a press inside that rectangle while this object is hovered. The model's
 * rotation is then set from the total drag distance, applied to the rotation saved when the press
 * began. A release ends the drag, and no drag starts or moves while couples are shown.
 */
using UnityEngine;
public class ScenePersonalClkRole : MonoBehaviour
{
    /// <summary>
    /// Set when a press starts inside the rectangle, and cleared on the first frame the input
    /// helper reports no press.
    /// </summary>
    private bool m_bClkingInside = false;
    private Vector2 m_MaxOffset = Vector2.zero;
    private Vector2 m_ClkPos = Vector2.zero;
    /// <summary>
    /// Rotation captured when the drag starts. Every drag frame composes the new turn onto it, so
    /// the result follows the total drag distance and does not build up frame by frame.
    /// </summary>
    private Quaternion m_RotateOld = Quaternion.identity;
    private Vector2 m_RotateStartPos = Vector2.zero;
    /// <summary>
    /// Follows the raw left button on its own. The first held frame records the pointer in
    /// m_RotateStartPos, and a release re-arms the flag and zeroes that position.
    /// </summary>
    private bool m_bFirstTimePress = true;
	// Use this for initialization
    void Awake()
    {
        m_bClkingInside = false;
        m_MaxOffset = Vector2.zero;
        m_ClkPos = Vector2.zero;
        m_RotateOld = Quaternion.identity;

        m_bFirstTimePress = true;
        m_RotateStartPos = Vector2.zero;
    }
	void Start () {
	
	}

    void Reset()
    {
        m_bClkingInside = false;
        m_MaxOffset = Vector2.zero;
        m_ClkPos = Vector2.zero;

        m_bFirstTimePress = true;
        m_RotateStartPos = Vector2.zero;

        if (ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().IsValid())
        {
            m_RotateOld = ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().GetTransform().rotation;
        }
        else
        {
            m_RotateOld = Quaternion.identity;
        }
        
    }
    void Update()
    {
        BoxCollider thisBox = GetComponent<BoxCollider>() as BoxCollider;
        Vector2 worldPos = Vector2.zero;
        // Converts the local position to a 960x640 layout with a top-left origin, then scales it
        // by the screen ratios. Example: localPosition (0,0) and a 200x100 box centred at zero, on
        // a 960x640 screen (wr = hr = 1), give a rect with x 380, y 270, width 200 and height 100.
        worldPos.x = transform.localPosition.x + 480f;
        worldPos.y = 320f - transform.localPosition.y;
        float wr = Screen.width / 960f;
        float hr = Screen.height / 640f;
        Rect inRect = new Rect();
        inRect.x = wr * (worldPos.x - 0.5f * thisBox.size.x + thisBox.center.x);
        inRect.y = hr * (worldPos.y - 0.5f * thisBox.size.y - thisBox.center.y);
        inRect.width = wr * thisBox.size.x;
        inRect.height = hr * thisBox.size.y;
        Vector2 mousePos = Vector2.zero;
        int nInput = ZaldaDor.Framework.Misc.CInputHelp.GetMousePosition(false, ref mousePos);
        // Any non-negative result from the input helper counts as a press.
        bool bMouseDown = nInput >= 0;
        bool bInside = bMouseDown && inRect.Contains(mousePos) && UICamera.hoveredObject == gameObject;
        if (m_bFirstTimePress && Input.GetMouseButton(0))
        {
            m_bFirstTimePress = false;
            m_RotateStartPos.x = Input.mousePosition.x;
            m_RotateStartPos.y = Input.mousePosition.y;
        }

        if (!Input.GetMouseButton(0) && !m_bFirstTimePress)
        {
            m_bFirstTimePress = true;
            m_RotateStartPos = Vector2.zero;
        }
        

        // Release ends the drag before the couples check, so the flag is cleared
        // even while couples are shown.
        if (m_bClkingInside && !bMouseDown)
        {
            m_bClkingInside = bMouseDown;
            return;
        }
        if (ZaldaDor.Logic.shopModel.GetInstance().IfShowCouples())
        {
            return;
        }

        if (bMouseDown)
        {
            if (m_bClkingInside)
            {
                // 如果是旋转状态，当前鼠标是按下
                // 在范围内 或者它不在控件范围之内
                if (UICamera.hoveredObject == gameObject || (UICamera.hoveredObject != gameObject && inRect.Contains(m_RotateStartPos)))
                {
                    float offsetX = mousePos.x - m_ClkPos.x;
                    float offsetY = mousePos.y - m_ClkPos.y;
                    // Drag distance is divided by the width ratio, then scaled by -0.72 degrees; on a
                    // 960-wide screen a 100-pixel drag right turns the model 72 degrees the other
                    // way.
                    float fRotation = offsetX / wr;
                    // Largest absolute offset on each axis since the press; it is zeroed when a
                    // new drag begins.
                    m_MaxOffset.x = Mathf.Max(m_MaxOffset.x, Mathf.Abs(offsetX));
                    m_MaxOffset.y = Mathf.Max(m_MaxOffset.y, Mathf.Abs(offsetY));

                    if (ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel() != null && ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().IsValid())
                    {
                        Quaternion addRotation = Quaternion.AngleAxis(fRotation * -0.72f, Vector3.up);
                        ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().GetTransform().rotation = m_RotateOld * addRotation; 
                    }
                }
            }
            else if (bInside && !m_bClkingInside)
            {
                // A new drag records the press point as the origin for offsets and saves the
                // model's rotation. If the shop model is null, the previous saved rotation is
                // kept.
                m_bClkingInside = true;
                m_ClkPos = mousePos;
                m_MaxOffset = Vector2.zero;
                if (ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel() != null)
                {
                    if (ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().IsValid())
                    {
                        m_RotateOld = ZaldaDor.Logic.shopModel.GetInstance().GetCurShopModel().GetTransform().rotation;
                    }
                    else
                    {
                        m_RotateOld = Quaternion.identity;
                    }

                }
            }
        }
    }
}
