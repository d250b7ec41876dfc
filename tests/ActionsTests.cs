/*
 * Tests that feed item actions, confirmation dialogs, toasts, the action menu and world reloading
 * change the client world and the server world as expected. Field initializers run in declaration
 * order before the constructor body, so World.Reset gives a fresh client world before the server
 * world, the tabs and the executor are taken from the scene. The constructor then registers both
 * worlds with World.Viewer and makes player 1 the session player, and Dispose resets again after
 * each test. Execute turns a feed item into an action, runs it through the scene's
 * ClientActionExecutor and steps one frame so the result shows before the asserts.
 */
using System;
using System.Linq;
using GameLogic;
using UnityEngine;
using Xunit;

public class ActionsTests : IDisposable
{
	readonly WorldState ws = World.Reset();
	readonly WorldState server = WorldServer.main.world;
	readonly GameTabsViewController tabs = World.Tabs();
	readonly ClientActionExecutor executor = World.Scene<ClientActionExecutor>();

	public ActionsTests()
	{
		World.Viewer(ws);
		World.Viewer(server);
		WorldServer.main.sessionPlayerID = 1;
	}

	public void Dispose() => World.Reset();

	/// <summary>
	/// Only the first of the resolved item actions is run, so the tests depend on the order the
	/// resolver returns them in.
	/// </summary>
	void Execute(FeedItemType type, FeedItemData data, bool navigation = false)
	{
		var item = World.Item(type, data);
		executor.ExecuteAction(navigation ? FeedItemActionResolver.ResolveFeedNavigationAction(item) : FeedItemActionResolver.ResolveFeedItemActions(ws, item).First());
		Engine.Step();
	}

	[Fact]
	public void NavigationActionsShowTheMapHomeAndBattleTabs()
	{
		// With navigation set, the battle item moves the map to its colony; the third call,
		// without it, runs the first item action, which opens the battle report tab instead.
		Execute(FeedItemType.BattleTookPlace, new BattleFeedItemData { battleID = 7, colonyID = 20 }, true);
		Assert.Equal("Map: Colony 20, moved to", tabs.mapViewController.label.text);
		Execute(FeedItemType.StructureComplete, new StructureCompleteFeedItemData { structureType = StructureType.Mine }, true);
		Assert.Equal("Home: Mine", tabs.tabLabel.text);
		Execute(FeedItemType.BattleTookPlace, new BattleFeedItemData { battleID = 7, colonyID = 20 });
		Assert.Equal("Battle report 7", tabs.tabLabel.text);
	}

	[Fact]
	public void ApprovalsMakeMembersUnlessTheServerRefuses()
	{
		var application = new AllianceApplicationFeedItemData { requestingPlayerID = 2, allianceID = 5 };
		// The server sees Bob (player 2) already in alliance 9, so the approval is refused: an
		// error dialog appears, the client copy stays at -1 and the server keeps 9.
		server.players[2].allianceID = 9;
		Execute(FeedItemType.AllianceApplication, application);
		var error = Assert.Single(UnityEngine.Object.FindObjectsOfType<ConfirmationDialog>());
		Assert.Equal(("Error", "Bob is already in an alliance"), (error.titleText.text, error.messageText.text));
		Assert.Equal((-1, 9), (ws.players[2].allianceID, server.players[2].allianceID));

		// Once the server's alliance is cleared, the same approval goes through and both worlds
		// show alliance 5.
		server.players[2].allianceID = -1;
		Execute(FeedItemType.AllianceApplication, application);
		Assert.Equal((5, 5), (ws.players[2].allianceID, server.players[2].allianceID));

		// The session player must be out of any alliance in both worlds before accepting;
		// afterwards the profile's player and the server both hold 5.
		ws.players[1].allianceID = server.players[1].allianceID = -1;
		Execute(FeedItemType.AllianceInvitation, new AllianceInvitationFeedItemData { allianceID = 5, invitingPlayerID = 2 });
		Assert.Equal((5, 5), (ws.profile.player.allianceID, server.players[1].allianceID));
	}

	[Fact]
	public void DialogRunsItsCallbackThenClosesAndRunsWindowClose()
	{
		var log = "";
		// Show returns the dialog, so its texts can be checked. The final log proves that approve
		// runs before the window-close callback, that a dismissed dialog with no close callback
		// only logs dismiss, and that ShowError's dialog also runs its close callback when
		// approved.
		var dialog = new NewConfirmationDialogBuilder("OK").SetMessageTopText("Sure?")
			.SetOnApprove(() => log += "approve ").SetOnDismiss(() => log += "dismiss ").Show(null);
		Assert.Equal(("Sure?", "OK"), (dialog.messageText.text, dialog.approveText.text));
		dialog.SetOnWindowClose(() => log += "close ").Approve();
		new NewConfirmationDialogBuilder("OK").SetOnDismiss(() => log += "dismiss ").Show(null).Dismiss();
		var error = NewConfirmationDialogBuilder.ShowError("Error", "Broken", "Retry");
		Assert.Equal(("Broken", "Retry"), (error.messageText.text, error.approveText.text));
		error.SetOnWindowClose(() => log += "error closed");
		error.Approve();
		Assert.Equal("approve close dismiss error closed", log);
		// Every dialog closed above must be gone from the active objects.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<ConfirmationDialog>());
	}

	[Fact]
	public void ToastShowsTheTextAndHidesAFewSecondsLater()
	{
		// The toast starts hidden, is still shown 2 seconds after ShowInfoToast and is hidden by
		// 3.5 seconds, so its hide time lies between the two.
		var toast = World.Scene<ToastManager>();
		Assert.False(toast.gameObject.activeSelf);
		ToastManager.ShowInfoToast(ToastType.LoggedIn, "Hello");
		Assert.Equal(("Hello", "Toast/LoggedIn"), (toast.messageText.text, toast.icon.sprite.name));
		Engine.Run(2);
		Assert.True(toast.gameObject.activeSelf);
		Engine.Run(1.5f);
		Assert.False(toast.gameObject.activeSelf);
	}

	[Fact]
	public void ActionMenuShowsEntriesAndRunsTheChosenOne()
	{
		var menu = World.Scene<ActionMenu>();
		// The count of 3 with the entry at child 2 means the player menu holds one entry after two
		// other children; Choose(0) runs it, hides the menu and highlights colony 20 on the map.
		menu.Build("Bob", GenericMenuActions.GetGenericPlayerMenuActions(ws.players[2])).Show();
		Assert.Equal("Bob", menu.titleText.text);
		Assert.Equal("Go to home colony", menu.transform.GetChild(2).GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(3, menu.transform.childCount);
		menu.Choose(0);
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal(new WorldObjectID(WorldObjectType.Colony, 20), tabs.mapViewController.highlightedObject);
	}

	[Fact]
	public void ReloadWorldFillsTheSessionUsersWorldOncePerReload()
	{
		var reload = World.Scene<UI.ReloadWorldController>();
		// Clearing the client's players lets the test see the reload refill them.
		ws.players.Clear();
		var loads = 0;
		Action<WorldState> counter = w => loads++;
		ws.FinishedLoadingWorldState += counter;
		reload.ReloadWorld();
		// The load is not synchronous: no FinishedLoadingWorldState right after ReloadWorld, and
		// exactly one after 0.3 seconds of frames.
		Assert.Equal(0, loads);
		Engine.Run(0.3f);
		ws.FinishedLoadingWorldState -= counter;
		Assert.Equal(1, loads);
		// Entry 1 is also the profile's player, yet a different object from the server's, so the
		// client holds its own copy.
		Assert.Same(ws.players[1], ws.profile.player);
		Assert.NotSame(server.players[1], ws.players[1]);
		// With no session player the reload fails and shows its error dialog after one frame.
		WorldServer.main.sessionPlayerID = -1;
		reload.ReloadWorld();
		Engine.Step();
		Assert.Equal("Unable to load world: Not logged in", UnityEngine.Object.FindObjectsOfType<ConfirmationDialog>().Single().messageText.text);
	}
}
