// Stands in for UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces; the default platform signs in a local user.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}
	public interface ILocalUser : IUserProfile
	{
		void Authenticate(Action<bool> _callback);
		bool authenticated { get; }
	}
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser _user, Action<bool> _callback);
		void ReportProgress(string _achievementID, double _progress, Action<bool> _callback);
		void ReportScore(long _score, string _board, Action<bool> _callback);
		void LoadAchievements(Action<IAchievement[]> _callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The engine's default platform: a local user, achievements and scores kept in memory.
	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public string userName => "Local User";
			public string id => "local";
			public bool authenticated { get; set; }
			public void Authenticate(Action<bool> _callback) => Social.Active.Authenticate(this, _callback);
		}
		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed => percentCompleted >= 100;
		}
		readonly User user = new User();
		readonly System.Collections.Generic.Dictionary<string, Achievement> achievements = new System.Collections.Generic.Dictionary<string, Achievement>();
		public ILocalUser localUser => user;
		public void Authenticate(ILocalUser _user, Action<bool> _callback) { user.authenticated = true; _callback?.Invoke(true); }
		public void ReportProgress(string _id, double _progress, Action<bool> _callback)
		{
			if (!achievements.TryGetValue(_id, out var a)) achievements[_id] = a = new Achievement { id = _id };
			a.percentCompleted = Math.Max(a.percentCompleted, _progress);
			_callback?.Invoke(user.authenticated);
		}
		public void ReportScore(long _score, string _board, Action<bool> _callback) => _callback?.Invoke(user.authenticated);
		public void LoadAchievements(Action<IAchievement[]> _callback) => _callback?.Invoke(new System.Collections.Generic.List<IAchievement>(achievements.Values).ToArray());
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	/// <summary>
	/// Game Center is never reached here: the class is the in-memory Local platform, whereas
	/// Unity's version talks to Game Center on Apple devices.
	/// </summary>
	public class GameCenterPlatform : Local
	{
		/// <summary>
		/// Ignores the flag; in Unity it shows or hides the system banner when an achievement
		/// completes.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool _value) { }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();
		public static ILocalUser localUser => Active.localUser;
		public static void ReportProgress(string _achievementID, double _progress, Action<bool> _callback) => Active.ReportProgress(_achievementID, _progress, _callback);
		public static void ReportScore(long _score, string _board, Action<bool> _callback) => Active.ReportScore(_score, _board, _callback);
		public static void LoadAchievements(Action<IAchievement[]> _callback) => Active.LoadAchievements(_callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
	}
}
