/*
 * Turns this pet preview by dragging: a horizontal drag that starts on this object rotates
 * petTransform about the world up axis. OnRootPress and OnRootRelese only set bClk, and Update
 * reads that flag each frame. On the first pressed frame with the cursor over this object, Update
 * records the cursor position and the pet's rotation. On each later pressed frame it sets the
 * rotation to that saved rotation plus a yaw worked out from the horizontal distance since the
 * start.
 */
using UnityEngine;
using ZaldaDor.Framework.Misc;
using ZaldaDor;

public class PetRotation : MonoBehaviour {
    public Transform petTransform;
    private bool m_bClkingInside;
    private Vector2 m_MaxOffset;
    private Vector2 m_ClkPos;
    private Quaternion m_RotateOld;

    bool bClk;
    private bool m_bFirstTimePress;
    private Vector2 m_RotateStartPos;
    // Use this for initialization
    void Awake() {
        m_bClkingInside = false;
        m_MaxOffset = Vector2.zero;
        m_ClkPos = Vector2.zero;
        m_RotateOld = Quaternion.identity;
        m_bFirstTimePress = true;
        m_RotateStartPos = Vector2.zero;
        bClk = false;
    }

    /// <summary>
    /// Uses the pet's current rotation, or identity when no transform is assigned, as the base for
    /// the next drag.
    /// </summary>
    void Reset() {
        m_bClkingInside = false;
        m_MaxOffset = Vector2.zero;
        m_ClkPos = Vector2.zero;
        m_bFirstTimePress = true;
        m_RotateStartPos = Vector2.zero;

        if (petTransform != null) {
            m_RotateOld = petTransform.rotation;
        } else {
            m_RotateOld = Quaternion.identity;
        }
    }

    void OnRootPress() {
        bClk = true;
    }

    void OnRootRelese() {
        bClk = false;
    }

    // Update is called once per frame
    void Update() {
        // Scales cursor offsets against a 960x640 reference, so a 1920-wide screen gives fScaleX =
        // 2.
        float fScaleX = Screen.width / 960f;
        float fScaleY = Screen.height / 640f;

        Vector2 vecMculPos = Vector2.zero;
        CInputHelp.GetMousePosition(false, ref vecMculPos);

        bool bMouseInsideRoot = bClk && UICamera.hoveredObject == this.gameObject;

        // Records where the left button first went down and clears it again on release.
        if (m_bFirstTimePress && Input.GetMouseButton(0)) {
            m_bFirstTimePress = false;

            m_RotateStartPos.x = Input.mousePosition.x;
            m_RotateStartPos.y = Input.mousePosition.y;
        }

        if (!Input.GetMouseButton(0) && !m_bFirstTimePress) {
            m_bFirstTimePress = true;
            m_RotateStartPos = Vector2.zero;
        }
        // The press was released over this object this frame, so the drag flag is cleared.
        if (m_bClkingInside && !bClk && UICamera.hoveredObject == this.gameObject) {
            //这一帧刚松手.需要取消操作.
            m_bClkingInside = bClk;
        } else if (bClk) {
            if (m_bClkingInside) {
                if (UICamera.hoveredObject == this.gameObject || UICamera.hoveredObject != this.gameObject) {
                    float posOffsetX = vecMculPos.x - m_ClkPos.x;
                    float posOffsetY = vecMculPos.y - m_ClkPos.y;
                    float nOffsetX = posOffsetX * fScaleX;

                    m_MaxOffset.x = Mathf.Max(m_MaxOffset.x, Mathf.Abs(posOffsetX));
                    m_MaxOffset.y = Mathf.Max(m_MaxOffset.y, Mathf.Abs(posOffsetY));

                    // The yaw is measured from the rotation saved at drag start, so it does not
                    // add up from frame to frame. On a 960-wide screen, a 50-pixel drag gives 50 *
                    // 1 * -0.72 = -36 degrees.
                    Quaternion setrotation = Quaternion.AngleAxis(nOffsetX * (-0.72f), Vector3.up);
                    if (petTransform != null) { petTransform.rotation = m_RotateOld * setrotation; }
                }
            } else {
                // A drag begins only when the press is over this object; the start cursor position
                // and base rotation are saved here.
                if (bMouseInsideRoot && !m_bClkingInside) {
                    m_bClkingInside = true;
                    m_ClkPos = vecMculPos;

                    m_MaxOffset = Vector2.zero;

                    if (petTransform != null) {
                        m_RotateOld = petTransform.rotation;
                    } else {
                        m_RotateOld = Quaternion.identity;
                    }
                }
            }
        }


    }
}
