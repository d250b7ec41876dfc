/*
 * Builds the fixtures the tests share: a reset engine and servers with empty client and server
 * worlds, and a seeded layout in which each player's IDs derive from one number. It also supplies
 * helpers to add components on new game objects, to read non-public fields, and to make feed
 * items. Tests call Reset from both their constructor and Dispose, then call Viewer on each world
 * they use.
 */
using System.Linq;
using System.Reflection;
using GameLogic;
using UnityEngine;

/// <summary>A fresh scene and world: player N has colony N*10 on point N*100.</summary>
static class World
{
	public static WorldState Reset()
	{
		// Resets the engine first, then replaces both servers, so the server world cleared below
		// belongs to the new WorldServer.
		Engine.Reset();
		WorldServer.main = new WorldServer();
		LobbyServer.main = new LobbyServer();
		FaceBookHelper.deviceAccount = SocialService.instance.deviceAccount = null;
		MissingObjectHelper.states.Clear();
		// Only these six collections are emptied; other state on either world is left as it is.
		foreach (var ws in new[] { WorldState.main, WorldServer.main.world })
		{
			ws.players.Clear(); ws.colonies.Clear(); ws.alliances.Clear(); ws.gridPoints.Clear(); ws.feedItems.Clear(); ws.messages.Clear();
		}
		return WorldState.main;
	}

	public static Player AddPlayer(WorldState ws, int id, string name, int allianceID = -1)
	{
		// Every ID follows the player's: player 2 gets colony 20 on point 200 and home colony 20.
		// Entries that already use these keys are overwritten.
		ws.colonies[id * 10] = new Colony { colonyID = id * 10, colonyPointID = id * 100 };
		ws.gridPoints[id * 100] = new GridPoint { gridPointID = id * 100 };
		return ws.players[id] = new Player { playerID = id, name = name, allianceID = allianceID, homeColonyID = id * 10 };
	}

	/// <summary>Viewer 1 leads alliance 5 "Red"; player 2 is in none.</summary>
	public static Player Viewer(WorldState ws)
	{
		// Alliance 5 names player 1 as leader even before Ann is added; the returned Ann also
		// becomes the world's profile player.
		ws.alliances[5] = new Alliance { allianceID = 5, name = "Red", tag = "RED", leaderID = 1 };
		AddPlayer(ws, 2, "Bob");
		return ws.profile.player = AddPlayer(ws, 1, "Ann", 5);
	}

	public static GameTabsViewController Tabs()
	{
		var tabs = Scene<GameTabsViewController>();
		tabs.mapViewController = Scene<MapViewController>();
		return tabs;
	}

	public static T Get<T>(object target, string field)
	{
		// Walks up the base types because GetField on a derived type does not return private
		// fields declared in a base class; if no class has the field, t becomes null after object
		// and the call throws.
		for (var t = target.GetType(); ; t = t.BaseType)
			if (t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) is FieldInfo f)
				return (T)f.GetValue(target);
	}

	/// <summary>
	/// The game object is named after T unless a name is given.
	/// </summary>
	public static T Scene<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

	/// <summary>
	/// The ID is the type's hash plus the time, so items of one type differ in ID by their time
	/// difference: items 60 seconds apart get IDs 60 apart, while items of one type and time share
	/// an ID.
	/// </summary>
	public static FeedItem Item(FeedItemType type, FeedItemData data, int time = 0) => new FeedItem { feedItemID = type.GetHashCode() + time, type = type, data = data, creationTime = time };
}
