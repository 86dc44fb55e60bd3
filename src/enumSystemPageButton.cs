/// <summary>
/// UI event IDs that the personal page's system buttons send to a watching page script.
/// </summary>
public enum enumSystemPageButton
{
    Button_Close = 3,
}
