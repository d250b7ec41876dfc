/*
 * Carries out client actions. Navigation actions go to the tab controller or the map view.
 * Alliance approvals go through the world client, whose reply either sets the player's allianceID
 * in WorldState.main or shows an error dialog. HandleMissingObject records each object request in
 * MissingObjectHelper.states: the entry is removed when the object is found and set to Missing
 * when it is not, so later calls don't ask again.
 */
using System;
using GameLogic;
using Network;

public class ClientActionExecutor : SceneSingleton<ClientActionExecutor>
{
	public void ExecuteAction(IClientAction action)
	{
		var tabs = GameTabsViewController.main;
		var client = WorldClientContainer.instance.client;
		// The type checks run in order, and an action of any other type does nothing.
		if (action is GoToWorldObjectAction goTo)
			tabs.mapViewController.HighlightWorldObject(goTo.objectID, true);
		else if (action is GoToHomeStructureAction home)
			tabs.ShowHomeTab(home.structureType);
		else if (action is ShowBattleAction battle)
			tabs.ShowBattleReport(battle.battleID);
		else if (action is ApproveJoinAllianceRequestAction request)
			client.ApproveJoinAllianceRequest(request.allianceID, request.playerID, (success, error) => HandleJoinReply(success, error, request.playerID, request.allianceID));
		else if (action is ApproveJoinAllianceInviteAction invite)
			client.AcceptJoinAllianceInvite(invite.allianceID, (success, error) => HandleJoinReply(success, error, WorldState.main.profile.player.playerID, invite.allianceID));
	}

	/// <summary>
	/// On success the player must already be in WorldState.main.players, because the indexer throws
	/// for an absent key.
	/// </summary>
	void HandleJoinReply(bool success, string error, int playerID, int allianceID)
	{
		if (success)
			WorldState.main.players[playerID].allianceID = allianceID;
		else
			NewConfirmationDialogBuilder.ShowError("Error", error, "OK");
	}

	/// <summary>
	/// Asks the world server for an object the client lacks, unless a request is under way or it is
	/// known missing (forceRequest asks again even then). A found object goes into WorldState.main.
	/// </summary>
	public void HandleMissingObject(MissingWorldObjectState state, WorldObjectID objectID, Action<bool> onDone, bool forceRequest)
	{
		// A Requested state returns without calling onDone, because the pending request will call
		// it. A Missing state reports false at once, and forceRequest skips both checks.
		if (!forceRequest && state != MissingWorldObjectState.NotRequested)
		{
			if (state == MissingWorldObjectState.Missing)
				onDone(false);
			return;
		}
		// The state is set to Requested before the call goes out, so another call made while the
		// reply is pending returns early.
		MissingObjectHelper.states[objectID] = MissingWorldObjectState.Requested;
		WorldClientContainer.instance.client.GetWorldObject(objectID, (found, worldObject) =>
		{
			if (found)
			{
				MissingObjectHelper.states.Remove(objectID);
				WorldState.main.AddWorldObject(worldObject);
			}
			else
				MissingObjectHelper.states[objectID] = MissingWorldObjectState.Missing;
			onDone(found);
		});
	}
}
