using System;

/// <summary>
/// Adds achievements and leaderboards to the base social platform, with each call reporting success
/// through a bool callback.
/// </summary>
public interface ISocialGamePlatform : ISocialPlatform
{

    /// <summary>
    /// Receives the previous, current and total steps together.
    /// </summary>
    void UpdateAchievement(string _achievementID, float _prevStep, float curStep, float _totalStep, Action<bool> _onComplete);


    void SetScore(LeaderboardType _leaderboardType, int _score, Action<bool> _onComplete);


    void ShowAchievements(Action<bool> _onComplete);


    void ShowLeaderboard(Action<bool> _onComplete);
}
