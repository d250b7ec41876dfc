/*
 * Client-side world records. WorldObjectID pairs an object kind with a numeric id, and Colony
 * derives its own from colonyID, so colony 20 gives (Colony, 20). An alliance, home colony or
 * leader id of -1 marks one that is not set, which the lookup helpers then fail to find.
 */
namespace GameLogic
{
	public enum WorldObjectType { Player, Colony, GridPoint }

	public struct WorldObjectID
	{
		public WorldObjectType type;
		public int id;

		public WorldObjectID(WorldObjectType type, int id)
		{
			this.type = type;
			this.id = id;
		}
	}

	public class Player
	{
		public int playerID;
		public string name;
		public float xpLevel;
		public int allianceID = -1;
		public int homeColonyID = -1;
		public int lastReadFeedTime;
	}

	public class Alliance
	{
		public int allianceID;
		public string name;
		public string tag;
		public int leaderID = -1;
	}

	public class Colony
	{
		public int colonyID;
		public int colonyPointID;
		public WorldObjectID worldObjectID { get { return new WorldObjectID(WorldObjectType.Colony, colonyID); } }
	}

	public class GridPoint
	{
		public int gridPointID;
	}

	public class Message
	{
		public int messageID;
		public int fromPlayerID; // 0 is the server
		public string body;
		public int timestamp;
		public IClientAction action;
	}
}
