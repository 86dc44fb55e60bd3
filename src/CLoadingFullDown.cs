/*
 * Shows a download reward as up to five gift slots, using the list chosen from the main role's
 * "DownloadAward" net property, and loads an icon texture for each slot. OnPageInit has to run
 * before Start, because Start reads m_gifts. Update then polls the icon textures every frame and
 * spins a wait image in place of any that are missing. Once all the shown icons are loaded,
 * m_loadIcon turns true and Update does nothing more. Confirming the quit dialog stops package
 * downloads and replaces the camera's download loader with a scene-specific loader.
 */
using System;
using System.Collections.Generic;
using ZaldaDor;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;
using ZaldaDor.Logic;
using UnityEngine;

public class CLoadingFullDown : MonoBehaviour 
{
	Transform[] m_gifts;
	bool isPageInit = false;
	/// <summary>
	/// When true, icon loading is finished or there was nothing to show, and Update returns at
	/// once.
	/// </summary>
	bool m_loadIcon = false;
	private List<CFullDownGifts.cFullDownGift> m_result = null;

	public void OnPageInit()
	{
		if( isPageInit == false )
		{
			isPageInit = true;
			
			// Result index i fills m_gifts[i], so the first gift goes into child gift3, the second
			// into gift2, and so on. Find returns null for a missing child.
			m_gifts = new Transform[5];
			m_gifts[0] = transform.Find("gift/gift3");
			m_gifts[1] = transform.Find("gift/gift2");
			m_gifts[2] = transform.Find("gift/gift4");
			m_gifts[3] = transform.Find("gift/gift1");
			m_gifts[4] = transform.Find("gift/gift5");
		}
	}
	
	void Awake()
	{
		m_loadIcon = false;
		m_result = null;
	}
	
	void Start() 
	{
		CFullDownGifts.GetInstance();
        
		int dlaward = IHelp.GetMainRole().GetNetProperty().GetInt("DownloadAward", 0);
		
		m_result = CFullDownGifts.GetInstance().GetCanGetGifts(dlaward);
		
		// With no gifts, every slot is hidden and icon polling is skipped.
		if(null == m_result || 0 == m_result.Count)
		{
			m_loadIcon = true;
			
			for(int i=0; i<m_gifts.Length; ++i)
			{
				CMiscHelp.SetActive(m_gifts[i], false);
			}
        }
        else
        {
			m_loadIcon = false;
			
			// The batch of CreateResource calls is wrapped between BeginHighMode and EndHighMode.
			IResHelp.GetInstance().BeginHighMode();
			
            for (int i = 0; i < m_result.Count; ++i)
            {
                // Any results beyond the five slots are ignored.
                if (m_gifts.Length <= i)
                {
					break;
                }

				CMiscHelp.SetActive(m_gifts[i], true);
				IResourceManager.GetInstance().CreateResource(CShopManager.GetIconPath(m_result[i]._itemID), true);
				
				Transform tmp = m_gifts[i].Find("label");
				if(null != tmp)
				{
	                tmp.GetComponent<UILabel>().text = "x" + m_result[i]._count.ToString();
				}
            }
			
			// Hides the unused slots; when there are five or more results, this loop does not run.
			for(int i=m_result.Count; i<m_gifts.Length; ++i)
			{
				CMiscHelp.SetActive(m_gifts[i], false);
			}
			
			IResHelp.GetInstance().EndHighMode();
        }
	}
	
	public static void OnMsgBoxClkCallBackQuit(bool bConfirmed, CDataArray userData)
	{
		// Cancel does nothing. Confirm stops package downloads if the package system is in use.
		// Then, if the UI camera has CLoadingPersonalDownLoad, that component is disabled and a
		// new loader is added in its place.
		if(false == bConfirmed)
		{
			return;
		}
		
		if(CResourceAdapter.GetInstance().IfUsePkgSystem())
		{
			CPkgResService service = IResourceManager.GetInstance().GetRDDMService();
			service.StopDownLoadTask();
			CResourceWWW.DestroyResTask();
		}
		
		Camera cam = IHelp.GetUICamera();
		if(null != cam && null != cam.transform.GetComponent<CLoadingPersonalDownLoad>())
		{
			cam.transform.GetComponent<CLoadingPersonalDownLoad>().enabled = false;
			cam.transform.SendMessage("CancelFullDownMode", SendMessageOptions.DontRequireReceiver);
			
			string sceneName = CRoot.GetInstance().GetLoadingSceneName();
		
			// The scene name "createRole" picks CLoadingCreateRole; any other name picks
			// CLoadingPersonal.
			if(0 == sceneName.CompareTo("createRole"))
			{
				cam.gameObject.AddComponent<CLoadingCreateRole>();
			}
			else 
			{	
				cam.gameObject.AddComponent<CLoadingPersonal>();
			}
		}
	}
	
	void OnClkQuit()
	{
		CMsgBoxControl.GetInstance().PushUseTextHelp(enumMsgBoxType.enumMsgBox_ConfirmCancel, "downloadFullCancel", OnMsgBoxClkCallBackQuit, null);
	}
	
	void Update() 
	{
		if(m_loadIcon)
		{
			return;
		}
		else 
		{
			IResourceManager.GetInstance().PopAsyncTask();
			
			bool bLoadedOver = true;
			
			for(int i=0; i<m_gifts.Length; ++i)
			{
				// The scan stops at the first slot that has no result, no object or no icon child.
				if(m_result.Count <= i || null == m_gifts[i])
				{
					break;
				}
				
				Texture2D tex = IResourceManager.GetInstance().GetTexture(CShopManager.GetIconPath(m_result[i]._itemID));
				
				Transform face = m_gifts[i].Find("icon");
				if(null == face)
				{
					break;
				}
				
				if(null == tex)
				{
					bLoadedOver = false;
					
					Texture2D waitTex = IResourceManager.GetInstance().GetTexture("ui/personal/wait");
					
					if(null != waitTex)
					{
						face.GetComponent<UITexture>().mainTexture = waitTex;
						
						float now = Time.timeSinceLevelLoad;
						// Maps the fractional second to an angle from 360 down to 0, so the
						// spinner turns once per second; for example, t = 3.25 gives 360 − 90 =
						// 270 degrees.
						now = 360 - 360 * (now - Mathf.Floor(now));
						face.localEulerAngles = new Vector3(0,0,now);
						face.localScale = new Vector3(waitTex.width, waitTex.height, 1.0f);
					}
				}
				else 
				{
					// A loaded icon is fixed at 90×90, and the spinner's rotation is cleared.
					face.localScale = new Vector3(90, 90, 1.0f);
					face.transform.localRotation = Quaternion.identity;
					face.GetComponent<UITexture>().mainTexture = tex;
				}
			}
			
			// This becomes false if any slot checked this frame still lacked its texture;
			// otherwise polling ends.
			m_loadIcon = bLoadedOver;
		}
	}
}
