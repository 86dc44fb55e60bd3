/*
 * Runs one reward cell. OnInitData records the item id, shows the count as "x" plus the number and
 * chooses a background by level. Update retries LoadItemIcon every frame until the icon resource
 * loads, and a spinning wait texture fills the icon meanwhile. A click opens the shop preview for
 * the item.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;

public class uiRewardItem : MonoBehaviour {

	UITexture m_TextureIcon;
	UILabel m_lableNum;
	UISprite m_uiBG;
	int m_configID = 0;
	bool m_loadDone = false;
	bool isPageInit;
	public void OnPageInit()
	{
		if(!isPageInit)
		{
			isPageInit = true;
			m_TextureIcon = transform.Find("iconTexture").GetComponent<UITexture>();
			m_lableNum = transform.Find("count").GetComponent<UILabel>();
			m_uiBG = transform.Find("bg").GetComponent<UISprite>();
		}
	}
	void Update()
	{
		if (!m_loadDone)
			m_loadDone = LoadItemIcon();
	}

	public void OnInitData(int configId, int num, int valid, int level)
	{
		m_configID = configId;
		m_lableNum.text = "x" + num.ToString();
		// Levels below 1 become 1, so level 0 gives sprite wp1 and level 4 gives wp4.
		level = level < 1?1:level;
		m_uiBG.spriteName = "wp"+level;
		m_lableNum.gameObject.SetActive(true);
		m_TextureIcon.gameObject.SetActive(false);
		m_loadDone = false;
	}

	bool LoadItemIcon()
	{
		string iconPath = CShopManager.GetIconPath(m_configID);
		// A null handle means the resource is not ready yet. Returning false keeps m_loadDone
		// false, so Update tries again next frame.
		Object handle = IResourceManager.GetInstance().CreateResource(iconPath, true);

		if (null == handle)
		{   // waiting
			Texture2D waitTex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
			if (null != waitTex)
			{
				m_TextureIcon.mainTexture = waitTex;

				float time = Time.timeSinceLevelLoad;
				time = 360 - 360 * (time - Mathf.Floor(time));
				m_TextureIcon.transform.localEulerAngles =  new Vector3(0, 0, time);
				m_TextureIcon.gameObject.SetActive(true);
			}
			return false;
		}

		// Once the icon is loaded, the rotation is reset to zero so the item icon is drawn
		// upright.
		Texture2D itemTex = (Texture2D)handle;
		m_TextureIcon.mainTexture = itemTex;
		m_TextureIcon.transform.localEulerAngles =  new Vector3(0, 0, 0);
		m_TextureIcon.gameObject.SetActive(true);
		return true;
	}

	void OnClickItem()
	{
		CShopManager.GetInstance().ItemPreview(m_configID);
	}
}
