// Stand-in for Google Play Games' PlayGamesPlatform: signs in as the local test user (StandIn.LocalUser), sign-out works, achievement progress and scores are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class User : ILocalUser
		{
			public string userName { get; set; }
			public string id { get; set; }
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> _callback) => Instance.Authenticate(this, _callback);
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100;
		}

		static PlayGamesPlatform instance;
		readonly User user = new User();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

		public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

		public static bool DebugLogEnabled
		{
			get => OurUtils.Logger.DebugLogEnabled;
			set => OurUtils.Logger.DebugLogEnabled = value;
		}

		// Makes this the platform behind UnityEngine.Social
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser => user;

		/// <summary>
		/// Sign-in succeeds at once without any prompt, unlike the real platform, whose Google
		/// sign-in can fail or be cancelled.
		/// </summary>
		public void Authenticate(ILocalUser _user, Action<bool> _callback)
		{
			user.id = StandIn.LocalUser.Id;
			user.userName = StandIn.LocalUser.Name;
			user.authenticated = true;
			OurUtils.Logger.d("signed in as " + user.id);
			_callback?.Invoke(true);
		}

		public void SignOut()
		{
			user.authenticated = false;
			user.id = user.userName = null;
			OurUtils.Logger.d("signed out");
		}

		public void ReportProgress(string _achievementID, double _progress, Action<bool> _callback)
		{
			if (user.authenticated)
			{
				if (!achievements.TryGetValue(_achievementID, out var a)) achievements[_achievementID] = a = new Achievement { id = _achievementID };
				a.percentCompleted = Math.Max(a.percentCompleted, _progress);
			}
			_callback?.Invoke(user.authenticated);
		}

		public void ReportScore(long _score, string _board, Action<bool> _callback)
		{
			if (user.authenticated && (!bestScores.TryGetValue(_board, out long best) || _score > best)) bestScores[_board] = _score;
			_callback?.Invoke(user.authenticated);
		}

		/// <summary>
		/// Only achievements reported this session are returned; the real platform loads every
		/// achievement defined for the game.
		/// </summary>
		public void LoadAchievements(Action<IAchievement[]> _callback) => _callback?.Invoke(new List<IAchievement>(achievements.Values).ToArray());
		/// <summary>
		/// Neither UI opens here; these only log, and only when DebugLogEnabled is set.
		/// </summary>
		public void ShowAchievementsUI() => OurUtils.Logger.d("achievements UI: " + achievements.Count + " reported");
		public void ShowLeaderboardUI() => OurUtils.Logger.d("leaderboard UI: " + string.Join(", ", bestScores));
	}
}

namespace GooglePlayGames.OurUtils
{
	public static class Logger
	{
		public static bool DebugLogEnabled { get; set; }

		public static void d(string _msg)
		{
			if (DebugLogEnabled) Debug.Log("[Play Games Plugin] " + _msg);
		}
	}
}
