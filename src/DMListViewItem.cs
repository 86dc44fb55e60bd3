/*
 * Keeps one list entry's index and active flag. GetLength returns m_ActiveLength or
 * m_DisactiveLength depending on that flag, and SetIndex passes each new index to the callback set
 * through indexChanged.
 */
using UnityEngine;

public class DMListViewItem : MonoBehaviour
{
	// props
	public float m_ActiveLength = 100;
	public float m_DisactiveLength = 100;
	
	// fields
	private System.Action<int> m_indexChanged = null;
	
	private int  m_index = -1;
	private bool m_bActive = false;
	
	// events
	void Awake()
	{
		m_bActive	= false;
		m_index		= -1;
	}
	
	void Update ()
	{
	}
	

	// interfaces
	public System.Action<int> indexChanged
	{
		set	
		{
			m_indexChanged	= value;
		}
	}
	
	public void SetLength(float fMin, float fMax)
	{
		m_DisactiveLength	= fMin;
		m_ActiveLength		= fMax;
	}
	
	public float GetLength()
	{
		if(!m_bActive)
			return m_DisactiveLength;
		else
			return m_ActiveLength;
	}
	
	public bool IsActive()
	{
		return m_bActive;
	}
	
	public void SetActive(bool b)
	{
		m_bActive = b;
	}
	
	public void SetIndex(int nIndex)
	{
		m_index = nIndex;
		
		// The callback fires on every call, even when the index is unchanged.
		if(m_indexChanged!=null)
			m_indexChanged(m_index);
	}
	
	public int GetIndex()
	{
		return m_index;
	}
}
