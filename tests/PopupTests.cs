/*
 * Drives the feed and chat popups end to end against a WorldServer that the constructor seeds with
 * four feed items for player 1 and five messages. Each test calls Start to build a Scene and run
 * the engine briefly, long enough for the first poll to deliver the feed. It then shows a list and
 * checks its row types, its cell classes and the text in private fields. Dispose resets the world
 * so that one test's data does not reach the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = ListItemModel.Type;

public class PopupTests : IDisposable
{
	/// <summary>
	/// Initializers run in order, so Reset must create the new WorldServer before the next field
	/// reads WorldServer.main.
	/// </summary>
	readonly WorldState ws = World.Reset();
	readonly WorldServer server = WorldServer.main;
	/// <summary>
	/// Static, so it is read once and shared by every test in the class; all seeded times are
	/// offsets from it.
	/// </summary>
	static readonly int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	Scene scene;

	public PopupTests()
	{
		// With the last read at now - 600, only the feed item at now - 300 is newer, which gives
		// the single unread row the first test expects.
		World.Viewer(ws).lastReadFeedTime = now - 600;
		World.Viewer(server.world);
		server.sessionPlayerID = 1;
		// Two items from two days back, 60 seconds apart, and two from the last quarter hour, so
		// the feed splits under two date separators.
		int[] times = { now - 2 * 86400, now - 2 * 86400 + 60, now - 900, now - 300 };
		server.feeds[1] = times.Select(t => World.Item(FeedItemType.ShardGained, new ColonyPointFeedItemData { colonyPointID = 100 }, t)).ToList();
		// Messages 1 and 2 come from Bob, 3 from the viewer, and 4 and 5 from player 0; only
		// message 1 carries an action, to Bob's colony 20.
		foreach (var (id, from) in new[] { (1, 2), (2, 2), (3, 1), (4, 0), (5, 0) })
			server.world.messages[id] = new Message { messageID = id, fromPlayerID = from, body = "m" + id, timestamp = now - 500 + id,
				action = id == 1 ? new GoToWorldObjectAction { objectID = new WorldObjectID(WorldObjectType.Colony, 20) } : null };
	}

	public void Dispose() => World.Reset();

	void Start()
	{
		scene = new Scene();
		// The polling test relies on these 0.3 seconds being enough for the initial four feed
		// items to arrive.
		Engine.Run(0.3f);
	}

	Type[] Rows(ItemListController list) => list.listItems.Select(li => li.type).ToArray();
	/// <summary>
	/// Casts with as, so a cell of another type comes back null.
	/// </summary>
	T Cell<T>(ItemListController list, int row) where T : class => list.tableView.GetCellAtRow(row) as T;
	/// <summary>
	/// Reads the send status label through reflection, from a field the cell does not expose.
	/// </summary>
	string Indicator(int row) => World.Get<Text>(Cell<MessageRowCell>(scene.chat, row), "m_sendIndicatorText").text;

	[Fact]
	public void FeedPopupListsPolledItemsWithDateAndUnreadRowsAndFollowsChanges()
	{
		Start();
		scene.feed.Show();
		// Rows 0 to 2 are the two-day-old pair, rows 3 and 4 the item at now - 900, and row 5 the
		// unread separator ahead of the item at now - 300.
		Assert.Equal(new[] { Type.DateSeparator, Type.FeedItem, Type.FeedItem, Type.DateSeparator, Type.FeedItem, Type.UnreadSeparator, Type.FeedItem }, Rows(scene.feed));
		Assert.IsType<FeedListRow>(Cell<FeedListRow>(scene.feed, 1));
		// One step lets the list scroll to its bottom.
		Engine.Step();
		Assert.Equal(scene.feed.tableView.scrollableHeight, scene.feed.tableView.scrollY);
		Assert.True(scene.feed.tableView.scrollY > 0);
		Assert.Equal("1 unread", World.Get<Text>(Cell<UnreadCommunicationSeparatorRow>(scene.feed, 5), "m_text").text);

		// While the list is shown, a new item appears in it at once: 7 rows become 8.
		ws.AddOrUpdateFeedItem(World.Item(FeedItemType.ShardGained, new ColonyPointFeedItemData { colonyPointID = 100 }, now));
		Assert.Equal(8, scene.feed.listItems.Count);
		scene.feed.Hide();
		// A hidden list ignores changes until Show rebuilds it, which is when the count reaches 9.
		ws.AddOrUpdateFeedItem(World.Item(FeedItemType.StructureComplete, new StructureCompleteFeedItemData(), now));
		Assert.Equal(8, scene.feed.listItems.Count);
		scene.feed.Show();
		Assert.Equal(9, scene.feed.listItems.Count);
	}

	[Fact]
	public void ChatGroupsRunsByPlayerAndHandsOnTaps()
	{
		Start();
		scene.chat.Show();
		// Bob's two messages form one run with no padding between them; the viewer's message and
		// each of player 0's are preceded by padding, and row 8 is player 0's last message.
		Assert.Equal(new[] { Type.DateSeparator, Type.Message, Type.Message, Type.Padding, Type.Message, Type.Padding, Type.Message, Type.Padding, Type.Message }, Rows(scene.chat));
		var cells = new[] { 1, 2, 4 }.Select(row => Cell<MessageRowCell>(scene.chat, row).reuseIdentifier);
		Assert.Equal(new[] { "Other", "OtherContinued", "Mine" }, cells);
		// Messages from player 0 use a server cell instead of a plain MessageRowCell.
		Assert.IsType<ServerMessageRowCell>(Cell<object>(scene.chat, 8));

		// Tapping the avatar opens the player menu for the sender, Bob.
		Cell<MessageRowCell>(scene.chat, 1).OnImageClicked();
		Assert.Equal("Bob", scene.menu.titleText.text);
		Assert.True(scene.menu.gameObject.activeSelf);
		Cell<MessageRowCell>(scene.chat, 1).OnActionClicked();
		Assert.Equal("Map: Colony 20, moved to", scene.tabs.mapViewController.label.text);
	}

	[Fact]
	public void SendingShowsSendingThenSentOrFailedAndResends()
	{
		Start();
		((RectTransform)scene.chat.tableView.transform).sizeDelta = new Vector2(300, 1000);
		scene.chat.Show();
		// Whitespace-only text must not create a message: the world still holds only the five
		// seeded ones.
		scene.chatInput.text = "  ";
		scene.chat.HandleSendMessage();
		Assert.Equal(5, ws.messages.Count);
		scene.chatInput.text = "Hello";
		scene.chat.HandleSendMessage();
		Assert.Equal("Hello", scene.chat.listItems.Last().content is MessageRowModel m ? m.body : null);
		var row = scene.chat.listItems.Count - 1;
		Assert.Equal("Sending", Indicator(row));
		Engine.Step();
		Assert.Equal("Sent", Indicator(row));

		// While the server is offline the send fails; after 3.5 seconds of engine time the row
		// reads Failed.
		server.offline = true;
		scene.chatInput.text = "Again";
		scene.chat.HandleSendMessage();
		Engine.Run(3.5f);
		row = scene.chat.listItems.Count - 1;
		Assert.Equal("Failed", Indicator(row));
		server.offline = false;
		// Resending reuses the same row instead of appending a new one.
		Cell<MessageRowCell>(scene.chat, row).OnResendClicked();
		Assert.Equal("Sending", Indicator(row));
		Engine.Step();
		Assert.Equal("Sent", Indicator(row));
		// Five seeded messages plus Hello and the resent Again; the failed attempt added nothing
		// to the server.
		Assert.Equal(7, server.world.messages.Count);
	}

	[Fact]
	public void PollingBringsOnlyWhatIsNewUntilTheCacheIsDeleted()
	{
		var received = new List<int>();
		// Counts additions and modifications alike, so redelivered items are counted again.
		Action<FeedItem> onFeed = f => received.Add(f.feedItemID);
		ws.AddedFeedItem += onFeed;
		ws.ModifiedFeedItem += onFeed;
		Start();
		Assert.Equal(4, received.Count);
		server.feeds[1].Add(World.Item(FeedItemType.StructureComplete, new StructureCompleteFeedItemData(), now));
		scene.synchronizer.PollForCommunications();
		Engine.Step();
		Assert.Equal(5, received.Count);
		// Dropping the cache makes the next poll deliver all five items again, taking the count
		// from 5 to 10.
		scene.synchronizer.GetLogic().DeleteCache();
		scene.synchronizer.PollForCommunications();
		Engine.Step();
		// Detached before asserting so that a failed assertion cannot leave the handlers attached.
		ws.AddedFeedItem -= onFeed;
		ws.ModifiedFeedItem -= onFeed;
		Assert.Equal(10, received.Count);
	}
}
