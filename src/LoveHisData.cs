/*
 * One history entry; uiLoveHisItem.Init chooses its text by type and fills in p1 to p3.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;

public class LoveHisData {
	public int type;
	public string time;
	
	public string p1;
	public string p2;
	public string p3;
	public long timestamp;
}
