/*
 * Delegate that reports progress on an id and returns success as a bool through a callback.
 */
using System;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
