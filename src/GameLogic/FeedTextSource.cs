/*
 * Turns a feed item into one display sentence. The switch matches on the data's runtime class.
 * Data classes shared by several types get their wording from Describe, which splits the enum name
 * into words. Player and alliance ids are looked up in WorldState.main, with fallback words when
 * they are not loaded.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GameLogic
{
	public static class FeedTextSource
	{
		/// <summary>One sentence per feed type, naming the players, alliances and places involved.</summary>
		public static string GetFeedItemText(FeedItem feedItem)
		{
			switch (feedItem.data)
			{
				case BattleFeedItemData battle:
					// For example, isWon true at colony 20 without a slaughter gives "You won a
					// battle at colony 20."
					return string.Format("You {0} a battle at colony {1}{2}.", battle.isWon ? "won" : "lost", battle.colonyID, battle.isSlaughtered ? " in a slaughter" : "");
				case AllianceApplicationFeedItemData application:
					return PlayerName(application.requestingPlayerID) + " applied to join " + AllianceName(application.allianceID) + ".";
				case AllianceInvitationFeedItemData invitation:
					return PlayerName(invitation.invitingPlayerID) + " invited you to join " + AllianceName(invitation.allianceID) + ".";
				case PlayerJoinedAllianceFeedItemData change:
					// Any reason other than Joined or Kicked reads as "left".
					var verb = change.allianceChangeReason == AllianceChangeReason.Joined ? " joined " : change.allianceChangeReason == AllianceChangeReason.Kicked ? " was kicked from " : " left ";
					return PlayerName(change.playerID) + verb + AllianceName(change.allianceID) + ".";
				case ColonyConqueredFeedItemData conquest:
					return Describe(feedItem.type) + " at colony " + conquest.colonyID + ".";
				case ColonyPointFeedItemData point:
					return Describe(feedItem.type) + " at point " + point.colonyPointID + ".";
				case ShardKeepLootedFeedItemData looted:
					return Describe(feedItem.type) + " at point " + looted.colonyPointID + ".";
				case StructureCompleteFeedItemData structure:
					return "Your " + structure.structureType + " is complete.";
			}
			// Data of the base FeedItemData class, or null data, matches no case and gets only the
			// type's words with a full stop.
			return Describe(feedItem.type) + ".";
		}

		/// <summary>ColonyRelocationComplete gives "Colony relocation complete".</summary>
		static string Describe(FeedItemType type)
		{
			// A space goes before every capital except the first character, then everything is
			// lowercased: ShardKeepLooted becomes "shard keep looted", and the next line makes it
			// "Shard keep looted".
			var words = Regex.Replace(type.ToString(), "(?<!^)([A-Z])", " $1").ToLower();
			return char.ToUpper(words[0]) + words.Substring(1);
		}

		static string PlayerName(int playerID)
		{
			// A player who is not loaded reads as "A player"; a loaded one gets the tagged display
			// name.
			var player = WorldState.main.players.GetValueOrDefault(playerID, null);
			return player != null ? PlayerTextSource.GetLongDisplayName(player, true) : "A player";
		}

		static string AllianceName(int allianceID)
		{
			var alliance = WorldState.main.alliances.GetValueOrDefault(allianceID, null);
			return alliance != null ? alliance.name : "an alliance";
		}
	}
}
