using Network;
using UnityEngine;

/// <summary>
/// The game's start: enters the world the lobby gives this device, logs in to it and loads it.
/// </summary>
public class AlphaLobbyController : MonoBehaviour
{
	public static void HandleNewLoginData(LoginData loginData)
	{
		WorldClientContainer.instance.userID = loginData.userID;
		WorldClientContainer.instance.worldID = loginData.worldID;
	}

	void Start()
	{
		LobbyClientContainer.instance.client.EnterWorld(null, (success, error, loginData) =>
		{
			if (!success)
			{
				NewConfirmationDialogBuilder.ShowError("Error", "Unable to enter world: " + error, "OK");
				return;
			}
			HandleNewLoginData(loginData);
			WorldClientContainer.instance.client.Login(loginData.worldCookie, (loggedIn, loginError) =>
			{
				if (loggedIn)
					SceneSingleton<UI.ReloadWorldController>.main.ReloadWorld();
				else
					NewConfirmationDialogBuilder.ShowError("Error", "Unable to log in to the world: " + loginError, "OK");
			});
		});
	}
}
