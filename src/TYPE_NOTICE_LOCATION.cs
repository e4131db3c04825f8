using UnityEngine;

/// <summary>
/// 서서버에서 전달되는 공지 위치.
/// </summary>
public enum TYPE_NOTICE_LOCATION
{
    none = 0,
    title,
    shop,
    enchant,
    gamePvp,
}
