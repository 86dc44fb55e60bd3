/*
 * At start, scales the panel's clip range and local position by the screen size relative to
 * 960x640. Min uses the smaller ratio on both axes to keep proportions, while Both scales each
 * axis by its own ratio.
 */
using UnityEngine;

[RequireComponent(typeof (UIPanel))]
public class DMPanelCliper : MonoBehaviour {
	public enum Allign {
		Both,
		Min,
	}
	/// <summary>
	/// The allign type is read only in Start, so SetAllignType must run before Start to take
	/// effect.
	/// </summary>
	private Allign m_Allign = Allign.Min;
	public void SetAllignType(Allign allignType) {
		m_Allign = allignType;
	}

	// Use this for initialization
	void Start () {
		float localScaleX = GetLocalScaleX ();
		float localScaleY = GetLocalScaleY ();

		UIPanel panel = GetComponent<UIPanel>();
		if (null != panel) {
			Vector4 clipRange = panel.clipRange;
			clipRange.x *= localScaleX;
			clipRange.y *= localScaleY;
			clipRange.z *= localScaleX;
			clipRange.w *= localScaleY;
			panel.clipRange = clipRange;
		}
		Vector3 pos = transform.localPosition;
		pos.x *= localScaleX;
		pos.y *= localScaleY;
		transform.localPosition = pos;
	}
	
	float GetLocalScaleX() {
		float width_scale = Screen.width / 960.0f;
		if (Allign.Min == m_Allign) {
			// get smaller height_scale
			float height_scale = Screen.height / 640.0f;
			// Example: on a 1920x1080 screen, width gives 2.0 and height gives 1.6875, so both
			// axes use 1.6875.
			return Mathf.Min(width_scale, height_scale);
		}
		return width_scale;
	}
	
	float GetLocalScaleY() {
		float height_scale = Screen.height / 640.0f;
		if (Allign.Min == m_Allign) {
			// get smaller height_scale
			float width_scale = Screen.width / 960.0f;
			return Mathf.Min(width_scale, height_scale);
		}
		return height_scale;
	}
}
