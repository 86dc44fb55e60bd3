/*
 * Places m_Anchor on the straight line between two local positions. SetStep clamps the step to
 * 0..1 and rounds each coordinate to a whole unit.
 */
using UnityEngine;

public class DMProcessBar : MonoBehaviour {
    
	public Transform m_Anchor;
	public Vector3   m_localPosStart;
	public Vector3   m_localPosEnd;
	
	public void SetStep(float fStep)
	{
        float step = Mathf.Clamp(fStep, 0, 1);// 0, 1
		Vector3 pos = Vector3.Lerp(m_localPosStart, m_localPosEnd, step);
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		m_Anchor.localPosition = pos;
	}
	
}
