// Local test user that the sign-in stand-ins (Facebook, Google Play Games) answer as.
using System;

namespace StandIn
{
	internal static class LocalUser
	{
		// Id from env STANDIN_SOCIAL_USER (default "local-test-user"); name from env STANDIN_SOCIAL_NAME (default: the id)
		public static string Id => Env("STANDIN_SOCIAL_USER", "local-test-user");
		public static string Name => Env("STANDIN_SOCIAL_NAME", Id);

		static string Env(string _key, string _default)
		{
			var v = Environment.GetEnvironmentVariable(_key);
			return string.IsNullOrEmpty(v) ? _default : v;
		}
	}
}
