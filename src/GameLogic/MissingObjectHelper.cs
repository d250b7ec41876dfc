using System.Collections.Generic;

namespace GameLogic
{
	public enum MissingWorldObjectState { NotRequested, Requested, Missing }

	/// <summary>Where the retrieval of an object the client lacks stands, as ClientActionExecutor records it.</summary>
	public static class MissingObjectHelper
	{
		public static Dictionary<WorldObjectID, MissingWorldObjectState> states = new Dictionary<WorldObjectID, MissingWorldObjectState>();

		public static MissingWorldObjectState GetMissingWorldObjectState(WorldObjectID objectID)
		{
			return states.GetValueOrDefault(objectID, MissingWorldObjectState.NotRequested);
		}
	}
}
