/*
 * Checks FeedItemActionResolver and FeedTextSource against the world that World.Viewer seeds. In
 * it Ann, player 1, leads alliance 5 "Red", and Bob, player 2, belongs to no alliance; each
 * player's home colony is ten times their ID. Two helpers reduce each call to one value: the
 * single offered action, or the navigation target. Each test then changes the world between calls
 * to walk through the branches of one rule. Player 3 exists only in the server world, so he is
 * missing locally.
 */
using System;
using System.Linq;
using GameLogic;
using UnityEngine;
using Xunit;

public class ResolverTests : IDisposable
{
	readonly WorldState ws = World.Reset();
	public ResolverTests() => World.Viewer(ws);
	public void Dispose() => World.Reset();

	/// <summary>
	/// SingleOrDefault yields null when no action is offered and throws if more than one is.
	/// </summary>
	IClientAction Action(FeedItemType type, FeedItemData data) => FeedItemActionResolver.ResolveFeedItemActions(ws, World.Item(type, data)).SingleOrDefault();
	/// <summary>
	/// Null both when there is no navigation and when the navigation is not to a world object.
	/// </summary>
	WorldObjectID? Target(FeedItemType type, FeedItemData data) => (FeedItemActionResolver.ResolveFeedNavigationAction(World.Item(type, data)) as GoToWorldObjectAction)?.objectID;

	[Fact]
	public void ApplicationFromAnUnloadedPlayerIsFetchedOnceAndThenOffersApproval()
	{
		World.Scene<ClientActionExecutor>();
		// Player 3 exists on the server only, so the local world has to fetch him.
		World.AddPlayer(WorldServer.main.world, 3, "Cid");
		var item = World.Item(FeedItemType.AllianceApplication, new AllianceApplicationFeedItemData { requestingPlayerID = 3, allianceID = 5 });
		var modified = 0;
		ws.ModifiedFeedItem += f => modified += f == item ? 1 : 0;
		// Before any engine step, repeated resolutions and the navigation query all come back
		// empty and raise no event, so the lookup completes later.
		Assert.Empty(FeedItemActionResolver.ResolveFeedItemActions(ws, item));
		Assert.Null(FeedItemActionResolver.ResolveFeedNavigationAction(item));
		Assert.Empty(FeedItemActionResolver.ResolveFeedItemActions(ws, item));
		Assert.Equal(0, modified);
		// After one step the item is modified exactly once, though it was resolved twice.
		Engine.Step();
		Assert.Equal(1, modified);
		var approve = Assert.IsType<ApproveJoinAllianceRequestAction>(FeedItemActionResolver.ResolveFeedItemActions(ws, item).Single());
		Assert.Equal((5, 3), (approve.allianceID, approve.playerID));
		// The local player 3 is a separate object from the server's.
		Assert.NotSame(WorldServer.main.world.players[3], ws.players[3]);
	}

	[Fact]
	public void BattleOffersItsReportUnlessLostInASlaughterOrUnrecorded()
	{
		// A won battle offers its report even in a slaughter, and so does the default lost battle
		// without slaughter; a lost slaughter offers nothing, and battle ID -1 has no report.
		Assert.Equal(7, Assert.IsType<ShowBattleAction>(Action(FeedItemType.BattleTookPlace, new BattleFeedItemData { battleID = 7, isWon = true, isSlaughtered = true })).battleID);
		Assert.IsType<ShowBattleAction>(Action(FeedItemType.BattleTookPlace, new BattleFeedItemData { battleID = 7 }));
		Assert.Null(Action(FeedItemType.BattleTookPlace, new BattleFeedItemData { battleID = 7, isSlaughtered = true }));
		Assert.Null(Action(FeedItemType.BattleTookPlace, new BattleFeedItemData { battleID = -1, isWon = true }));
	}

	[Fact]
	public void AllianceApprovalsFollowLeadershipAndMembership()
	{
		var application = new AllianceApplicationFeedItemData { requestingPlayerID = 2, allianceID = 5 };
		var invitation = new AllianceInvitationFeedItemData { allianceID = 6, invitingPlayerID = 2 };
		// Ann leads alliance 5 and Bob has no alliance, so his application can be approved; Ann
		// cannot accept the invitation to alliance 6 while she is in alliance 5.
		Assert.IsType<ApproveJoinAllianceRequestAction>(Action(FeedItemType.AllianceApplication, application));
		Assert.Null(Action(FeedItemType.AllianceInvitation, invitation));
		// Once Bob is a member, his application offers no action.
		ws.players[2].allianceID = 5;
		Assert.Null(Action(FeedItemType.AllianceApplication, application));
		ws.players[2].allianceID = -1;
		// With Bob as leader, Ann can no longer approve.
		ws.alliances[5].leaderID = 2;
		Assert.Null(Action(FeedItemType.AllianceApplication, application));
		// Leaving her alliance lets Ann accept the invitation to 6, while the application stays
		// closed because Bob still leads 5.
		ws.profile.player.allianceID = -1;
		Assert.Equal(6, Assert.IsType<ApproveJoinAllianceInviteAction>(Action(FeedItemType.AllianceInvitation, invitation)).allianceID);
		Assert.Null(Action(FeedItemType.AllianceApplication, application));
	}

	[Fact]
	public void NavigationGoesToTheColonyThenTheCachedPointThenNowhere()
	{
		var colony = new WorldObjectID(WorldObjectType.Colony, 20);
		var battle = new BattleFeedItemData { colonyID = 20, cachedData = new CachedColonyData { colonyPointID = 200 } };
		var conquest = new ColonyConqueredFeedItemData { colonyID = 20, cachedData = new CachedColonyData { colonyPointID = 200 } };
		// Colony 20 exists, so both items go straight to it.
		Assert.Equal(colony, Target(FeedItemType.BattleTookPlace, battle));
		Assert.Equal(colony, Target(FeedItemType.ColonyConquerComplete, conquest));
		// Without the colony, navigation falls back to the grid point taken from the cached
		// colonyPointID.
		ws.colonies.Remove(20);
		Assert.Equal(new WorldObjectID(WorldObjectType.GridPoint, 200), Target(FeedItemType.ColonyConquerDisrupted, conquest));
		Assert.Equal(new WorldObjectID(WorldObjectType.GridPoint, 200), Target(FeedItemType.BattleTookPlace, battle));
		// With no colony and no cached data there is no target.
		Assert.Null(Target(FeedItemType.BattleTookPlace, new BattleFeedItemData { colonyID = 20 }));
		Assert.Null(Target(FeedItemType.ColonyConquerComplete, new ColonyConqueredFeedItemData { colonyID = 20 }));
	}

	[Fact]
	public void PointItemsGoToTheColonyOnThePointElseThePoint()
	{
		// Point 100 holds Ann's colony 10, so the target is the colony rather than the point.
		Assert.Equal(new WorldObjectID(WorldObjectType.Colony, 10), Target(FeedItemType.ShardGained, new ColonyPointFeedItemData { colonyPointID = 100 }));
		Assert.Equal(new WorldObjectID(WorldObjectType.Colony, 20), Target(FeedItemType.ShardKeepLooted, new ShardKeepLootedFeedItemData { colonyPointID = 200 }));
		// Removing colony 20 leaves point 200 without a colony, so the point itself becomes the
		// target.
		ws.colonies.Remove(20);
		Assert.Equal(new WorldObjectID(WorldObjectType.GridPoint, 200), Target(FeedItemType.YouHaveBeenLiberated, new ColonyPointFeedItemData { colonyPointID = 200 }));
		Assert.Equal(new WorldObjectID(WorldObjectType.GridPoint, 200), Target(FeedItemType.ShardKeepLooted, new ShardKeepLootedFeedItemData { colonyPointID = 200 }));
		// Structure items go to the home structure of that type instead of to a world object.
		var structure = FeedItemActionResolver.ResolveFeedNavigationAction(World.Item(FeedItemType.StructureComplete, new StructureCompleteFeedItemData { structureType = StructureType.Mine }));
		Assert.Equal(StructureType.Mine, Assert.IsType<GoToHomeStructureAction>(structure).structureType);
	}

	[Fact]
	public void PeopleItemsGoToTheOtherPlayersHomeOrTheLeader()
	{
		var bobHome = new WorldObjectID(WorldObjectType.Colony, 20);
		var annHome = new WorldObjectID(WorldObjectType.Colony, 10);
		// Items about Bob lead to his home colony 20, whether he applied, invited, joined or left.
		Assert.Equal(bobHome, Target(FeedItemType.AllianceApplication, new AllianceApplicationFeedItemData { requestingPlayerID = 2 }));
		Assert.Equal(bobHome, Target(FeedItemType.AllianceInvitation, new AllianceInvitationFeedItemData { invitingPlayerID = 2 }));
		Assert.Equal(bobHome, Target(FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { playerID = 2, allianceID = 5 }));
		Assert.Equal(bobHome, Target(FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { allianceChangeReason = AllianceChangeReason.Left, playerID = 2, allianceID = 5 }));
		// When the viewer herself joins, the target is the leader's home, which is Bob's while he
		// leads 5.
		ws.alliances[5].leaderID = 2;
		Assert.Equal(bobHome, Target(FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { playerID = 1, allianceID = 5 }));
		ws.alliances[5].leaderID = 1;
		// A kick leads to the leader's home, here Ann's colony 10.
		Assert.Equal(annHome, Target(FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { allianceChangeReason = AllianceChangeReason.Kicked, playerID = 2, allianceID = 5 }));
		// Without a leader, neither the viewer joining nor a kick with no player ID has a target.
		ws.alliances[5].leaderID = -1;
		Assert.Null(Target(FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { playerID = 1, allianceID = 5 }));
		Assert.Null(Target(FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { allianceChangeReason = AllianceChangeReason.Kicked, allianceID = 5 }));
		// Player 3 is not loaded locally, so no item about him can be navigated to.
		Assert.Null(Target(FeedItemType.AllianceInvitation, new AllianceInvitationFeedItemData { invitingPlayerID = 3 }));
		Assert.Null(Target(FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { playerID = 3, allianceID = 5 }));
		Assert.Null(Target(FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { allianceChangeReason = AllianceChangeReason.Left, playerID = 3, allianceID = 5 }));
	}

	[Fact]
	public void FeedTextsNameWhoAndWhat()
	{
		// Items are built without a time, so each gets creation time 0.
		string Text(FeedItemType type, FeedItemData data) => FeedTextSource.GetFeedItemText(World.Item(type, data));
		// Applications are prefixed with the alliance tag, and invitations address the viewer as
		// you.
		Assert.Equal("[RED] Ann applied to join Red.", Text(FeedItemType.AllianceApplication, new AllianceApplicationFeedItemData { requestingPlayerID = 1, allianceID = 5 }));
		Assert.Equal("Bob invited you to join Red.", Text(FeedItemType.AllianceInvitation, new AllianceInvitationFeedItemData { invitingPlayerID = 2, allianceID = 5 }));
		Assert.Equal("Bob was kicked from Red.", Text(FeedItemType.PlayerJoinedAlliance, new PlayerJoinedAllianceFeedItemData { allianceChangeReason = AllianceChangeReason.Kicked, playerID = 2, allianceID = 5 }));
		Assert.Equal("You lost a battle at colony 20 in a slaughter.", Text(FeedItemType.BattleTookPlace, new BattleFeedItemData { colonyID = 20, isSlaughtered = true }));
		Assert.Equal("Colony relocation complete at point 100.", Text(FeedItemType.ColonyRelocationComplete, new ColonyPointFeedItemData { colonyPointID = 100 }));
		Assert.Equal("Your Mine is complete.", Text(FeedItemType.StructureComplete, new StructureCompleteFeedItemData { structureType = StructureType.Mine }));
	}
}
