// Stand-in for Unity's Social API (Google Play Games on the device): a plain stand-in of the sign-in service;
// the local user authenticates, and reports of progress and scores are logged and answered with success.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}

		static ILocalUser s_LocalUser = new LocalUser();

		public static ILocalUser localUser {
			get { return s_LocalUser; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social ReportProgress " + achievementID + " " + progress);
			callback(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social ReportScore " + board + " " + score);
			callback(true);
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social ShowLeaderboardUI");
		}

		internal static void Reset()
		{
			s_LocalUser = new LocalUser();
		}
	}
}
