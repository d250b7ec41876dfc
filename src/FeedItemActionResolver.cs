/*
 * Turns a feed item into the client actions the feed UI can offer: a list of buttons, such as
 * replay a battle or approve a join request, and one optional navigation target on the map. Both
 * public entry points switch on the item's type and cast its data to the matching feed data class.
 * Whether an action is offered depends on the current world state, such as alliance membership,
 * leadership and which players and colonies are loaded. The private helpers choose between a
 * colony and a bare grid point as the map target. A null navigation result means there is nowhere
 * to go.
 */
using GameLogic;
using System.Collections.Generic;
using Utils;

public static class FeedItemActionResolver
{
    /// <summary>
    /// Returns every action that applies to the item, possibly none; callers such as FeedListRow
    /// only use the first one. Types not listed in the switch yield an empty list.
    /// </summary>
    public static List<IClientAction> ResolveFeedItemActions(WorldState ws, FeedItem feedItem)
    {
        var resultList = new List<IClientAction>();
        switch (feedItem.type)
        {
            case FeedItemType.BattleTookPlace:
                var data = feedItem.data as BattleFeedItemData;
                // A battleID of -1 means no battle record can be shown, so no replay action is
                // offered.
                if (data.battleID != -1)
                {
                    // The replay is hidden only when the player lost and the battle was a
                    // slaughter: isWon=false, isSlaughtered=true gives no action, while
                    // isWon=false, isSlaughtered=false still shows it.
                    if (data.isWon || !data.isSlaughtered)  // player won or the battle wasn't a slaughter
                        resultList.Add(new ShowBattleAction { battleID = data.battleID });
                }
                break;
            case FeedItemType.AllianceApplication:
                {
                    var requestingPlayerID = (feedItem.data as AllianceApplicationFeedItemData).requestingPlayerID;
                    // Players that are not loaded on this client are absent from the dictionary,
                    // so the lookup yields null instead of throwing.
                    var requestingPlayer = WorldState.main.players.GetValueOrDefault(requestingPlayerID, null);
                    // When the requester is not loaded, this call returns no action. The executor
                    // is asked to fetch the player instead, and only a successful retrieval
                    // notifies the world state that this item changed, so the item can be resolved
                    // again with the player present.
                    if (requestingPlayer == null)
                    {
                        var objectID = new WorldObjectID(WorldObjectType.Player, requestingPlayerID);
                        var missingState = MissingObjectHelper.GetMissingWorldObjectState(objectID);

                        SceneSingleton<ClientActionExecutor>.main.HandleMissingObject(missingState, objectID, (retrieved) =>
                            {
                                if (retrieved)
                                {
                                    ws.NotifyFeedItemChanged(feedItem);
                                }
                            }, false);
                    }
                    else
                    {
                        var currentPlayer = WorldState.main.profile.player;
                        var currentAlliance = GameLogicLookupHelpers.GetAlliance(currentPlayer);

                        // Approval is offered only if three things hold: the local player is in an
                        // alliance, the local player leads it, and the requester has not joined
                        // any alliance in the meantime.
                        if (currentAlliance != null && GameLogicLookupHelpers.IsAllianceLeader(currentPlayer) && GameLogicLookupHelpers.GetAlliance(requestingPlayer) == null)
                        {
                            var applicationData = feedItem.data as AllianceApplicationFeedItemData;
                            resultList.Add(new ApproveJoinAllianceRequestAction { allianceID = applicationData.allianceID, playerID = applicationData.requestingPlayerID });
                        }
                    }
                }
                break;
            case FeedItemType.AllianceInvitation:
                var feedAllianceInvitationData = feedItem.data as AllianceInvitationFeedItemData;
                var invitedPlayer = WorldState.main.profile.player;
                var invitedPlayerAlliance = GameLogicLookupHelpers.GetAlliance(invitedPlayer);

                // Accepting an invitation is offered only while the local player belongs to no
                // alliance.
                if (invitedPlayerAlliance == null)
                {
                    resultList.Add(new ApproveJoinAllianceInviteAction { allianceID = feedAllianceInvitationData.allianceID });
                }

                break;
            // Membership changes have no button; they only have a navigation target.
            case FeedItemType.PlayerJoinedAlliance:
                break;
        }

        return resultList;
    }

    /// <summary>
    /// Returns the single map or home-screen destination for an item, or null when the item type
    /// has none or the target is not loaded.
    /// </summary>
    public static IClientAction ResolveFeedNavigationAction(FeedItem feedItem)
    {
        switch (feedItem.type)
        {
            case FeedItemType.AllianceApplication:
                var data = feedItem.data as AllianceApplicationFeedItemData;
                var requestingPlayer = WorldState.main.players.GetValueOrDefault(data.requestingPlayerID, null);
                // An unloaded requester has no known home colony, so there is no destination.
                if (requestingPlayer == null) return null;
                return new GoToWorldObjectAction
                    {
                        objectID = GameLogicLookupHelpers.GetHomeColony(requestingPlayer).worldObjectID
                    };
            case FeedItemType.AllianceInvitation:
                var inviteData = feedItem.data as AllianceInvitationFeedItemData;
                var invitingPlayer = WorldState.main.players.GetValueOrDefault(inviteData.invitingPlayerID, null);
                if (invitingPlayer == null) return null;
                return new GoToWorldObjectAction
                    {
                        objectID = GameLogicLookupHelpers.GetHomeColony(invitingPlayer).worldObjectID
                    };
            case FeedItemType.PlayerJoinedAlliance:
                return ResolveChangeMembershipNavigationAction(feedItem.data as PlayerJoinedAllianceFeedItemData);
            case FeedItemType.ColonyConquerComplete:
            case FeedItemType.ColonyConquerDisrupted:
                {
                    var colonyConqueredData = feedItem.data as ColonyConqueredFeedItemData;
                    // The value -1 is the "no grid point known" sentinel that
                    // GetGoToWorldAction(int, int) checks for. It stays in place when the item
                    // carries no cached colony data.
                    var gridPointID = -1;
                    if (colonyConqueredData.cachedData != null)
                    {
                        gridPointID = colonyConqueredData.cachedData.colonyPointID;
                    }
                    // This prefers the conquered colony if it still exists, and otherwise falls
                    // back to the cached grid point.
                    return GetGoToWorldAction(colonyConqueredData.colonyID, gridPointID);
                }
            case FeedItemType.LootboxGainedFromHarvester:
            case FeedItemType.ShardGained:
            case FeedItemType.ColonyRelocationComplete:
            case FeedItemType.ColonyRelocationDisrupted:
            case FeedItemType.ShardKeepRelocationComplete:
            case FeedItemType.ShardKeepRelocationDisrupted:
            case FeedItemType.OutpostConstructionComplete:
            case FeedItemType.OutpostConstructionDisrupted:
            case FeedItemType.ResourcesGainedFromAllianceMember:
            case FeedItemType.RebellionSuccess:
            case FeedItemType.YouHaveBeenForceRelocated:
            case FeedItemType.YouHaveBeenLiberated:
                // Every one of these types stores its location as a colony point ID. The
                // single-argument overload then decides whether a colony or an empty grid point is
                // shown there.
                var colonyPointData = feedItem.data as ColonyPointFeedItemData;
                return GetGoToWorldAction(colonyPointData.colonyPointID);
            case FeedItemType.ShardKeepLooted:
                var shardKeepLootedData = feedItem.data as ShardKeepLootedFeedItemData;
                return GetGoToWorldAction(shardKeepLootedData.colonyPointID);
            case FeedItemType.StructureComplete:
                var structureCompleteData = feedItem.data as StructureCompleteFeedItemData;
                // This opens the structure on the home screen rather than moving on the map.
                return new GoToHomeStructureAction(){ structureType = structureCompleteData.structureType };
            case FeedItemType.BattleTookPlace:
                var battleTookPlaceData = feedItem.data as BattleFeedItemData;
                var pointID = -1;
                if (battleTookPlaceData.cachedData != null)
                {
                    pointID = battleTookPlaceData.cachedData.colonyPointID;
                }
                // This resolves the same way as the conquest case: the colony first, then the
                // cached point, then null.
                return GetGoToWorldAction(battleTookPlaceData.colonyID, pointID);
            default:
                return null;
        }
    }

    /// <summary>
    /// Sends the camera to whichever colony currently occupies the grid point, or to the bare point
    /// if none does. The gridPointID is indexed directly, so it must be present in
    /// WorldState.main.gridPoints.
    /// </summary>
    private static IClientAction GetGoToWorldAction(int gridPointID)
    {
        WorldObjectID objID;
        var colony = GameLogicLookupHelpers.GetOccupyingColony(WorldState.main.gridPoints[gridPointID]);
        if (colony != null)
        {
            objID = new WorldObjectID(WorldObjectType.Colony, colony.colonyID);
        }
        else
        {
            objID = new WorldObjectID(WorldObjectType.GridPoint, gridPointID);
        }
        return new GoToWorldObjectAction() { objectID = objID };

    }

    /// <summary>
    /// Picks the colony if the client still knows it, and otherwise the grid point. For example,
    /// colonyID 42 missing and gridPointID 7 gives GridPoint 7, while colonyID 42 missing and -1
    /// gives null.
    /// </summary>
    private static IClientAction GetGoToWorldAction(int colonyID, int gridPointID)
    {
        WorldObjectID objID;
        if (WorldState.main.colonies.ContainsKey(colonyID))
        {
            objID = new WorldObjectID(WorldObjectType.Colony, colonyID);
        }
        else if (gridPointID != -1)
        {
            objID = new WorldObjectID(WorldObjectType.GridPoint, gridPointID);
        }
        else
        {
            return null;
        }
        return new GoToWorldObjectAction { objectID = objID };
    }

    /// <summary>
    /// Chooses whose home colony to show for a join, kick or leave entry. An unloaded player gives
    /// null.
    /// </summary>
    private static IClientAction ResolveChangeMembershipNavigationAction(PlayerJoinedAllianceFeedItemData data)
    {
        switch (data.allianceChangeReason)
        {
            case AllianceChangeReason.Joined:
                var joinedPlayer = WorldState.main.players.GetValueOrDefault(data.playerID, null);

                // When the local player is the one who joined, the interesting target is the new
                // alliance's leader, not the player's own home.
                if (data.playerID == WorldState.main.profile.player.playerID)
                {
                    // The alliance is indexed directly, so the allianceID must be present in
                    // WorldState.main.alliances.
                    var newAllianceLeader = GameLogicLookupHelpers.GetLeader(WorldState.main.alliances[data.allianceID]);

                    return newAllianceLeader != null ? new GoToWorldObjectAction { objectID = GameLogicLookupHelpers.GetHomeColony(newAllianceLeader).worldObjectID } : null;
                }
                else
                {

                    return joinedPlayer != null ? new GoToWorldObjectAction { objectID = GameLogicLookupHelpers.GetHomeColony(joinedPlayer).worldObjectID } : null;
                }
            case AllianceChangeReason.Kicked:
                // For a kick, the target is the home colony of that alliance's leader.
                var leader = GameLogicLookupHelpers.GetLeader(WorldState.main.alliances[data.allianceID]);

                return leader != null ? new GoToWorldObjectAction { objectID = GameLogicLookupHelpers.GetHomeColony(leader).worldObjectID } : null;
            case AllianceChangeReason.Left:
                // For a leave, the target is the home colony of the player who left, if that
                // player is loaded.
                var leavingPlayer = WorldState.main.players.GetValueOrDefault(data.playerID, null);
                return leavingPlayer != null ? new GoToWorldObjectAction { objectID = GameLogicLookupHelpers.GetHomeColony(leavingPlayer).worldObjectID } : null;
            default:
                return null;
        }
    }
}
