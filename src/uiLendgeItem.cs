/*
 * Runs one legendary-item cell in a list. OnInitData stores the item's config id, picks a
 * quality-based background sprite and hides the icon. Update then calls LoadItemIcon every frame
 * until the icon texture is available, showing a spinning wait texture meanwhile. Clicking the
 * cell opens the shop preview for the stored id.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiLendgeItem : MonoBehaviour {
	UISprite m_bg;
	UITexture m_texture;
	bool m_loadDone = false;
	int m_configID = 0;
	bool isPageInit;
	public void OnPageInit()
	{
		if(!isPageInit)
		{
			isPageInit = true;
			m_bg = transform.Find("bg").GetComponent<UISprite>();
			m_texture = transform.Find("iconTexture").GetComponent<UITexture>();
			// The cell's slide optimizer is set to vertical once, together with the child lookups.
			transform.GetComponent<DMListViewSlideOptimize>().SetSlideType(DMListViewSlideOptimize.SlideDirection.Vertical);
		}
	}

	void Update()
	{

		if (!m_loadDone)
			m_loadDone = LoadItemIcon();
	}

	void OnClickItem()
	{
		CShopManager.GetInstance().ItemPreview(m_configID);
	}

	public void OnInitData(int configId, int num, int level)
	{
		m_configID = configId;
		level = level< 1?1:level;
		// The sprite name is the prefix followed by the quality level from CShopConfig cast to
		// int, so quality 3 gives dengjikuang03.
		m_bg.spriteName =  "dengjikuang0" + (int)CShopConfig.GetInstance().GetQualityLevel(configId);
		m_texture.gameObject.SetActive(false);
		// Resetting the flag makes Update reload the icon for the new id.
		m_loadDone = false;
	}

	bool LoadItemIcon()
	{
		string iconPath = CShopManager.GetIconPath(m_configID);
		Object handle = IResourceManager.GetInstance().CreateResource(iconPath, true);

		if (null == handle)
		{   // waiting
			Texture2D waitTex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
			if (null != waitTex)
			{
				m_texture.mainTexture = waitTex;

				float time = Time.timeSinceLevelLoad;
				// Turns the fractional part of the elapsed seconds into an angle. At 2.25 s the
				// fraction is 0.25 and the angle is 270, so the wait icon turns once per second.
				time = 360 - 360 * (time - Mathf.Floor(time));
				m_texture.transform.localEulerAngles =  new Vector3(0, 0, time);
				m_texture.gameObject.SetActive(true);
			}
			return false;
		}

		Texture2D itemTex = (Texture2D)handle;
		m_texture.mainTexture = itemTex;
		m_texture.transform.localEulerAngles =  new Vector3(0, 0, 0);
		m_texture.gameObject.SetActive(true);
		return true;
	}
}
