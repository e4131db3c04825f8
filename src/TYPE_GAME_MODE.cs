using UnityEngine;

// constName: GameMode
// title: 게임 모드
// description: 게임 모드
public enum TYPE_GAME_MODE
{
    tutorial = 0,//":튜토리얼",
    adventure = 11,//":어드벤쳐",
    adventureBoss = 12,//":어드벤쳐",
    crazy = 21,//":미친마블",
    race = 31,//":레이스",
    raceReplay = 32,//":질투의유령",
    freeDrive = 99,// a drive with no pet; no scene starts it
}
