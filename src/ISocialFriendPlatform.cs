using System;
using System.Collections.Generic;

/// <summary>
/// Extends the base social platform with a friend list and messages to other players, each call
/// reporting its result through a bool callback.
/// </summary>
public interface ISocialFriendPlatform : ISocialPlatform
{
    List<string> friends { get; }

    void GetFriends(Action<bool> _onComplete);
    void SendMessage_Invite(string[] _pid, Action<bool> _onComplete);
    void SendMessage_SendBattery(string[] _pid, Action<bool> _onComplete);
    void SendMessage_RequestBattery(string[] _pid, Action<bool> _onComplete);
    /// <summary>
    /// Unlike the other send methods, this takes one player id plus a turn number.
    /// </summary>
    void SendMessage_SendRaceMessage(string _pid, int _turn, Action<bool> _onComplete);
}
