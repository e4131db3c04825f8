/*
 * Builds and sends the race-2 result form: run info, score, time formatted to three decimals, the
 * player's rank, a ranks string, an optional ghost file, and the action log. GetRankResult sorts a
 * copy of the stage's ghosts, finishers first and then by time. It then fills each rank position
 * up to ghostMax+1 with either the player or the next ghost. The loading popup is opened here and
 * not closed by this method.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class Race2ClearInfoRequest {
	
	#region Methods
	public static void Request( Action<Dictionary<string, object>> _onSuccess, Action<TYPE_ERROR_MSG> _onError ) {
		PopupControl.ToggleMiniLoadingPopup( true );
		
		DRequestParam request = new DRequestParam();
		
		request.Add( "tx",		Game.txData );
		request.Add( "pm",		(int) Game.gameMode );
		request.Add( "stage",	G.LOBBY_RAC.stage.id );
		request.Add( "car",		G.ME.car.pid );
		request.Add( "pet", 	G.ME.pet.pid );
        request.Add( "boost",   Game.usedBoost );
		
		request.Add( "score",	Game.result.score );
		request.Add( "time",	Game.result.time.ToString("0.000") );
		
		request.Add( "raceType", (int) G.LOBBY_RAC.stage.type );
		request.Add( "rank",	Game.result.rank );
		request.Add( "ranks",	GetRankResult() );
		
		if ( Game.result.ghost.IsNullOrEmpty() == false ) {
			// The first six characters of a random file name, uppercased, plus ".txt" name the
			// upload.
			string filename = Path.GetRandomFileName().Substring( 0, 6 ).ToUpper() + ".txt";
			request.form.AddBinaryData( "ghost", Game.result.ghost, filename, "text/plain" );
		}
		
		request.Add( "lc", Game.result.logCount );
		request.form.AddField( "al", Game.result.actionLog );
		
		RequestUtil.Api( "GAME_RACE2_RESULT", request.ToForm(), _onSuccess, _onError );
	}
	#endregion
	
	#region Private Methods
	/// <summary>
	/// Finishers sort before non-finishers. Otherwise ghosts are ordered by the time difference in
	/// milliseconds, rounded. Example: 12.3456 against 12.3450 gives 0.6, rounded to 1, so the
	/// second ghost sorts first.
	/// </summary>
	private static Comparison<DUserGhost> comparison = ( _a, _b ) => {
		// 골까지 도착
		if ( _a.finished != _b.finished ) {
			if ( _a.finished )
				return -1;
			if ( _b.finished )
				return 1;
		}
		
		// 시간으로 비교
		return UnityEngine.Mathf.RoundToInt( _a.time * 1000 - _b.time * 1000 );
	};
	
	// "UID,CLEAR,TIME,FILENAME|UID,CLEAR,TIME,FILENAME|UID,CLEAR,TIME,FILENAME"
	private static string GetRankResult() {
		// Copied so that sorting leaves the stage's own list order untouched.
		List<DUserGhost> ghosts = new List<DUserGhost>();
		for ( int i = 0; i < G.LOBBY_RAC.stage.ghostUsers.Count; i++ ) {
			ghosts.Add( G.LOBBY_RAC.stage.ghostUsers[i] );
		}
		
		ghosts.Sort( comparison );
		
		List<string> list = new List<string>();
		
		int ghostIndex = 0;
		int ghostMaxPlayer = G.LOBBY_RAC.stage.ghostMax + 1;
		// Example: with ghostMax 3 and player rank 2, positions 1 to 4 become ghost 0, the player,
		// ghost 1, ghost 2, and positions 5 and 6 are skipped.
		for ( int i = 0; i < 6; i++ ) {
			
			int number = i + 1;
			if ( number > ghostMaxPlayer )
				continue;

			// 본인이면,
			if ( number == Game.result.rank ) {
				// The player's entry always reports clear as 1 and "-" as its file name.
				list.Add( string.Format( "{0},{1},{2:0.000},{3}", G.ME.uid, 1, Game.result.time, "-" ) );
			}
			// 고스트면,
			else {
				if ( ghostIndex < ghosts.Count ) {
					DUserGhost ghost = ghosts[ghostIndex];
					list.Add( string.Format( "{0},{1},{2:0.000},{3}", ghost.uid, ghost.finished ? 1 : 0, ghost.time, ghost.filename ) );
				}
				// Advanced even when no ghost is left, so positions without a ghost are simply
				// left out of the string.
				ghostIndex++;
			}
        }
        
		return list.ToArray().Join( "|" );
	}
	#endregion
}
