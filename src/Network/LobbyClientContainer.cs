/*
 * Holds one shared LobbyClient, created with the container on first use.
 */
namespace Network
{
	public class LobbyClientContainer : Singleton<LobbyClientContainer>
	{
		public LobbyClient client = new LobbyClient();
	}
}
