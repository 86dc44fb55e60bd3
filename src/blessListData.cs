/*
 * Plain record for one bless ranking row, read by BlessListCell.Init. That method does not read
 * sex1 or sex2.
 */
using UnityEngine;
using ZaldaDor;
using ZaldaDor.Framework.Localization;

using ZaldaDor.Logic;
using ZaldaDor.Framework.Misc;
using ZaldaDor.Framework.Resource;

public class BlessListData 
{
    public int no;      // 1~3 -> gold silver bronze 
    public string name1;
    public int vip1;
    public int sex1;
    public string name2;
    public int vip2;
    public int sex2;
    public int bless;
}
