/*
 * Shows every message in WorldState.main sorted by timestamp, treats only message items as
 * relevant to this list, and passes typed text to messageTransporter to be sent.
 */
using System.Collections.Generic;
using System.Linq;
using GameLogic;

/// <summary>
/// The popup chat: WorldState.main's messages, oldest first.
/// </summary>
public class ChatListController : ItemListController
{
	protected override List<ListItemModel> GenerateItemList()
	{
		return WorldState.main.messages.Values.OrderBy(m => m.timestamp).Select(ListItemModel.FromMessage).ToList();
	}

	protected override bool IsNewListItemRelevant(ListItemModel listItem)
	{
		return listItem.type == ListItemModel.Type.Message;
	}

	protected override void SendNewMessage(string body)
	{
		messageTransporter.SendMessage(body);
	}
}
