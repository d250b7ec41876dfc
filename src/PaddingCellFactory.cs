/*
 * Supplies spacer rows, using one prefab for every cell and taking its height from the prefab's
 * rect. After each list rebuild it inserts a padding row between neighbouring items, except
 * between consecutive messages from the same non-server sender.
 */
using UnityEngine;
using System;
using Prinovio;

public class PaddingCellFactory : ListItemCellFactory
{
	[NotNull]
	[SerializeField]
	TableViewCell m_paddingCellPrefab;

	public override ListItemModel.Type[] handledItemTypes 
	{
		get
		{
			return new[]{ListItemModel.Type.Padding};
		}
	}

	public override TableViewCell GetCellForListItem (int row)
	{
		var result = itemListController.tableView.GetReusableCell(m_paddingCellPrefab.reuseIdentifier);

		if(result == null)
			result = UnityEngine.Object.Instantiate(m_paddingCellPrefab);

		return result;
	}
	
	public override float GetHeightForListItem (int row)
	{
		return ((RectTransform)m_paddingCellPrefab.transform).rect.height;
	}

	/// <summary>
	/// Example: [A, B] from different senders becomes [A, pad, B]. The extra i++ skips the inserted
	/// row, so the next pair checked is B and the item after it.
	/// </summary>
	public override void PostProcessItemList ()
	{
		for(int i = 1; i < itemListController.listItems.Count; i++)
		{
			var prevItem = itemListController.listItems[i-1];
			var curItem = itemListController.listItems[i];

			if(DoListItemsRequirePadding(prevItem, curItem))
			{
				itemListController.listItems.Insert(i, new ListItemModel{ type = ListItemModel.Type.Padding, timestamp = curItem.timestamp });
				i++;
			}
		}
	}

	bool DoListItemsRequirePadding(ListItemModel prevItem, ListItemModel curItem)
	{
		if (prevItem.type == ListItemModel.Type.Message && curItem.type == ListItemModel.Type.Message)
		{
			var prevMessage = (MessageRowModel)prevItem.content;
			var curMessage = (MessageRowModel)curItem.content;
			// Messages from the server (ID 0) are always padded, even from each other.
			return prevMessage.fromPlayerID != curMessage.fromPlayerID || prevMessage.fromPlayerID == 0;
		}
		return true;
	}
}
