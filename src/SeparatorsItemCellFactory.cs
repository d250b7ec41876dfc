/*
 * Draws date and unread separators, and inserts them into the shared list after each rebuild. An
 * unread separator goes after the controller's last read row and carries the count of rows after
 * it. A date separator goes before the first row of each later calendar day.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Prinovio;
using Network;

public class SeparatorsItemCellFactory : ListItemCellFactory
{
	[SerializeField]
	[NotNull]
	DateSeparatorRowCell m_dateCellPrefab;
	[SerializeField]
	[NotNull]
	UnreadCommunicationSeparatorRow m_unreadCommunicationSepratorCellPrefab;

	public override ListItemModel.Type[] handledItemTypes {get{return new[]{ListItemModel.Type.UnreadSeparator, ListItemModel.Type.DateSeparator};}}

	public override TableViewCell GetCellForListItem (int row)
	{
		var communicationItem = itemListController.listItems[row];

		//date separator
		if(communicationItem.type == ListItemModel.Type.DateSeparator)
		{
			return GetDateSeparatorCell(communicationItem);
		}
		//new message separator
		return GetUnreadSeparatorCell(communicationItem);
	}

	TableViewCell GetUnreadSeparatorCell(ListItemModel listItem)
	{
		var unreadCell = (UnreadCommunicationSeparatorRow)itemListController.tableView.GetReusableCell(m_unreadCommunicationSepratorCellPrefab.reuseIdentifier);
		if (unreadCell == null)
			unreadCell = UnityEngine.Object.Instantiate(m_unreadCommunicationSepratorCellPrefab);
		// For unread separators, content holds the row count set in PostProcessItemList.
		unreadCell.SetNumUnreadCommunications((int)listItem.content);

		return unreadCell;
	}

	TableViewCell GetDateSeparatorCell(ListItemModel listItem)
	{
		var dateCell = (DateSeparatorRowCell)itemListController.tableView.GetReusableCell(m_dateCellPrefab.reuseIdentifier);
		if (dateCell == null)
			dateCell = UnityEngine.Object.Instantiate(m_dateCellPrefab);
		dateCell.dateTime = (DateTime)listItem.content;
		dateCell.ReloadData();

		return dateCell;
	}

	public override float GetHeightForListItem (int row)
	{

		var communicationItem = itemListController.listItems[row];

		//date separator
		if(communicationItem.type == ListItemModel.Type.DateSeparator)
		{
			return ((RectTransform)m_dateCellPrefab.transform).rect.height;
		}

		return ((RectTransform)m_unreadCommunicationSepratorCellPrefab.transform).rect.height;
	}

	public override void PostProcessItemList ()
	{
		//add unread items separator
		var lastSeenIndex = itemListController.GetRowOfLastReadCommunication();
		var unreadSeparatorRow = lastSeenIndex + 1;
		// Example: 10 rows with the last read at 6 give a separator at row 7 and a count of 3.
		// Rows inserted earlier by other factories are counted too.
		var numUnreadMessages = itemListController.listItems.Count - 1 - lastSeenIndex;

		if (numUnreadMessages > 0)
		{
			// The separator copies the next row's timestamp, so any date separator is placed above
			// it rather than between it and that row.
			var timestamp = itemListController.listItems[lastSeenIndex+1].timestamp;
			itemListController.listItems.Insert(unreadSeparatorRow, new ListItemModel{ type = ListItemModel.Type.UnreadSeparator, content = numUnreadMessages, timestamp = timestamp});
		}

		//add date separators
		DateTime lastDate = DateTime.MinValue;
		for(int i = 0; i < itemListController.listItems.Count; i++)
		{
			var timestamp = itemListController.listItems[i].timestamp;
			var dateTime = Singleton<WorldClientContainer>.instance.ConvertWorldTimestampToDate(timestamp);

			if(lastDate.Date < dateTime.Date)
			{
				itemListController.listItems.Insert(i, new ListItemModel{ type = ListItemModel.Type.DateSeparator, content = dateTime, timestamp = timestamp});
				// Skips past the inserted separator so that the original row is not checked again.
				i++; //continue to the original message
			}
			lastDate = dateTime;

		}
	}
}
