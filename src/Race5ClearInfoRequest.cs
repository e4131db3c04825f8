/*
 * Sends the race-5 result form with the same fields as the race-2 request plus coins. The ranks
 * string is built from the stage's ghosts in their stored order, without sorting. The loading
 * popup is opened here and not closed by this method.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class Race5ClearInfoRequest {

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
		// Coins collected in the run are sent only in this race-5 form.
		request.Add( "coin",	Game.result.coin );
		
		request.Add( "raceType", (int) G.LOBBY_RAC.stage.type );
		request.Add( "rank",	Game.result.rank );
		request.Add( "ranks",	GetRankResult_race5() );
		
        
		if ( Game.result.ghost.IsNullOrEmpty() == false ) {
			string filename = Path.GetRandomFileName().Substring( 0, 6 ).ToUpper() + ".txt";
			request.form.AddBinaryData( "ghost", Game.result.ghost, filename, "text/plain" );
		}
		
		request.Add( "lc", Game.result.logCount );
		request.form.AddField( "al", Game.result.actionLog );
		
		RequestUtil.Api( "GAME_RACE5_RESULT", request.ToForm(), _onSuccess, _onError );
	}
	#endregion

	#region Private Methods    
	private static string GetRankResult_race5() {
		List<string> list = new List<string>();
		
		int ghostIndex = 0;
		int ghostMaxPlayer = G.LOBBY_RAC.stage.ghostMax + 1;
		// Example: with ghostMax 5 and player rank 6, positions 1 to 5 take ghosts 0 to 4 in list
		// order and position 6 is the player.
		for ( int i = 0; i < 6; i++ ) {
			
			int number = i + 1;
			if ( number > ghostMaxPlayer )
				continue;
			
			// 본인이면,
			if ( number == Game.result.rank ) {
				list.Add( string.Format( "{0},{1},{2:0.000},{3}", G.ME.uid, 1, Game.result.time, "-" ) );
			}
			// 고스트면,
			else {
				// ghostIndex counts positions already given to ghosts; once the ghost list runs
				// out, the remaining positions are left out.
				if ( ghostIndex < G.LOBBY_RAC.stage.ghostUsers.Count ) {
					DUserGhost ghost = G.LOBBY_RAC.stage.ghostUsers[ghostIndex];
					list.Add( string.Format( "{0},{1},{2:0.000},{3}", ghost.uid, ghost.finished ? 1 : 0, ghost.time, ghost.filename ) );
				}
				ghostIndex++;
			}
        }
        
		// Entries are joined with "|", each as uid, clear flag, time with three decimals, and file
		// name.
		return list.ToArray().Join( "|" );
	}
	#endregion
}
