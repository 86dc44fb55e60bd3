/*
 * Plain data record for a couple: fields ending in 1 and 2 hold the same profile values for each
 * partner, and the rest hold values shared by the pair. It has no methods, so its users read and
 * write the fields directly.
 */
using ZaldaDor.Net;
using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor;
using UnityEngine;


public class CoupleInfo
{
	public long UserId1;
	public string Name1;
	public int Vip1;
	public long Photo1;
	public int Sex1;
	public int MemeberLevel_1;
	public int HeadBox1;
	public long UserId2;
	public string Name2;
	public int Vip2;
	public long Photo2;
	public int Sex2;
	public int MemeberLevel_2;
	public int HeadBox2;
	
	public int LoverLevel;
	public int Qinmidu;
	public int QinmiduDay;
	public int QinmiDayMax;
	public string LoveDay;
	public int LoveTag;
	public int GiftMax;
	public int QinmiMax;
	public int RemoveTime;
	public int TreeTag;
	/// <summary>
	/// The three GiftDetail/awardType pairs start at -1 instead of the int default of 0.
	/// </summary>
	public int GiftDetail1 = -1;
	public int awardType1 = -1;
	public int GiftDetail2 = -1;
	public int awardType2 = -1;
	public int GiftDetail3 = -1;
	public int awardType3 = -1;
	public int mGiftTag;
	public int num1;
	public int num2;
	public int num3;
	public long FirstRemoveUserId;
	public int fruit;
	public string partnerDay;
	public int canMarriage;
};
