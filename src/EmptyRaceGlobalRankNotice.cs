using UnityEngine;

public class EmptyRaceGlobalRankNotice : MonoBehaviour
{
	//-------------------------- Field ---------------------------------------
	[SerializeField] private GameObject root;

	//-------------------------- Init ---------------------------------------
	public void Init( bool _empty )
	{
		root.SetActive( false );

		// 친구 로그인 + 전체 랭킹이 없을 경우 이벤트 배너
		if( SocialPlatformManager.isFriendLoggedIn && _empty )
		{
			root.SetActive( true );
		}
	}
}
