/*
 * Shows a banner when the player is signed in to the friends platform and the caller reports an
 * empty friend ranking; a click runs the callback given to Init.
 */
using UnityEngine;

public class EmptyRaceSocialRankNotice : MonoBehaviour
{
	//-------------------------- Field ---------------------------------------
	[SerializeField] private GameObject root;
	[SerializeField] private UIButton btn;

	private System.Action onClick = () => { };

	//-------------------------- Init ---------------------------------------
	public void Init( bool _empty, System.Action _onClick )
	{
		root.SetActive( false );

		// 친구 로그인 + 친구 랭킹이 없을 경우 이벤트 배너
		if( SocialPlatformManager.isFriendLoggedIn && _empty )
		{
			root.SetActive( true );
			// The callback is replaced only when the banner is shown; a hidden banner keeps the
			// earlier one.
			onClick = _onClick;
			EventDelegate.Set( btn.onClick, OnClick_Btn );
		}
	}

	//------------------------ UI Event ---------------------------
	private void OnClick_Btn()
	{
		onClick();
	}
}
