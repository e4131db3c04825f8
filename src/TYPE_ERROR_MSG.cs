using UnityEngine;

/// <summary>
/// 에러 문자열 코드.
/// </summary>
public enum TYPE_ERROR_MSG
{
    none   = 0,
    offline, // 오프라인 
    maintenance, // 서버 점점
    server, // 서버 상태
    abusing, // 악성 유저(나쁜사람)
    unauthorized, // 잘못된 접근
    badRequest, // 잘못된 접근
    restart, //워드팩 다운로드
    store,   // 스토어 이용불가
    purchase,   // 구매실패
    reqTimeout, // 요청 타임 아웃
}
