/*
 * Hooks each platform supplies to the Play Games client: its configuration, player stats loaded
 * asynchronously with a status code, and a token client per player id with a reset flag.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
using UnityEngine;

namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		PlatformConfiguration CreatePlatformConfiguration();

		void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

		TokenClient CreateTokenClient(string playerId, bool reset);
	}
}
