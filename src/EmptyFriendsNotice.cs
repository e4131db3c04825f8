/*
 * Shows an invite banner only when the player is signed in to the friends platform and has no
 * friends who play the game. A click calls the callback passed to Init.
 */
using UnityEngine;

public class EmptyFriendsNotice : MonoBehaviour
{
	//-------------------------- Field ---------------------------------------
	[SerializeField]
	private GameObject root;
	[SerializeField]
	private UIButton btnInvite;

	/// <summary>
	/// A no-op default, so a click before Init does nothing.
	/// </summary>
	private System.Action onClick_Invite = () => { };

	//-------------------------- Init ---------------------------------------
	public void Init( System.Action _onClick_Invite )
	{
		onClick_Invite = _onClick_Invite;

		// 친구 로그인 + 친구가 없을 경우 이벤트 배너
		if( SocialPlatformManager.isFriendLoggedIn && G.FRIENDS.GetGameUsers().Count == 0 )
		{
			root.SetActive( true );
			EventDelegate.Set( btnInvite.onClick, OnClick_Invite );
		}
		else
		{
			root.SetActive( false );
		}
	}

	private void Awake()
	{
		// Kept hidden until Init decides whether to show it.
		root.SetActive( false );
	}

	//------------------------ UI Event ---------------------------
	private void OnClick_Invite()
	{
		onClick_Invite();
	}
}
