/*
 * Lookups over WorldState.main, or over a given WorldState, that return null rather than throwing
 * when an id is not loaded: a player's alliance and home colony, an alliance's leader, and the
 * colony standing on a grid point. IsAllianceLeader and PlayerTextSource build on GetAlliance.
 */
using System.Collections.Generic;
using System.Linq;

namespace GameLogic
{
	public static class GameLogicLookupHelpers
	{
		public static Alliance GetAlliance(Player player)
		{
			// A player whose allianceID is the default -1 finds no alliance unless one is stored
			// under -1.
			return WorldState.main.alliances.GetValueOrDefault(player.allianceID, null);
		}

		public static bool IsAllianceLeader(Player player)
		{
			var alliance = GetAlliance(player);
			return alliance != null && alliance.leaderID == player.playerID;
		}

		public static Colony GetHomeColony(Player player)
		{
			return GetHomeColony(player, WorldState.main);
		}

		public static Colony GetHomeColony(Player player, WorldState worldState)
		{
			return worldState.colonies.GetValueOrDefault(player.homeColonyID, null);
		}

		public static Colony GetOccupyingColony(GridPoint gridPoint)
		{
			// A linear scan that returns the first colony on the point; with the example world,
			// grid point 200 gives colony 20.
			return WorldState.main.colonies.Values.FirstOrDefault(c => c.colonyPointID == gridPoint.gridPointID);
		}

		/// <summary>Null when the alliance has no leader or the leader is not loaded.</summary>
		public static Player GetLeader(Alliance alliance)
		{
			return WorldState.main.players.GetValueOrDefault(alliance.leaderID, null);
		}

		public static bool HasPlayer(WorldState worldState)
		{
			return worldState.profile.player != null;
		}
	}
}
