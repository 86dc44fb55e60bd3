/*
 * Creates a ScenePersonalBtnCallBack in Start and passes ReturnToLottery clicks to its
 * OnClkToLottery.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class uiDuobaoDiscount : MonoBehaviour
{
    private ScenePersonalBtnCallBack sbt;
	
	void Start()
	{
		sbt = new ScenePersonalBtnCallBack();
		
	}
	
	void ReturnToLottery(GameObject go)
	{
		sbt.OnClkToLottery();
	}
}
