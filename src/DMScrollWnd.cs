/*
 * Lets the pointer drag the m_ScrollWnd child along one axis inside the panel's clipped area.
 * Start scales the clip range by the smaller real screen scale. Each LateUpdate builds a screen
 * rectangle from the clip range and the panel position. A press inside it records the pointer
 * coordinate and the window position; later frames move the window by the pointer's offset from
 * that press, clamped between m_fMin and m_fMax times the window's scale on that axis.
 */
using UnityEngine;

[RequireComponent(typeof (UIPanel))]
public class DMScrollWnd : MonoBehaviour {
	
	public enum enumScrollType {
		enumScroll_Vertical,
		enumScroll_Horizontal,
	}
	
	private enumScrollType m_ScrollType = enumScrollType.enumScroll_Vertical;
	
	public GameObject m_ScrollWnd;
	public float	  m_fMin=0;
	public float	  m_fMax=200;
	
	private float  m_clkLabor	= 0;
	private float  m_fWndPos	= 0;
	
	private UIPanel m_UIPanel	= null;
	
	public void SetScrollType(enumScrollType scrollType) {
		m_ScrollType = scrollType;
	}
	
	// Use this for initialization
    void Awake() {
        m_clkLabor = 0;
    }
	void Start () {
        m_UIPanel = GetComponent<UIPanel>();
		float localScale = Mathf.Min (ZaldaDor.Framework.Misc.CAppOSHelp.GetRealScaleX (), ZaldaDor.Framework.Misc.CAppOSHelp.GetRealScaleY ());
		float localScaleX = localScale;
		float localScaleY = localScale;
		Vector4 clipRange = m_UIPanel.clipRange;
		clipRange.x *= localScaleX;
		clipRange.y *= localScaleY;
		clipRange.z *= localScaleX;
		clipRange.w *= localScaleY;
		m_UIPanel.clipRange = clipRange;
	}
	
	void ResetScroll()
	{
		Vector3 pos = m_ScrollWnd.transform.localPosition;
		
		if (m_ScrollType == enumScrollType.enumScroll_Vertical)
			pos.y	= m_fMin * m_ScrollWnd.transform.localScale.y;
		else
			pos.x	= m_fMin * m_ScrollWnd.transform.localScale.x;
		
		m_ScrollWnd.transform.localPosition = pos;
	}
	
	void LateUpdate () {
        // The walk up the parents ends at null only when this transform is not among them. That
        // sets the flag and skips the frame, so a hovered object outside this panel blocks
        // scrolling.
        if (null != UICamera.hoveredObject) {
            bool isAncestor = false;
            Transform trans = UICamera.hoveredObject.transform;
            for (; null != trans; trans = trans.parent) {
                if (trans == this.transform) {
                    isAncestor = false;
                    break;
                }
            }
            if (null == trans) {
                isAncestor = true;
            }
            if (isAncestor) {
                return;
            }
        }

		Vector3 panelPos = ZaldaDor.Framework.Misc.CMiscHelp.GetLocalPositionReal (m_UIPanel.transform);

		Rect rect = new Rect ();
		rect.width = m_UIPanel.clipRange.z;
		rect.height = m_UIPanel.clipRange.w;
		// The y terms are subtracted from half the screen height, so the rect's vertical axis runs
		// opposite to the panel's local y.
		rect.center = new Vector2 (0.5f * Screen.width + panelPos.x + m_UIPanel.clipRange.x, 0.5f * Screen.height - panelPos.y - m_UIPanel.clipRange.y);

		Vector2 retLocal = Vector2.zero;
		int pressType = 0;
		if (!ZaldaDor.Framework.Misc.CInputHelp.CheckMouseContains (rect, ref retLocal, ref pressType)) {
			return;
		}

        // A nonzero press type starts a drag; zero means the drag continues from the recorded
        // values.
        if (0 != pressType)
        {
			m_clkLabor = (m_ScrollType == enumScrollType.enumScroll_Vertical) ? retLocal.y : retLocal.x;
	        m_fWndPos = (m_ScrollType == enumScrollType.enumScroll_Vertical) ? m_ScrollWnd.transform.localPosition.y : m_ScrollWnd.transform.localPosition.x;
        }
        else
        {
	        float retVal	= (m_ScrollType == enumScrollType.enumScroll_Vertical) ? retLocal.y : retLocal.x;
	        float diff		= retVal - m_clkLabor;

	        Vector3 vPos		= m_ScrollWnd.transform.localPosition;
            
	        if (m_ScrollType == enumScrollType.enumScroll_Vertical)
            {
		        float vMin		= m_fMin * m_ScrollWnd.transform.localScale.y;
		        float vMax		= m_fMax * m_ScrollWnd.transform.localScale.y;
                // Vertical subtracts the offset while horizontal adds it. Example with scale 1, a
                // start of 50 and an offset of 20: y becomes 30, then is clamped to 0..200.
                vPos.y = Mathf.Clamp(Mathf.Round(m_fWndPos - diff), vMin, vMax);
            }
            else
            {
		        float vMin		= m_fMin * m_ScrollWnd.transform.localScale.x;
		        float vMax		= m_fMax * m_ScrollWnd.transform.localScale.x;
                vPos.x = Mathf.Clamp(Mathf.Round(m_fWndPos + diff), vMin, vMax);
            }

	        m_ScrollWnd.transform.localPosition	= vPos;
		}
	}
}
