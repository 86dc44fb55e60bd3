/*
 * Turns a short tap on a trigger collider into a message sent to m_TriggerTarget. Start builds a
 * child "Controller" object with a trigger BoxCollider and two UIButtonMessage components, which
 * call _OnPressProc and _OnReleaseProc on this object. While the pointer is pressed, Update
 * records the farthest it has moved along the chosen axis from the press point. On release, the
 * tap counts only if both the elapsed time and that distance stay within their limits.
 * SetSlideType picks the axis, which defaults to Vertical.
 */
using UnityEngine;

public class DMListViewSlideOptimize : MonoBehaviour {
    public enum SlideDirection {
        Vertical,
        Horizontal,
    }
    public GameObject m_TriggerTarget;
    public string m_TriggerFunctionName;
    public Vector3 m_ControllerPosition;
    public Vector3 m_ColliderCenter;
    public Vector3 m_ColliderSize;
    private SlideDirection m_Direction;
    private GameObject m_Controller;
    private bool m_IsPressed;
    private float m_PressPos;
    private float m_PressTime;
    private float m_SlideDistance;
    public void SetSlideType(SlideDirection dir) {
        m_Direction = dir;
    }
	void Awake () {
        m_Controller = null;
        m_IsPressed = false;
        m_PressPos = 0;
        m_PressTime = 0;
        m_SlideDistance = 0;
	}
	// Use this for initialization
	void Start () {
		m_Controller = new GameObject();
        m_Controller.layer = LayerMask.NameToLayer("ui");
		m_Controller.name = "Controller";
		m_Controller.transform.parent = transform;
		m_Controller.transform.localPosition = m_ControllerPosition;
		m_Controller.transform.localRotation = Quaternion.identity;
		m_Controller.transform.localScale = Vector3.one;
		BoxCollider collider = m_Controller.AddComponent<BoxCollider>();
		collider.isTrigger = true;
		collider.center = m_ColliderCenter;
		collider.size = m_ColliderSize;
		UIButtonMessage pressMessage = m_Controller.AddComponent<UIButtonMessage>();
		pressMessage.trigger = UIButtonMessage.Trigger.OnPress;
		pressMessage.target = m_Controller.transform.parent.gameObject;
		pressMessage.functionName = "_OnPressProc";
		UIButtonMessage releaseMessage = m_Controller.AddComponent<UIButtonMessage>();
		releaseMessage.trigger = UIButtonMessage.Trigger.OnRelease;
		releaseMessage.target = m_Controller.transform.parent.gameObject;
		releaseMessage.functionName = "_OnReleaseProc";
	}
	
	// Update is called once per frame
	void Update () {
        if (m_IsPressed) {
            float posOffset = m_Direction == SlideDirection.Vertical ? Input.mousePosition.y : Input.mousePosition.x;
            float slidedis = Mathf.Abs(posOffset - m_PressPos);
            // Keeping the maximum means that dragging away and back still counts as a slide, not a
            // tap.
            m_SlideDistance = Mathf.Max(m_SlideDistance, slidedis);
        }
	}
    float m_MinimizeSlideTime = 1.0f;
    float m_MinimizeSlideDistance = 30.0f;
	void _OnPressProc() {
		m_IsPressed = true;
        m_PressPos = m_Direction == SlideDirection.Vertical ? Input.mousePosition.y : Input.mousePosition.x;
		m_PressTime = Time.timeSinceLevelLoad;
        m_SlideDistance = 0;
	}
	void _OnReleaseProc() {
		m_IsPressed = false;
        float pressTime = Time.timeSinceLevelLoad;
        // Example: a press at 2.0 s and a release at 3.5 s gives 1.5 > 1.0, so nothing is sent.
        if (pressTime - m_PressTime > m_MinimizeSlideTime) {
            return;
        }
        // The scale is floored at 1, so the 30-unit limit can only grow; at a scale of 2, a move
        // of more than 60 cancels the tap.
        float height_scale = Mathf.Max(1.0f, ZaldaDor.Framework.Misc.CAppOSHelp.GetRealScaleY());
        if (m_SlideDistance > m_MinimizeSlideDistance * height_scale) {
            return;
        }
        if (null != m_TriggerTarget) {
            m_TriggerTarget.SendMessage(m_TriggerFunctionName, SendMessageOptions.DontRequireReceiver);
        }
	}
}
