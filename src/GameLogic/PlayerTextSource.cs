namespace GameLogic
{
	public static class PlayerTextSource
	{
		/// <summary>"[TAG] name" with the tag when asked for and the player is in an alliance.</summary>
		public static string GetLongDisplayName(Player player, bool withTag)
		{
			var alliance = GameLogicLookupHelpers.GetAlliance(player);
			return withTag && alliance != null ? "[" + alliance.tag + "] " + player.name : player.name;
		}
	}
}
