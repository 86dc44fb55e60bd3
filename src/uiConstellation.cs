/*
 * Handles star sign picks: the picked object's name, after its first four characters, is parsed
 * into CConstellationManager's star index, and any pick or a hide click closes the constellation
 * UI.
 */
using ZaldaDor.Framework.Misc;
using UnityEngine;
using ZaldaDor;

public class uiConstellation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnStarSignChanged(GameObject obj)
	{
		if (null == obj)
		{
			CConstellationManager.getInstance().OnDestroyUI();
		}
		if (null != obj)
		{
			int signIndex = 0;
			CMiscHelp.ToInt(obj.name.Substring(4, obj.name.Length - 4), ref signIndex);
			CConstellationManager.getInstance().starIndex = signIndex;
			CConstellationManager.getInstance().OnDestroyUI();
		}
	}
	void OnClkHideStarSign()
	{
		CConstellationManager.getInstance().OnDestroyUI();
	}
}
