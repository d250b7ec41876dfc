using System.Collections.Generic;
using System.Linq;
using GameLogic;

/// <summary>
/// The popup feed: WorldState.main's feed items, oldest first.
/// </summary>
public class FeedListController : ItemListController
{
	protected override List<ListItemModel> GenerateItemList()
	{
		return WorldState.main.feedItems.Values.OrderBy(f => f.creationTime).ThenBy(f => f.feedItemID).Select(ListItemModel.FromFeedItem).ToList();
	}

	protected override bool IsNewListItemRelevant(ListItemModel listItem)
	{
		return listItem.type == ListItemModel.Type.FeedItem;
	}

	/// <summary>The last feed row created before the player's lastReadFeedTime, -1 when none.</summary>
	public override int GetRowOfLastReadCommunication()
	{
		var lastReadTime = WorldState.main.profile.player.lastReadFeedTime;
		return m_listItems.FindLastIndex(li => li.type == ListItemModel.Type.FeedItem && li.timestamp < lastReadTime);
	}

	protected override void SendNewMessage(string body)
	{
	}
}
