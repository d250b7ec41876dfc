// The start: does the engine's part and no more. It fills the server stand-ins with a small world,
// builds the scene, steps frames and prints what the screen shows after each step of a short session.
using System;
using System.Linq;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Unix seconds, taken once, so every seeded timestamp below is an offset from the same
	/// instant.
	/// </summary>
	static readonly int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

	public static void Main()
	{
		// The seed data goes into WorldServer.main's world before the Scene exists.
		var world = WorldServer.main.world;
		world.alliances[5] = new Alliance { allianceID = 5, name = "Red Wolves", tag = "RED", leaderID = 1 };
		foreach (var (id, name, alliance) in new[] { (1, "Ann", 5), (2, "Bob", -1), (3, "Cid", 5), (4, "Dan", -1) })
		{
			// Player n gets colony n*10 on grid point n*100 and homeColonyID n*10, so player 2 has
			// colony 20 on point 200, which the battle and shard feed items name.
			world.colonies[id * 10] = new Colony { colonyID = id * 10, colonyPointID = id * 100 };
			world.gridPoints[id * 100] = new GridPoint { gridPointID = id * 100 };
			// lastReadFeedTime is 3000 seconds ago, so feed items 1 and 2 (three days and 5000
			// seconds old) fall before it and items 3 and 4 (2000 and 1000 seconds) after.
			world.players[id] = new Player { playerID = id, name = name, allianceID = alliance, homeColonyID = id * 10, xpLevel = id + 2, lastReadFeedTime = now - 3000 };
		}
		// Player 4 is kept out of the world while the scene is built and loaded, and is put back
		// just before his application item is added.
		var dan = world.players[4];
		world.players.Remove(4);
		// The feed list for player 1, the player that lobby user 10 plays as below.
		WorldServer.main.feeds[1] = new[]
		{
			Item(1, FeedItemType.StructureComplete, new StructureCompleteFeedItemData { structureType = StructureType.Mine }, now - 3 * 86400),
			Item(2, FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { playerID = 3, allianceID = 5 }, now - 5000),
			Item(3, FeedItemType.BattleTookPlace, new BattleFeedItemData { battleID = 7, isWon = true, colonyID = 20 }, now - 2000),
			Item(4, FeedItemType.ShardGained, new ColonyPointFeedItemData { colonyPointID = 200 }, now - 1000),
		}.ToList();
		int messageID = 1;
		// The indexer key is read before the initializer, and messageID++ runs last, so messages 1
		// to 4 get ids 1 to 4 and timestamps now-540, now-480, now-420 and now-360; sender 0 is
		// the server.
		foreach (var (from, body) in new[] { (0, "Welcome to the world!"), (2, "Hi all"), (2, "Anyone near point 200?"), (3, "Hello Bob") })
			world.messages[messageID] = new Message { messageID = messageID, fromPlayerID = from, body = body, timestamp = now - 600 + 60 * messageID++ };
		LobbyServer.main.users[10] = new LobbyServer.User { userID = 10, worldID = 1, playerID = 1 };
		LobbyServer.main.currentUserID = 10;
		FaceBookHelper.deviceAccount = "fb-ann";

		// Among the scene's objects is AlphaLobbyController, whose Start enters and loads the
		// world, so Show must step frames before the profile is read.
		var scene = new Scene();
		Show("The world loads", 0.5f, () => "Playing as " + WorldState.main.profile.player.name);

		world.players[4] = dan;
		WorldServer.main.feeds[1].Add(Item(5, FeedItemType.AllianceApplication, new AllianceApplicationFeedItemData { requestingPlayerID = 4, allianceID = 5 }, now));
		// Polls at once instead of waiting for the synchronizer's interval, so item 5 is in place
		// before the popup opens.
		scene.synchronizer.PollForCommunications();
		scene.feed.Show();
		Show("The feed popup opens", 0.5f);

		// The row of feed item 5, the alliance application; the detail line shows player 4's name
		// tagged once the reply has set his allianceID.
		Row(scene, 5).OnButtonClicked();
		Show("Dan's application is approved", 0.3f, () => "Dan is now " + PlayerTextSource.GetLongDisplayName(WorldState.main.players[4], true));

		// The row of feed item 3, the battle.
		Row(scene, 3).OnNavigationClicked();
		scene.feed.Hide();
		Show("The battle row is tapped and the feed closed", 0.1f);

		scene.chat.Show();
		scene.chatInput.text = "On my way";
		scene.chat.HandleSendMessage();
		Show("The chat popup opens and a message is sent", 0.3f);

		scene.chat.Hide();
		ShowLoginInGame.ShowLogin();
		Show("The login menu opens", 0.1f);
		// Index 1 is the second menu entry, which in GetLoginActions' order is the Facebook one.
		scene.menu.Choose(1);
		Show("Facebook log-in is chosen", 0.3f);
	}

	static FeedItem Item(int id, FeedItemType type, FeedItemData data, int time) =>
		new FeedItem { feedItemID = id, type = type, data = data, creationTime = time };

	/// <summary>
	/// Cells that are not FeedListRow give null and are skipped by ?., and First throws if no row
	/// has the id.
	/// </summary>
	static FeedListRow Row(Scene scene, int feedID) =>
		Enumerable.Range(0, scene.feed.listItems.Count).Select(row => scene.feed.tableView.GetCellAtRow(row) as FeedListRow).First(row => row?.feedID == feedID);

	/// <summary>Steps frames, then prints the texts and sprite names of the active objects.</summary>
	static void Show(string step, float seconds, Func<string> detail = null)
	{
		// Running frames lets the Start methods, polls and server replies happen before anything
		// is printed.
		Engine.Run(seconds);
		Console.WriteLine("== " + step + (detail != null ? ": " + detail() : ""));
		// Empty texts are skipped, and line breaks print as " / ".
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
			Console.WriteLine("  " + Path(text) + ": " + text.text.Replace("\r\n", " / "));
		foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.sprite != null))
			Console.WriteLine("  " + Path(image) + ": [" + image.sprite.name + "]");
	}

	/// <summary>
	/// Gives "Parent/Child", or just the object's name when it has no parent.
	/// </summary>
	static string Path(Component component) =>
		(component.transform.parent != null ? component.transform.parent.gameObject.name + "/" : "") + component.gameObject.name;
}
