using ExternalLogin;

namespace Prinovio.Platform
{
	public static class PlatformHelper
	{
		/// <summary>The game services of the platform the build targets.</summary>
#if UNITY_IOS
		public static LoginTokenType GameServicesPlatform { get { return LoginTokenType.GameCenter; } }
#else
		public static LoginTokenType GameServicesPlatform { get { return LoginTokenType.GooglePlay; } }
#endif
	}
}
