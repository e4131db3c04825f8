using UnityEngine;

/// <summary>
/// 로그인 종류.
/// </summary>
public enum TYPE_LOGIN_STATUS
{
	login             = 0,
	banEnd            = 1,
	unregistCancel    = 2,
	sanctionEnd       = 3,
	sleepCancel       = 4,
}
