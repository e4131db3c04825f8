public enum EVENT_GAME
{
    none = 0,
    block1 = 1,
    turn1 = 2,
    turn2 = 3,
    turn3 = 4,
    combo = 5,
    pause = 6,     // 기차, 열기구 스가지
    teleport = 7,  // 포탈
    jump1 = 8,     // sign jump1
    jumpX = 9,     // 2,3단 점프
    fever = 10,
    scoreGet = 12, // point
    coinGet = 13,  // coin
    obstacleHit = 14,
    obstacleCrash = 15,
    obstaclePress = 16,
    lap1 = 17,     // 로드 페스1
    lap2 = 18,     // 로드 페스2
    lap3 = 19,     // 로드 페스3
    end = 20,      // 스테이지 끝지점
}
