/*
 * Seven targets: index 0 follows nav_crazy through the UI camera, and the rest use the game
 * camera. Indices 1 to 4 follow the first four crazy map holders, 5 the CrazyRewardBox object and
 * 6 the character from LobbyCrazyMgr.
 */
using UnityEngine;

public class TutorialPosStage_0004 : TutorialPosBase
{
    Camera _gameCam, _uiCam;

    protected override void Init()
    {
        _gameCam = GetGameCamera();
        _uiCam = GetUICamera();

        // クレイジーメニューボタン（まけみちゃんのボタンから）
        var destObj = GameObject.FindGameObjectWithTag("nav_crazy");
        destList.Add(destObj.transform);
        paddingList.Add(Vector3.zero);


        //ハコから４つとる
        var list = MapHolderManagerBase<CrazyMapHolderManager>.GetHolderList();

        // Takes holders 0 to 3 in list order, so the list needs at least four entries.
        for (int i = 0; i < 4; i++)
        {
            var dest1 = list[i];
            destList.Add(dest1.transform);
            paddingList.Add(Vector3.zero);
        }


        //ランキング
        var dest2 = GameObject.FindGameObjectWithTag("CrazyRewardBox");
        destList.Add(dest2.transform);
        paddingList.Add(Vector3.zero);

        //キャラ
        var dest3 = LobbyCrazyMgr.GetCharacter();
        destList.Add(dest3.transform);
        paddingList.Add(Vector3.zero);
    }

    protected override void SetAllPos()
    {
        SetPos(_uiCam, 0);
        SetPos(_gameCam, 1);
        SetPos(_gameCam, 2);
        SetPos(_gameCam, 3);
        SetPos(_gameCam, 4);
        SetPos(_gameCam, 5);
        SetPos(_gameCam, 6);
    }
}
