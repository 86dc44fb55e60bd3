/// <summary>
/// One gift type's id and received count.
/// </summary>
public class CGiftData
{
    public int id;      //礼物id
    public int num;     //数量
}
