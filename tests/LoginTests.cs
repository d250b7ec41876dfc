/*
 * Tests the login flow: entering the lobby's world at start, the login menu, linking and unlinking
 * a device account, and switching to another user who already holds that login. The constructor
 * adds a third player, Cid, to the server world with one feed item. It creates lobby users 10
 * (player 1), 20 (player 3) and 30 (no world), makes 10 the current user and sets the device's
 * Facebook account. It then builds the scene and runs half a second, so startup has finished
 * before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalLogin;
using GameLogic;
using Network;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class LoginTests : IDisposable
{
	readonly WorldState ws = World.Reset();
	readonly LobbyServer lobby = LobbyServer.main;
	readonly Scene scene;

	public LoginTests()
	{
		World.Viewer(WorldServer.main.world);
		World.AddPlayer(WorldServer.main.world, 3, "Cid").xpLevel = 3.7f;
		WorldServer.main.feeds[3] = new List<FeedItem> { World.Item(FeedItemType.StructureComplete, new StructureCompleteFeedItemData(), 100) };
		lobby.users[10] = new LobbyServer.User { userID = 10, worldID = 1, playerID = 1 };
		lobby.users[20] = new LobbyServer.User { userID = 20, worldID = 1, playerID = 3 };
		lobby.users[30] = new LobbyServer.User { userID = 30 };
		lobby.currentUserID = 10;
		FaceBookHelper.deviceAccount = "fb-ann";
		scene = new Scene();
		Engine.Run(0.5f);
	}

	public void Dispose() => World.Reset();

	/// <summary>
	/// The stub keeps objects in creation order, so the last match is the newest dialog.
	/// </summary>
	static ConfirmationDialog Dialog() => UnityEngine.Object.FindObjectsOfType<ConfirmationDialog>().Last();
	static bool LoggedIn => LoginPersistentData.IsLoggedIn(LoginTokenType.Facebook);
	/// <summary>
	/// Entries skips the menu's first two children and returns the text of each child after them.
	/// </summary>
	string[] Entries() => Enumerable.Range(2, scene.menu.transform.childCount - 2).Select(i => scene.menu.transform.GetChild(i).GetComponent<UnityEngine.UI.Text>().text).ToArray();

	void FacebookLogin()
	{
		ShowLoginInGame.HandleFacebookLoginRequested();
		// The login steps are timed, so 0.3 seconds of frames are run before the asserts.
		Engine.Run(0.3f);
	}

	[Fact]
	public void StartEntersTheLobbysWorldAndLoadsIt()
	{
		// Startup already entered world 1 for user 10 and loaded Ann; a new lobby controller for
		// user 30, who has no world, ends in an error dialog.
		Assert.Equal((10, 1, "Ann"), (WorldClientContainer.instance.userID, WorldClientContainer.instance.worldID, ws.profile.player.name));
		lobby.currentUserID = 30;
		new GameObject().AddComponent<AlphaLobbyController>();
		Engine.Run(0.3f);
		Assert.Equal("Unable to enter world: The user has no world", Dialog().messageText.text);
	}

	[Fact]
	public void MenuOffersLogInOrLogOutPerService()
	{
		ShowLoginInGame.ShowLogin();
		Assert.Equal(("Login", "Icons/Login"), (scene.menu.titleText.text, scene.menu.icon.sprite.name));
		Assert.Equal(new[] { "Log in with game services", "Log in with Facebook" }, Entries());
		// Marking game services as logged in turns its entry into log out, while the Facebook
		// entry still offers log in.
		LoginPersistentData.SetLoggedInTrue(Prinovio.Platform.PlatformHelper.GameServicesPlatform, "gp-ann");
		ShowLoginInGame.ShowLogin();
		Assert.Equal(new[] { "Log out from game services", "Log in with Facebook" }, Entries());
	}

	[Fact]
	public void LogInLinksTheDevicesAccountToTheCurrentUser()
	{
		var raised = 0;
		UnityAction onLoggedIn = () => raised++;
		ShowLoginInGame.OnUserLoggedIn.AddListener(onLoggedIn);
		ShowLoginInGame.ShowLogin();
		// Choose(1) picks the second entry, Facebook.
		scene.menu.Choose(1);
		Engine.Run(0.3f);
		ShowLoginInGame.OnUserLoggedIn.RemoveListener(onLoggedIn);
		Assert.Equal((1, "Logged in successfully"), (raised, scene.toast.messageText.text));
		Assert.True(LoggedIn && LoginPersistentData.IsAssociatedToCurrentUser(LoginTokenType.Facebook));
		// The lobby's links are keyed by a service number and an account; here Facebook (1) with
		// fb-ann now points to user 10.
		Assert.Equal(10, lobby.links[(1, "fb-ann")]);
		// Without a device account the Facebook login fails and clears the logged-in state.
		FaceBookHelper.deviceAccount = null;
		FacebookLogin();
		Assert.False(LoggedIn);

		// With no social account the native login fails with a dialog; once gp-ann is set, it
		// links service 2 to user 10 and marks GooglePlay as tied to the current user.
		ShowLoginInGame.HandleNativeLoginRequested();
		Engine.Step();
		Assert.Equal("NativeLogin failed", Dialog().messageText.text);
		SocialService.instance.deviceAccount = "gp-ann";
		ShowLoginInGame.HandleNativeLoginRequested();
		Engine.Run(0.3f);
		Assert.Equal(10, lobby.links[(2, "gp-ann")]);
		Assert.True(LoginPersistentData.IsAssociatedToCurrentUser(LoginTokenType.GooglePlay));
	}

	[Fact]
	public void LogOutRemovesTheLinkThisDeviceMadeOrShowsTheRefusal()
	{
		FacebookLogin();
		ShowLoginInGame.ShowLogin();
		// Now logged in, the Facebook entry logs out, which removes the lobby link and the
		// logged-in flag.
		scene.menu.Choose(1);
		Engine.Run(0.3f);
		Assert.Empty(lobby.links);
		Assert.Equal("Logged out successfully", scene.toast.messageText.text);
		Assert.False(LoggedIn);
		// The login is marked again only on the device, with no lobby link, so the next log-out is
		// refused with a dialog.
		LoginPersistentData.SetLoggedInTrue(LoginTokenType.Facebook, "fb-ann");
		LoginPersistentData.SetAssociatedToCurrentUser(LoginTokenType.Facebook, true);
		ShowLoginInGame.ShowLogin();
		scene.menu.Choose(1);
		Engine.Run(0.3f);
		Assert.Equal("The login is not linked to this user", Dialog().messageText.text);
	}

	[Fact]
	public void ALoginLinkedToAnotherUserSwitchesAfterTwoApprovals()
	{
		// Because fb-ann is linked to user 20, the login belongs to Cid. Two approvals are needed:
		// the switch offer, which shows his xpLevel 3.7 as tech level 3, and the warning that Ann
		// will be deleted.
		lobby.links[(1, "fb-ann")] = 20;
		FacebookLogin();
		Assert.Equal("Switch Permanently to Cid (Tech level: 3)", Dialog().messageText.text);
		Dialog().Approve();
		Assert.Equal("This will <color=red>delete</color> Ann", Dialog().messageText.text);
		Dialog().Approve();
		Engine.Run(0.6f);
		// After the switch the client is user 20, holds Cid's single feed item and highlights
		// colony 30 on the map.
		Assert.Equal((20, "Cid"), (WorldClientContainer.instance.userID, ws.profile.player.name));
		Assert.Equal(FeedItemType.StructureComplete, ws.feedItems.Values.Single().type);
		Assert.Equal(new WorldObjectID(WorldObjectType.Colony, 30), scene.tabs.mapViewController.highlightedObject);
		Assert.Equal("Logged in successfully.\r\nYou are Cid", scene.toast.messageText.text);
	}

	[Fact]
	public void DismissingOrAUserWithoutAWorldAbortsAndLogsOut()
	{
		lobby.links[(1, "fb-ann")] = 20;
		FacebookLogin();
		// Dismissing the switch offer shows advice, keeps user 10 and, after the timed steps, logs
		// out of Facebook.
		Dialog().Dismiss();
		Assert.Equal("If you want to save Ann, Log out from Cid (Tech level: 3) first", Dialog().messageText.text);
		Engine.Run(0.3f);
		Assert.False(LoggedIn);
		Assert.Equal(10, WorldClientContainer.instance.userID);

		// User 30 has no world, so the dialog reports an account without a player, and approving
		// it still ends in the log-out advice.
		lobby.links[(1, "fb-ann")] = 30;
		FacebookLogin();
		Assert.EndsWith("account already exists but without a player", Dialog().messageText.text);
		Dialog().Approve();
		Assert.Equal("If you want to save this account, Log out from other account first", Dialog().messageText.text);
		Engine.Run(0.3f);

		var dialogs = UnityEngine.Object.FindObjectsOfType<ConfirmationDialog>().Length;
		lobby.links[(1, "fb-ann")] = 20;
		// With no profile player, the same link to user 20 adds no dialog; after the run the
		// profile player is Ann again and the toast names her.
		ws.profile.player = null;
		FacebookLogin();
		Engine.Run(0.5f);
		Assert.Equal(dialogs, UnityEngine.Object.FindObjectsOfType<ConfirmationDialog>().Length);
		Assert.Equal("Ann", ws.profile.player.name);
		Assert.Equal("Logged in successfully.\r\nYou are Ann", scene.toast.messageText.text);
	}
}
