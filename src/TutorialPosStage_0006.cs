/*
 * All three targets follow the same StageWorldBtn object through the game camera with zero
 * padding, so each is placed over the same screen point; the tag must exist when Init runs in
 * Awake.
 */
using UnityEngine;

public class TutorialPosStage_0006 : TutorialPosBase
{
    Camera _gameCam;

    protected override void Init()
    {
        _gameCam = GetGameCamera();


        var destObj = GameObject.FindGameObjectWithTag("StageWorldBtn");


        var dest1 = destObj;
        destList.Add(dest1.transform);
        paddingList.Add(Vector3.zero);


        var dest2 = destObj;
        destList.Add(dest2.transform);
        paddingList.Add(Vector3.zero);


        var dest3 = destObj;
        destList.Add(dest3.transform);
        paddingList.Add(Vector3.zero);


    }

    protected override void SetAllPos()
    {
        SetPos(_gameCam, 0);
        SetPos(_gameCam, 1);
        SetPos(_gameCam, 2);
    }
}
