/*
 * Reward entry with text, a title id that defaults to -1, and a cell list that is created up front
 * so cells can be added without a null check.
 */
using System.Collections.Generic;

public class QuailfingAwardItemData
{
    public int TitleId;

	public QuailfingAwardItemData()
	{
        TitleId = -1;
	    CellListData = new List<QuailfingAwardCellData>();
	}

    public List<QuailfingAwardCellData> CellListData { get; set; }

    public string ItemContext { get; set; }
}
