/*
 * Defines feed entries. Each FeedItem has an id, a type, a creation time on the same clock as a
 * player's lastReadFeedTime, and a data object whose subclass carries the details. FeedTextSource
 * chooses the sentence by the data's subclass, and several types can share one data class, whose
 * wording then comes from the type.
 */
namespace GameLogic
{
	public enum FeedItemType
	{
		BattleTookPlace, AllianceApplication, AllianceInvitation, PlayerJoinedAlliance,
		ColonyConquerComplete, ColonyConquerDisrupted, LootboxGainedFromHarvester, ShardGained,
		ColonyRelocationComplete, ColonyRelocationDisrupted, ShardKeepRelocationComplete, ShardKeepRelocationDisrupted,
		OutpostConstructionComplete, OutpostConstructionDisrupted, ResourcesGainedFromAllianceMember, RebellionSuccess,
		YouHaveBeenForceRelocated, YouHaveBeenLiberated, ShardKeepLooted, StructureComplete,
	}

	public enum AllianceChangeReason { Joined, Kicked, Left }

	public enum StructureType { Headquarters, Barracks, Mine, Shipyard }

	public class FeedItem
	{
		public int feedItemID;
		/// <summary>
		/// For shared data classes such as ColonyPointFeedItemData, this type supplies the wording,
		/// so ShardGained reads "Shard gained at point 200."
		/// </summary>
		public FeedItemType type;
		public int creationTime;
		public FeedItemData data;
	}

	public class FeedItemData { }

	/// <summary>The point the colony stood on when the item was made.</summary>
	public class CachedColonyData
	{
		public int colonyPointID;
	}

	public class BattleFeedItemData : FeedItemData
	{
		/// <summary>
		/// battleID is -1 until it is set.
		/// </summary>
		public int battleID = -1;
		public bool isWon;
		public bool isSlaughtered;
		public int colonyID;
		public CachedColonyData cachedData;
	}

	public class AllianceApplicationFeedItemData : FeedItemData
	{
		public int requestingPlayerID;
		public int allianceID;
	}

	public class AllianceInvitationFeedItemData : FeedItemData
	{
		public int allianceID;
		public int invitingPlayerID;
	}

	public class PlayerJoinedAllianceFeedItemData : FeedItemData
	{
		/// <summary>
		/// When this is left unset it is Joined, the enum's zero member, so an item that gives only
		/// the player and alliance reads as "joined".
		/// </summary>
		public AllianceChangeReason allianceChangeReason;
		public int playerID;
		public int allianceID;
	}

	public class ColonyConqueredFeedItemData : FeedItemData
	{
		public int colonyID;
		public CachedColonyData cachedData;
	}

	public class ColonyPointFeedItemData : FeedItemData
	{
		public int colonyPointID;
	}

	public class ShardKeepLootedFeedItemData : FeedItemData
	{
		public int colonyPointID;
	}

	public class StructureCompleteFeedItemData : FeedItemData
	{
		public StructureType structureType;
	}
}
