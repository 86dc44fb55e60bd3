/// <summary>
/// The tag of a contribution shop item as the server sends it: recommended, time or number limited.
/// </summary>
public enum EnumContriShopTag
{
    enumContriShopTag_Recomended,
    enumContriShopTag_TimeLimit,
    enumContriShopTag_NumLimit
}
