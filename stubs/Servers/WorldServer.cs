// Stand-in for the game's world server, which is not rebuilt here: one in-memory world that the host
// fills. WorldClient answers each call on a later frame step, as a network reply would, with copies.
using System;
using System.Collections.Generic;
using System.Reflection;
using GameLogic;
using UnityEngine;

public class WorldServer
{
	// *host*: the server the clients talk to, and the world it holds.
	public static WorldServer main = new WorldServer();
	public WorldState world = new WorldState();
	public int sessionPlayerID = -1;
	public Dictionary<int, List<FeedItem>> feeds = new Dictionary<int, List<FeedItem>>();
	public bool offline;

	internal static T Copy<T>(T original) =>
		original == null ? original : (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
}

public class WorldClient
{
	static WorldServer server => WorldServer.main;

	static void Reply(Action reply) => Engine.Later(reply);

	public void GetWorldObject(WorldObjectID objectID, Action<bool, object> callback)
	{
		object found = objectID.type == WorldObjectType.Player ? server.world.players.GetValueOrDefault(objectID.id)
			: objectID.type == WorldObjectType.Colony ? server.world.colonies.GetValueOrDefault(objectID.id)
			: server.world.gridPoints.GetValueOrDefault(objectID.id);
		found = WorldServer.Copy(found);
		Reply(() => callback(found != null, found));
	}

	/// <summary>The session user's world: copies of every object, the profile's player the user's.</summary>
	public void GetWorld(Action<bool, string, WorldState> callback)
	{
		var copy = new WorldState();
		foreach (var player in server.world.players.Values)
			copy.players[player.playerID] = WorldServer.Copy(player);
		foreach (var colony in server.world.colonies.Values)
			copy.colonies[colony.colonyID] = WorldServer.Copy(colony);
		foreach (var alliance in server.world.alliances.Values)
			copy.alliances[alliance.allianceID] = WorldServer.Copy(alliance);
		foreach (var gridPoint in server.world.gridPoints.Values)
			copy.gridPoints[gridPoint.gridPointID] = WorldServer.Copy(gridPoint);
		copy.profile.player = copy.players.GetValueOrDefault(server.sessionPlayerID);
		var error = copy.profile.player == null ? "Not logged in" : null;
		Reply(() => callback(error == null, error, copy));
	}

	public void ApproveJoinAllianceRequest(int allianceID, int playerID, Action<bool, string> callback)
	{
		var alliance = server.world.alliances.GetValueOrDefault(allianceID);
		var player = server.world.players[playerID];
		Join(alliance == null || alliance.leaderID != server.sessionPlayerID ? "Only the alliance leader can approve"
			: player.allianceID != -1 ? player.name + " is already in an alliance" : null, player, allianceID, callback);
	}

	public void AcceptJoinAllianceInvite(int allianceID, Action<bool, string> callback)
	{
		var player = server.world.players[server.sessionPlayerID];
		Join(player.allianceID != -1 ? "You are already in an alliance" : null, player, allianceID, callback);
	}

	static void Join(string error, Player player, int allianceID, Action<bool, string> callback)
	{
		if (error == null)
			player.allianceID = allianceID;
		Reply(() => callback(error == null, error));
	}

	/// <summary>The session player's feed items and the chat's messages after the timestamps.</summary>
	public void GetCommunications(int afterFeedTimestamp, int afterMessageTimestamp, Action<List<FeedItem>, List<Message>> callback)
	{
		var feedItems = new List<FeedItem>();
		foreach (var feedItem in server.feeds.GetValueOrDefault(server.sessionPlayerID, new List<FeedItem>()))
			if (feedItem.creationTime > afterFeedTimestamp)
			{
				var copy = WorldServer.Copy(feedItem);
				copy.data = WorldServer.Copy(feedItem.data);
				feedItems.Add(copy);
			}
		var messages = new List<Message>();
		foreach (var message in server.world.messages.Values)
			if (message.timestamp > afterMessageTimestamp)
				messages.Add(WorldServer.Copy(message));
		Reply(() => callback(feedItems, messages));
	}

	/// <summary>Takes a chat message; fails while the server is offline.</summary>
	public void TakeMessage(Message message, Action<bool> callback)
	{
		var taken = !server.offline;
		if (taken)
			server.world.messages[message.messageID] = WorldServer.Copy(message);
		Reply(() => callback(taken));
	}

	/// <summary>Accepts a cookie the lobby issued and makes that user the session's.</summary>
	public void Login(string worldCookie, Action<bool, string> callback)
	{
		var known = LobbyServer.main.cookies.TryGetValue(worldCookie, out var user);
		if (known)
			server.sessionPlayerID = user.playerID;
		Reply(() => callback(known, known ? null : "Unknown cookie"));
	}
}
