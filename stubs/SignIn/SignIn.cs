// Stand-ins for the Facebook SDK and the platform's game services, which are not rebuilt here: each
// signs in to the account the device holds (set by the host), and fails with none. Replies come on
// the next frame step.
using System;
using UnityEngine;

public static class FaceBookHelper
{
	// *host*: the Facebook account on this device, null for none.
	public static string deviceAccount;
	public static string UserID { get; private set; }

	public static void Login(Action<bool> callback)
	{
		var success = (UserID = deviceAccount) != null;
		Engine.Later(() => callback(success));
	}

	public static void Logout() { UserID = null; }
}

public class SocialService
{
	public static SocialService instance = new SocialService();
	// *host*: the game services account on this device, null for none.
	public string deviceAccount;
	public string UserId { get; private set; }

	public void Authenticate(Action<bool> callback)
	{
		var success = (UserId = deviceAccount) != null;
		Engine.Later(() => callback(success));
	}

	public void LogOut() { UserId = null; }
}

namespace Analytics
{
	// Stand-in for the analytics service: logs the event.
	public static class AnalyticsEventsHelper
	{
		public static void SendExternalLoginEvent() { Debug.Log("Analytics: external login"); }
	}
}
