/*
 * Shows a banner when the player is signed in to the friends platform and has no rank of their
 * own, and passes clicks to the caller's callback.
 */
using UnityEngine;

public class EmptyMyRecordNotice : MonoBehaviour
{
	[SerializeField]
	private GameObject root;
	[SerializeField]
	private UIButton btn;

	private System.Action onClick = () => { };
	
	//-------------------------- Init ---------------------------------------
	public void Init(bool _emptyMyRank, System.Action _onClick )
	{
		root.SetActive( false );

		// 친구 로그인 + 내 순위가 없을 경우 이벤트 배너
		if( SocialPlatformManager.isFriendLoggedIn && _emptyMyRank )
		{
			root.SetActive( true );
			// The callback is stored only when the banner is shown; otherwise the earlier callback
			// or the no-op stays.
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
