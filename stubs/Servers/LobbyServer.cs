// Stand-in for the game's lobby server, which is not rebuilt here: users (with a world or not), links
// from external logins to users, and this device's current user, all set by the host. LobbyClient
// answers on the next frame step.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyServer
{
	public class User { public int userID, worldID = -1, playerID = -1; }

	public static LobbyServer main = new LobbyServer();
	public Dictionary<int, User> users = new Dictionary<int, User>();
	public Dictionary<(int type, string loginID), int> links = new Dictionary<(int, string), int>();
	public int currentUserID;
	internal Dictionary<string, User> cookies = new Dictionary<string, User>();

	internal LoginData GetLoginData(int userID)
	{
		var user = users[userID];
		return new LoginData { userID = userID, worldID = user.worldID, hasWorld = user.worldID != -1, serverUrl = "local",
			player = WorldServer.Copy(WorldServer.main.world.players.GetValueOrDefault(user.playerID)) };
	}
}

public class LobbyClient
{
	static LobbyServer lobby => LobbyServer.main;

	/// <summary>Links an unlinked login to the current user; with force, the device becomes the linked user.</summary>
	public void AssociateLogin(string loginID, int type, bool force, Action<bool, string, bool, LoginData> callback)
	{
		var created = !lobby.links.TryGetValue((type, loginID), out var userID);
		if (created)
			lobby.links[(type, loginID)] = userID = lobby.currentUserID;
		else if (force)
			lobby.currentUserID = userID;
		var loginData = lobby.GetLoginData(userID);
		Engine.Later(() => callback(true, null, created, loginData));
	}

	public void RemoveAssociatedLogin(string loginID, int type, Action<bool, string> callback)
	{
		var removed = lobby.links.TryGetValue((type, loginID), out var userID) && userID == lobby.currentUserID && lobby.links.Remove((type, loginID));
		Engine.Later(() => callback(removed, removed ? null : "The login is not linked to this user"));
	}

	public void EnterWorld(string serverUrl, Action<bool, string, LoginData> callback)
	{
		var loginData = lobby.users.ContainsKey(lobby.currentUserID) ? lobby.GetLoginData(lobby.currentUserID) : new LoginData();
		if (loginData.hasWorld)
		{
			loginData.worldCookie = Guid.NewGuid().ToString();
			lobby.cookies[loginData.worldCookie] = lobby.users[lobby.currentUserID];
		}
		Engine.Later(() => callback(loginData.hasWorld, loginData.hasWorld ? null : "The user has no world", loginData));
	}
}
