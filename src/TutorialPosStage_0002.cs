/*
 * Index 0 follows the nav_home object through the UI camera. Indices 1 and 2 both follow the one
 * GachaBtn object through the game camera, so those two targets land on the same point. Every tag
 * must be found when Init runs in Awake.
 */
using UnityEngine;

public class TutorialPosStage_0002 : TutorialPosBase
{
    Camera _gameCam, _uiCam;

    protected override void Init()
    {
        _gameCam = GetGameCamera();
        _uiCam = GetUICamera();

        // ホーム画面ボタン（ガチャハウスのとびらのボタン）
        var destObj = GameObject.FindGameObjectWithTag("nav_home");
        destList.Add(destObj.transform);
        paddingList.Add(Vector3.zero);


        // Top1 ガチャリンク（ガチャボタンから）
        var obj = GameObject.FindGameObjectWithTag("GachaBtn");

        var top1Dest = obj;
        destList.Add(top1Dest.transform);
        paddingList.Add(Vector3.zero);


        // Top2 ガチャレバー（ガチャボタンと一緒）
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
