/*
 * ReloadData recycles every shown cell, asks the data source for the row count and heights, and
 * stores each row's top offset. Setting scrollY clamps it and places a cell for each row that
 * overlaps the view. The data source can take pooled cells back through GetReusableCell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prinovio
{
	public interface ITableViewDataSource
	{
		int GetNumberOfRowsForTableView(TableView tableView);
		float GetHeightForRowInTableView(TableView tableView, int row);
		TableViewCell GetCellForRowInTableView(TableView tableView, int row);
	}

	/// <summary>
	/// Rows stack from the top. Only rows that overlap the view hold a cell; the others' cells wait,
	/// inactive, in a reuse pool by identifier.
	/// </summary>
	public class TableView : MonoBehaviour
	{
		public ITableViewDataSource dataSource;
		/// <summary>
		/// Running totals: entry i is row i's top and the last entry is the total height. With
		/// heights 40 and 60 it holds {0, 40, 100}, and {0} means no rows.
		/// </summary>
		float[] m_rowTops = { 0f };
		float m_scrollY;
		Dictionary<int, TableViewCell> m_visibleCells = new Dictionary<int, TableViewCell>();
		Dictionary<string, Stack<TableViewCell>> m_reusePool = new Dictionary<string, Stack<TableViewCell>>();

		float viewHeight { get { return ((RectTransform)transform).rect.height; } }

		/// <summary>
		/// With a total of 100 and a view 70 high this gives 30; content shorter than the view
		/// gives 0.
		/// </summary>
		public float scrollableHeight { get { return Math.Max(0f, m_rowTops[m_rowTops.Length - 1] - viewHeight); } }

		public float scrollY
		{
			get { return m_scrollY; }
			set
			{
				m_scrollY = Math.Clamp(value, 0f, scrollableHeight);
				LayoutCells();
			}
		}

		public void ReloadData()
		{
			foreach (var row in m_visibleCells.Keys.ToList())
				RecycleCell(row);
			var count = dataSource.GetNumberOfRowsForTableView(this);
			m_rowTops = new float[count + 1];
			for (int row = 0; row < count; row++)
				m_rowTops[row + 1] = m_rowTops[row] + dataSource.GetHeightForRowInTableView(this, row);
			// Re-assigning clamps the old offset to the new total height and lays out the cells
			// again.
			scrollY = m_scrollY;
		}

		void LayoutCells()
		{
			for (int row = 0; row < m_rowTops.Length - 1; row++)
			{
				// Half-open test: a row that ends exactly at scrollY, or starts exactly at the
				// view's bottom edge, gets no cell.
				var overlaps = m_rowTops[row + 1] > m_scrollY && m_rowTops[row] < m_scrollY + viewHeight;
				if (!overlaps && m_visibleCells.ContainsKey(row))
					RecycleCell(row);
				else if (overlaps && !m_visibleCells.ContainsKey(row))
				{
					var cell = dataSource.GetCellForRowInTableView(this, row);
					cell.gameObject.SetActive(true);
					cell.transform.SetParent(transform);
					((RectTransform)cell.transform).anchoredPosition = new Vector2(0f, -m_rowTops[row]);
					m_visibleCells[row] = cell;
				}
			}
		}

		void RecycleCell(int row)
		{
			var cell = m_visibleCells[row];
			m_visibleCells.Remove(row);
			cell.gameObject.SetActive(false);
			if (!m_reusePool.ContainsKey(cell.reuseIdentifier))
				m_reusePool[cell.reuseIdentifier] = new Stack<TableViewCell>();
			m_reusePool[cell.reuseIdentifier].Push(cell);
		}

		public TableViewCell GetReusableCell(string reuseIdentifier)
		{
			// Gives null when no pool exists for the identifier or that pool is empty.
			return m_reusePool.TryGetValue(reuseIdentifier, out var pool) && pool.Count > 0 ? pool.Pop() : null;
		}

		public TableViewCell GetCellAtRow(int row)
		{
			return m_visibleCells.GetValueOrDefault(row);
		}
	}
}
