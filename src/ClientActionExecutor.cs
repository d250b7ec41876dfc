using System;
using GameLogic;
using Network;

public class ClientActionExecutor : SceneSingleton<ClientActionExecutor>
{
	/// <summary>
	/// Asks the world server for an object the client lacks, unless a request is under way or it is
	/// known missing (forceRequest asks again even then). A found object goes into WorldState.main.
	/// </summary>
	public void HandleMissingObject(MissingWorldObjectState state, WorldObjectID objectID, Action<bool> onDone, bool forceRequest)
	{
		if (!forceRequest && state != MissingWorldObjectState.NotRequested)
		{
			if (state == MissingWorldObjectState.Missing)
				onDone(false);
			return;
		}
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
