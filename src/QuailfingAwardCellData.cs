/// <summary>
/// Reward cell: amount, id, sex and validity, as read from configuration.
/// </summary>
public class QuailfingAwardCellData
{
    public int Amount { get; set; }
    public int CellID { get; set; }
    public int Sex { get; set; }
    public int Vaild { get; set; }
}
