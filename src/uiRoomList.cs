using UnityEngine;

public class uiRoomList : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	//快速加入房间
	void OnQuickJoin()
	{
	}
	
	//更改匹配条件
	void OnChangeSearchCond()
	{
		
	}
}
