/// <summary>
/// 房间列表列表项数据结构
/// </summary>
public class MarryListItemData
{
    /// <summary>
    /// 房间ID
    /// </summary>
    public int roomId;
    /// <summary>
    /// 房间编号
    /// </summary>
    public int roomNo;
    /// <summary>
    /// 房间状态
    /// </summary>
    public int roomState;
    /// <summary>
    /// 创建时间
    /// </summary>
    public int createTime;
    /// <summary>
    /// 已经婚礼进行时间
    /// </summary>
    public int time;
    /// <summary>
    /// 男方id
    /// </summary>
    public long userId1;
    /// <summary>
    /// 女方id
    /// </summary>
    public long userId2;
    /// <summary>
    /// 男方名字
    /// </summary>
    public string userName1;
    /// <summary>
    /// 女方名字
    /// </summary>
    public string userName2;
    /// <summary>
    /// 男方头像id
    /// </summary>
    public long userPhoto1;
    /// <summary>
    /// 女方头像id
    /// </summary>
    public long userPhoto2;
    /// <summary>
    /// 男方性别
    /// </summary>
    public int sex1;
    /// <summary>
    /// 女方性别
    /// </summary>
    public int sex2;
    /// <summary>
    /// 男方头像框
    /// </summary>
    public int headBox1;
    /// <summary>
    /// 女方头像框
    /// </summary>
    public int headBox2;
    /// <summary>
    /// 男方Vip
    /// </summary>
    public int userVip1;
    /// <summary>
    /// 女方Vip
    /// </summary>
    public int userVip2;
    /// <summary>
    /// 围观总人数
    /// </summary>
    public int lookNumMax;
    /// <summary>
    /// 围观当前人数
    /// </summary>
    public int lookNumCur;
}
