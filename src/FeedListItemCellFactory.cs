/*
 * Makes feed rows for the table view. It takes a pooled row that matches the prefab's reuse
 * identifier or clones the prefab, fills the row with that row's FeedItem, and gives every feed
 * row the prefab's own height.
 */
using GameLogic;
using Prinovio;
using UnityEngine;

public class FeedListItemCellFactory : ListItemCellFactory
{
	[NotNull]
	[SerializeField]
	FeedListRow m_feedListRowPrefab;

	public override ListItemModel.Type[] handledItemTypes { get { return new[] { ListItemModel.Type.FeedItem }; } }

	public override TableViewCell GetCellForListItem(int row)
	{
		var cell = itemListController.tableView.GetReusableCell(m_feedListRowPrefab.reuseIdentifier) as FeedListRow;
		if (cell == null)
			cell = UnityEngine.Object.Instantiate(m_feedListRowPrefab);
		// The list item's content must be a FeedItem, or the cast throws.
		cell.SetData((FeedItem)itemListController.listItems[row].content);
		return cell;
	}

	public override float GetHeightForListItem(int row)
	{
		return ((RectTransform)m_feedListRowPrefab.transform).rect.height;
	}
}
