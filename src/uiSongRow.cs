/*
 * Fills one list row with four song cells. The list view reports the row's index through
 * indexChanged, and each cell gets song index row*4 + column in the currently selected group.
 * OnPageInit must run before the first index change.
 */
using UnityEngine;
using ZaldaDor.Logic;

public class uiSongRow : MonoBehaviour
{
    uiSongCell[] m_uiCells;

    void Awake()
    {
        transform.GetComponent<DMListViewItem>().indexChanged = IndexChanged;
    }

    void IndexChanged(int _index)
    {
        this.SetIndex(_index, (int)CSongManager.GetInstance().SelectedGroup);
    }

    public void OnPageInit()
    {
        m_uiCells = new uiSongCell[4];
        m_uiCells[0] = transform.Find("cd/cd1").GetComponent<uiSongCell>();
        m_uiCells[1] = transform.Find("cd/cd2").GetComponent<uiSongCell>();
        m_uiCells[2] = transform.Find("cd/cd3").GetComponent<uiSongCell>();
        m_uiCells[3] = transform.Find("cd/cd4").GetComponent<uiSongCell>();
    }

    public void SetIndex(int index, int m_catalogue)
    {
        for (int i = 0; i < m_uiCells.Length; i++)
        {
            // Row 2 gives cells 8, 9, 10 and 11.
            m_uiCells[i].SetIndex(index * 4 + i, m_catalogue);
        }
    }
}
