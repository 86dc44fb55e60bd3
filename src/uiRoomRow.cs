/*
 * Fills one row of three room cells. OnPageInit finds the cells, Init gives each cell an index
 * derived from the row index and reloads it, and UpdateRoomCell reloads the cells without changing
 * their indices.
 */
using UnityEngine;

/// <summary>
/// Ui room row.每行有3个房间
/// </summary>
public class uiRoomRow : MonoBehaviour
{
	uiRoomCell[] m_uiRoomCells;
	int					m_index;
	bool isPageInit = false;

	public void OnPageInit()
	{
		if (!isPageInit)
		{
			isPageInit = true;
			
			m_uiRoomCells = new uiRoomCell[3];
			m_uiRoomCells[0] = transform.Find("root/room1").GetComponent<uiRoomCell>();
			m_uiRoomCells[1] = transform.Find("root/room2").GetComponent<uiRoomCell>();
			m_uiRoomCells[2] = transform.Find("root/room3").GetComponent<uiRoomCell>();

		}
	}

	public void UpdateRoomCell()
	{
		for (int i = 0; i < m_uiRoomCells.Length; ++i)
		{
			m_uiRoomCells[i].Reset();
		}
	}

	public void Init(int rowIndex)
	{
		m_index = rowIndex;
		
		for (int i = 0; i < m_uiRoomCells.Length; ++i)
		{
			// Rows 0 and 3 set -1 on every cell. Otherwise, row r gives cell i the index
			// (r-1)*3+i, so row 2 holds 3, 4 and 5.
			if (0 == m_index || 3 == m_index)
			{
				m_uiRoomCells[i].SetIndex(-1);
			}
			else
			{
				int cellIndex = (rowIndex - 1) * m_uiRoomCells.Length + i;
				m_uiRoomCells[i].SetIndex(cellIndex);
			}

			m_uiRoomCells[i].Reset(); // 加载房间列表数据，以显示给用户
		}
	}
}
