using UnityEngine;

namespace ExternalLogin
{
	/// <summary>The values are sent to the lobby server.</summary>
	public enum LoginTokenType { Facebook = 1, GooglePlay = 2, GameCenter = 3 }

	/// <summary>
	/// Whether this device is logged in to each external login, and whether it linked that login to
	/// the current user, kept in PlayerPrefs.
	/// </summary>
	public static class LoginPersistentData
	{
		public static void SetLoggedInTrue(LoginTokenType type, string id)
		{
			PlayerPrefs.SetInt("LoggedIn" + type, 1);
			PlayerPrefs.SetString("LoginID" + type, id);
		}

		public static void SetLoggedInFalse(LoginTokenType type)
		{
			PlayerPrefs.SetInt("LoggedIn" + type, 0);
		}

		public static bool IsLoggedIn(LoginTokenType type)
		{
			return PlayerPrefs.GetInt("LoggedIn" + type) == 1;
		}

		public static bool IsAssociatedToCurrentUser(LoginTokenType type)
		{
			return PlayerPrefs.GetInt("Associated" + type) == 1;
		}

		public static void SetAssociatedToCurrentUser(LoginTokenType type, bool associated)
		{
			PlayerPrefs.SetInt("Associated" + type, associated ? 1 : 0);
		}
	}
}
