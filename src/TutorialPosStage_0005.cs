/*
 * Index 0 follows nav_home through the UI camera and index 1 the GachaBtn object through the game
 * camera; both tags must be found when Init runs in Awake.
 */
using UnityEngine;

public class TutorialPosStage_0005 : TutorialPosBase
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


        // ガチャリンク（ガチャボタンから）
        var destObj2 = GameObject.FindGameObjectWithTag("GachaBtn");

        var dest1 = destObj2;
        destList.Add(dest1.transform);
        paddingList.Add(Vector3.zero);

    }

    protected override void SetAllPos()
    {
        SetPos(_uiCam, 0);
        SetPos(_gameCam, 1);
    }
}
