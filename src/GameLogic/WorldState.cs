/*
 * Holds the client's copy of the world in dictionaries keyed by id, reachable through the static
 * main. Load replaces the profile and the object tables but keeps feed items and messages, then
 * raises FinishedLoadingWorldState. AddOrUpdateFeedItem and AddOrUpdateMessage store an entry by
 * its id, then raise the Added event for an id not seen before and the Modified event otherwise.
 */
using System;
using System.Collections.Generic;

namespace GameLogic
{
	public class Profile
	{
		public Player player;
	}

	/// <summary>
	/// The client's copy of the world. main is there from the start; loading fills it.
	/// </summary>
	public class WorldState
	{
		public static WorldState main = new WorldState();

		public Profile profile = new Profile();
		public Dictionary<int, Player> players = new Dictionary<int, Player>();
		public Dictionary<int, Colony> colonies = new Dictionary<int, Colony>();
		public Dictionary<int, Alliance> alliances = new Dictionary<int, Alliance>();
		public Dictionary<int, GridPoint> gridPoints = new Dictionary<int, GridPoint>();
		public Dictionary<int, FeedItem> feedItems = new Dictionary<int, FeedItem>();
		public Dictionary<int, Message> messages = new Dictionary<int, Message>();

		public event Action<Message> AddedMessage, ModifiedMessage;
		public event Action<FeedItem> AddedFeedItem, ModifiedFeedItem;
		public event Action<WorldState> FinishedLoadingWorldState;

		public void NotifyFeedItemChanged(FeedItem feedItem)
		{
			ModifiedFeedItem?.Invoke(feedItem);
		}

		/// <summary>Takes a loaded world's objects and profile, then raises FinishedLoadingWorldState.</summary>
		public void Load(WorldState loaded)
		{
			// These are reference assignments, so this state and the loaded one share the same
			// dictionaries afterwards.
			profile = loaded.profile;
			players = loaded.players;
			colonies = loaded.colonies;
			alliances = loaded.alliances;
			gridPoints = loaded.gridPoints;
			FinishedLoadingWorldState?.Invoke(this);
		}

		public void AddOrUpdateFeedItem(FeedItem feedItem)
		{
			// Newness is checked before the store, because the key exists once it is stored; a
			// second item with id 3 raises ModifiedFeedItem.
			var isNew = !feedItems.ContainsKey(feedItem.feedItemID);
			feedItems[feedItem.feedItemID] = feedItem;
			(isNew ? AddedFeedItem : ModifiedFeedItem)?.Invoke(feedItem);
		}

		public void AddOrUpdateMessage(Message message)
		{
			var isNew = !messages.ContainsKey(message.messageID);
			messages[message.messageID] = message;
			(isNew ? AddedMessage : ModifiedMessage)?.Invoke(message);
		}

		/// <summary>
		/// Objects of any other type are ignored.
		/// </summary>
		public void AddWorldObject(object worldObject)
		{
			if (worldObject is Player player)
				players[player.playerID] = player;
			else if (worldObject is Colony colony)
				colonies[colony.colonyID] = colony;
			else if (worldObject is GridPoint gridPoint)
				gridPoints[gridPoint.gridPointID] = gridPoint;
		}
	}
}
