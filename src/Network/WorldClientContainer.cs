using System;

namespace Network
{
	public class WorldClientContainer : Singleton<WorldClientContainer>
	{
		public WorldClient client = new WorldClient();
		public int userID;
		public int worldID;

		/// <summary>World timestamps are Unix seconds; this gives local time.</summary>
		public DateTime ConvertWorldTimestampToDate(int timestamp)
		{
			return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
		}
	}
}
