/*
 * Index 0 follows the nav_race object through the UI camera. Indices 1 and 2 both follow the one
 * RaceBtn object through the game camera, so those two targets land on the same point. Every tag
 * must be found when Init runs in Awake.
 */
using UnityEngine;

public class TutorialPosStage_0003 : TutorialPosBase
{
    Camera _gameCam, _uiCam;

    protected override void Init()
    {
        _gameCam = GetGameCamera();
        _uiCam = GetUICamera();

        // レースメニューボタン（フラッグのボタンから）
        var destObj = GameObject.FindGameObjectWithTag("nav_race");
        destList.Add(destObj.transform);
        paddingList.Add(Vector3.zero);

        // Top1 コースリンク（レーシングボタンから）
        var obj = GameObject.FindGameObjectWithTag("RaceBtn");

        var top1Dest = obj;
        destList.Add(top1Dest.transform);
        paddingList.Add(Vector3.zero);

        // Top2 開始リンク（レーシングボタンと一緒）
        var top2Dest = obj;
        destList.Add(top2Dest.transform);
        paddingList.Add(Vector3.zero);
    }

    protected override void SetAllPos()
    {
        SetPos(_uiCam, 0);
        SetPos(_gameCam, 1);
        SetPos(_gameCam, 2);
    }
}
