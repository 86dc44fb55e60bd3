namespace ZaldaDor
{
    /// <summary>
    /// Unit types of the data units, as GetUnitType reports them and CDataArray checks them.
    /// </summary>
    public enum DataTypes
    {
        DATA_BYTE = 0,
        DATA_SHORT = 1,
        DATA_INT = 2,
        DATA_FLOAT = 3,
        DATA_CSTRING = 4,
        DATA_WIDESTR = 5,
    }
}
