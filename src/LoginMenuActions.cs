/*
 * Builds the two-entry login menu from the saved login flags. The first entry is for the
 * platform's game services and the second for Facebook; each offers log-out while
 * LoginPersistentData says that login is active, and log-in otherwise. The callbacks are passed
 * in, so the menu only picks between them.
 */
using System;
using System.Collections.Generic;
using ExternalLogin;
using Prinovio.Platform;

public static class LoginMenuActions
{
	/// <summary>For game services and for Facebook: log in while logged out, log out while logged in.</summary>
	public static List<MenuAction> GetLoginActions(Action nativeLogin, Action nativeLogout, Action facebookLogin, Action facebookLogout)
	{
		return new List<MenuAction>
		{
			LoginPersistentData.IsLoggedIn(PlatformHelper.GameServicesPlatform)
				? new MenuAction { title = "Log out from game services", callback = nativeLogout }
				: new MenuAction { title = "Log in with game services", callback = nativeLogin },
			LoginPersistentData.IsLoggedIn(LoginTokenType.Facebook)
				? new MenuAction { title = "Log out from Facebook", callback = facebookLogout }
				: new MenuAction { title = "Log in with Facebook", callback = facebookLogin },
		};
	}
}
