/// <summary>
/// What the lobby server tells of a user: the user, its world and player there, and the cookie to
/// log in to that world.
/// </summary>
public class LoginData
{
	public int userID;
	public int worldID;
	public GameLogic.Player player;
	public string serverUrl;
	public bool hasWorld;
	public string worldCookie;
}
