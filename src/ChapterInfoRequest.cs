/*
 * Sends the lobby chapter and crazy-chapter requests and, on success, writes the response into
 * global lobby, visit, event, friend, promotion and league state before calling the caller's
 * callback with the adventure and crazy maps. Callbacks are stored in fields, so a new request
 * replaces the pending callbacks of its kind, and both requests share one failure callback that
 * OnError invokes for any error.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterInfoRequest {

	/// <summary>
	/// Kept so a successful chapter response can record it as the last entered chapter.
	/// </summary>
	private int advChapterID;

	/// <summary>
	/// No-op defaults let Invoke run even if no request has set a callback.
	/// </summary>
	private System.Action<DMap , DMap> onSuccess_RequestChapterInfo = ( _stageMap , _crazyMap ) => { };
	private System.Action<DMap> onSuccess_RequestCrazyInfo = _crazyMap => { };
	private System.Action onFail = () => { };

	public void RequestInfo( int _advChapterID , int _crazyChapterID , System.Action<DMap , DMap> _onSuccess , System.Action _onFail ) {
		advChapterID = _advChapterID;
		onSuccess_RequestChapterInfo = _onSuccess;
		onFail = _onFail;

		DRequestParam reqParam = new DRequestParam();
		reqParam.Add( "chapter" , _advChapterID );
		reqParam.Add( "crazy" , _crazyChapterID );

		// With no friends loaded, the fall flag is sent instead of a friend id list.
		if ( G.FRIENDS.users.IsNullOrEmpty() ) {
			reqParam.Add( "fall" , "1" );
		} else {
			reqParam.Add( "friend" , G.FRIENDS.GetFriendIdListForUpdate() );
		}

		// Only installed promotion apps not yet marked are reported, joined with '|'; e.g. two
		// such apps a and b give apps=a|b.
		if ( PromotionControl.hasData ) {
			var promotions = PromotionControl.GetAll( PromotionReward.Install );
			if ( !promotions.IsNullOrEmpty() ) {
				var appIdList = new List<string>();
				foreach ( var promotionInfo in promotions ) {
					if ( !PromotionControl.IsMarked( promotionInfo.appId ) && PromotionControl.IsInstalled( promotionInfo ) ) {
						appIdList.Add( promotionInfo.appId );
					}
				}

				if ( !appIdList.IsNullOrEmpty() ) {
					reqParam.Add( "apps" , appIdList.ToArray().Join( "|" ) );
				}
			}
		}

		RequestUtil.Api( "LOBBY_CHAPTER" , reqParam.ToForm() , OnSuccess_ChapterInfoRequest , OnError );
	}

	public void RequestCrazyInfo( int _chapterID , System.Action<DMap> _onSuccess , System.Action _onFail ) {
		onSuccess_RequestCrazyInfo = _onSuccess;
		onFail = _onFail;

		DRequestParam reqParam = new DRequestParam();
		reqParam.Add( "crazy" , _chapterID );

		RequestUtil.Api( "LOBBY_CRAZY" , reqParam.ToForm() , OnSuccess_CrazyInfoRequest , OnError );
	}

	private void OnSuccess_ChapterInfoRequest( Dictionary<string , object> _json ) {
		G.LOBBY_ADV.UpdateByJson( _json[ "adv" ] as Dictionary<string , object> );
		G.LOBBY_CRA.UpdateByJson( _json[ "cra" ] as Dictionary<string , object> );
		G.LOBBY_RAC.UpdateByJson( _json[ "rac" ] as Dictionary<string , object> );

		G.VISIT.UpdateByJson( _json[ "visit" ] as Dictionary<string , object> );
		G.EVENT.isOpened = _json[ "hasEvent" ].ToString() == "1";

		// Without cpr, promotionRewards is cleared to null rather than an empty list.
		if ( _json.Has( "cpr" ) ) {
			G.promotionRewards = new List<DPromotionReward>();
			foreach ( var reward in _json[ "cpr" ] as List<object> ) {
				G.promotionRewards.Add( new DPromotionReward( reward as Dictionary<string , object> ) );
			}
		} else {
			G.promotionRewards = null;
		}

		if ( _json.Has( "friends" ) ) {
			foreach ( var user in _json[ "friends" ] as List<object> ) {
				G.FRIENDS.AddByServer( user as Dictionary<string , object> );
			}
		}
		if ( _json.Has( "invited" ) ) {
			foreach ( var user in _json[ "invited" ] as List<object> ) {
				G.FRIENDS.UpdateInvitedUser( user as Dictionary<string , object> );
			}
		}

		if ( _json.Has( "rewardLeague" ) ) {
			var rac = _json[ "rewardLeague" ] as Dictionary<string , object>;

			// If the player plays league and new is 1, a stored restart week different from the
			// current week resets the opened flag, and leagueRestart is set true only while that
			// flag is false; any other case clears leagueRestart.
			if ( rac.Has( "new" ) ) {
				int newLeague = int.Parse( rac[ "new" ].ToString() );
				if ( UserStorage.Game.leaguePlay && newLeague == 1 ) {
					if ( G.LOBBY_RAC.week != UserStorage.Game.leagueRestartWeek ) {
						UserStorage.Game.leagueRestartOpen = false;
					}

					var show = UserStorage.Game.leagueRestartOpen;
					if ( !show ) {
						G.leagueRestart = true;
					}
				}
				else {
					G.leagueRestart = false;
				}
			}
			if ( rac.Has( "reward" ) ) {
				if ( G.LOBBY_RAC.week != UserStorage.Game.leagueRewardWeek ) {
					UserStorage.Game.leagueRewardOpen = false;
				}
					
				if ( UserStorage.Game.leaguePlay && !UserStorage.Game.leagueRewardOpen ) {
					G.leagueRewardOpen = true;

					// reward is score|rank|rewardId; e.g. 1200|3|5 sets score 1200, rank 3 and
					// looks up reward 5, while a rewardId of 0 gives null.
					string[] reward = rac[ "reward" ].ToString().Split( '|' );
					G.prevLeagueScore = int.Parse( reward[ 0 ] );
					G.prevLeagueRank = int.Parse( reward[ 1 ] );
					var rewardId = int.Parse( reward[ 2 ] );
					G.prevLeagueReward = rewardId > 0 ? Singleton<TableRaceReward>.instance.GetInfo( rewardId ) : null;
				}
				else {
					G.leagueRewardOpen = false;
				}
			}
		}

		// && binds tighter than ||, so the list is rebuilt when no chapter ids are stored and
		// progress exists, or when stage 12 is cleared and tutorial is empty.
		if ( G.ME.finalClearedStageId > 0 && UserStorage.Game.openedChapterIds.IsNullOrEmpty() ||
				( G.LOBBY_ADV.openedChapterId > 1 && UserStorage.Game.openedChapterIds.IsNullOrEmpty() ) ||
				( G.ME.finalClearedStageId >= 12 && UserStorage.Game.tutorial.IsNullOrEmpty() ) ) {

			var openedChapterIds = new List<int>();
			// Fills ids 0 to openedChapterId - 1; e.g. openedChapterId 3 stores [0, 1, 2].
			for ( var i = 0; i < G.LOBBY_ADV.openedChapterId; i++ ) {
				openedChapterIds.Add( i );
			}
			UserStorage.Game.openedChapterIds = openedChapterIds.ToArray();
		}


		UserStorage.Game.lastEnteredChapterId = advChapterID;

		onSuccess_RequestChapterInfo.Invoke( G.LOBBY_ADV.map , G.LOBBY_CRA.map );
	}

	private void OnSuccess_CrazyInfoRequest( Dictionary<string , object> _json ) {
		G.LOBBY_CRA.UpdateByJson( _json[ "cra" ] as Dictionary<string , object> );

		onSuccess_RequestCrazyInfo.Invoke( G.LOBBY_CRA.map );
	}
	private void OnError( TYPE_ERROR_MSG _type ) {
		onFail.Invoke();
	}
}
