using UnityEngine;

/// <summary>
/// 서서버에서 전달되는 공지 종류.
/// </summary>
public enum TYPE_NOTICE
{
	notice = 1,
	events = 2
}
