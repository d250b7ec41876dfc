/*
 * Tests that a feed list row shows an item's time, text, icons, read state and action button, and
 * that its taps run the right actions. The row's private fields are read by name through
 * World.Get, so renaming one of them breaks these tests. now is taken once in Unix seconds, and
 * the viewer's last read time is set one hour before it, which splits new items from old ones.
 */
using System;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FeedRowTests : IDisposable
{
	readonly WorldState ws = World.Reset();
	readonly FeedListRow row = World.Scene<FeedListRow>();
	readonly GameTabsViewController tabs = World.Tabs();
	static readonly int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

	public FeedRowTests()
	{
		World.Viewer(ws).lastReadFeedTime = now - 3600;
		World.Scene<ClientActionExecutor>();
	}

	public void Dispose() => World.Reset();

	T Field<T>(string name) => World.Get<T>(row, name);
	string Text(string name) => Field<Text>(name).text;
	/// <summary>
	/// Active accepts a field that holds either a GameObject or a component and reports the
	/// activeSelf of its object.
	/// </summary>
	bool Active(string name) => (Field<object>(name) as GameObject ?? ((Component)Field<object>(name)).gameObject).activeSelf;

	[Fact]
	public void SetDataShowsTimeTextIconsReadStateAndButton()
	{
		// An item from now is newer than the last read time, so it shows the HH:mm time and the
		// new background; the won battle also shows a secondary icon and the action button.
		row.SetData(World.Item(FeedItemType.BattleTookPlace, new BattleFeedItemData { battleID = 7, isWon = true, colonyID = 20 }, now));
		Assert.Equal(DateTime.Now.ToString("HH:mm"), Text("m_timeTxtNew"));
		Assert.Equal("You won a battle at colony 20.", Text("m_contentTxt"));
		Assert.Equal("FeedIcons/BattleTookPlace", Field<Image>("m_icon").sprite.name);
		Assert.Equal("FeedIcons/BattleWon", Field<Image>("m_secondaryIcon").sprite.name);
		Assert.Equal("ActionIcons/ShowBattleAction", Field<Image>("m_buttonImg").sprite.name);
		Assert.True(Active("m_secondaryIconHolder") && Active("m_buttonHolder") && Active("m_newBg") && !Active("m_oldBg"));
		Assert.Equal(UIResourcesHelper.GetFeedItemIconBackgroundColor(World.Item(FeedItemType.ShardKeepLooted, null)), Field<Image>("m_iconBg").color);

		// Ten days old gives a month/day date and three days gives a weekday name. At now - 3600,
		// exactly the last read time, the item still counts as new.
		row.SetData(World.Item(FeedItemType.StructureComplete, new StructureCompleteFeedItemData(), now - 10 * 86400));
		Assert.Equal(DateTime.Now.AddDays(-10).ToString("MM/dd"), Text("m_timeTxtOld"));
		Assert.True(!Active("m_secondaryIconHolder") && !Active("m_buttonHolder") && !Active("m_newBg") && Active("m_oldBg"));
		row.SetData(World.Item(FeedItemType.StructureComplete, new StructureCompleteFeedItemData(), now - 3 * 86400));
		Assert.Equal(DateTime.Now.AddDays(-3).ToString("ddd"), Text("m_timeTxtOld"));
		row.SetData(World.Item(FeedItemType.StructureComplete, new StructureCompleteFeedItemData(), now - 3600));
		Assert.True(Active("m_newBg"));
	}

	[Fact]
	public void TextPastTwoLinesLosesItsLineBreaksAFrameLater()
	{
		// The line breaks in the name push the text past two lines; they stay right after SetData
		// and turn into spaces one frame later.
		ws.players[2].name = "Bob\nthe\r\nBold";
		var item = World.Item(FeedItemType.AllianceInvitation, new AllianceInvitationFeedItemData { invitingPlayerID = 2, allianceID = 5 }, now);
		row.SetData(item);
		Assert.Contains("\n", Text("m_contentTxt"));
		Engine.Step();
		Assert.Equal("Bob the Bold invited you to join Red.", Text("m_contentTxt"));
		// SetData on an inactive row still gets its breaks removed once the row is active again
		// and a frame runs.
		row.gameObject.SetActive(false);
		row.SetData(item);
		row.gameObject.SetActive(true);
		Engine.Step();
		Assert.Equal("Bob the Bold invited you to join Red.", Text("m_contentTxt"));
	}

	[Fact]
	public void TapsExecuteTheButtonActionAndTheNavigation()
	{
		row.SetData(World.Item(FeedItemType.BattleTookPlace, new BattleFeedItemData { battleID = 7, colonyID = 99 }, now));
		// The button runs the battle report action, while navigating to colony 99 leaves the map
		// label empty.
		row.OnButtonClicked();
		row.OnNavigationClicked();
		Assert.Equal("Battle report 7", tabs.tabLabel.text);
		Assert.Equal("", tabs.mapViewController.label.text);
		// Navigating a shard item with colony point 200 moves the map to colony 20.
		row.SetData(World.Item(FeedItemType.ShardGained, new ColonyPointFeedItemData { colonyPointID = 200 }, now));
		row.OnNavigationClicked();
		Assert.Equal("Map: Colony 20, moved to", tabs.mapViewController.label.text);
	}
}
