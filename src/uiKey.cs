/*
 * Shows one rhythm key as a sprite whose name depends on the key's direction and pressed state.
 * OnPageInit must cache the sprite before Init or SetKeyState is called, since both go through
 * UpdateState, which writes to it.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.DanceMode;

public class uiKey : MonoBehaviour {	
	
	private UISprite m_keyRoot;

	enumClassicalKeyValue m_direction;
	private int m_keyID;
	
	private bool m_isDown;
	
	void Awake()
	{
		m_direction = enumClassicalKeyValue.UP;
		m_keyID = -1;
		m_isDown = false;
	}
	
	public void Init(int id, enumClassicalKeyValue kd)
	{
		m_keyID = id;
		m_direction = kd;
		m_isDown = false;
		
		UpdateState();
	}

	public void SetKeyID( int id )
	{
		m_keyID = id;
	}

	public int getKeyID()
	{
		return m_keyID;
	}
	
	public void SetKeyState(bool bDown)
	{
		m_isDown = bDown;
		UpdateState();
	}
	
	public bool GetKeyState()
	{
		return m_isDown;
	}
	
	public float GetX()
	{
		return m_keyRoot.transform.localPosition.x;
	}
	
	public float GetWidth()
	{
		// The width comes from this object's x scale, not from the sprite's size; uiKeyGroup
		// spaces keys by it.
		return this.transform.localScale.x;
	}
	
	private void UpdateState()
	{
		int value = (int)m_direction;
		// A direction whose numeric value lies past the table leaves the sprite as it was.
		if( value >= m_keySpriteNames.Length )
		{
			return;
		}
		
		if(m_isDown)
		{		
			m_keyRoot.spriteName = m_keydownSpriteNames[value];
		}
		else
		{
			m_keyRoot.spriteName = m_keySpriteNames[value];
		}
	}

	public void OnPageInit()
	{
		if (!isPageInit) {
			isPageInit = true;
			m_keyRoot = GetComponent<UISprite>();
		}
	}

	bool isPageInit;

	
	/// <summary>
	/// Both tables are indexed by the direction's numeric value, and only the first is
	/// bounds-checked, so the two must stay the same length.
	/// </summary>
	string[] m_keySpriteNames = {"","red","blue","yellow"};
	string[] m_keydownSpriteNames = {"","green_up","green_left","green_down"};
}
