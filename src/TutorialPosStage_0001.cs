/*
 * Keeps target 0 over stage holder 1, seen through the game camera; the holder list needs at least
 * two entries.
 */
using UnityEngine;

public class TutorialPosStage_0001 : TutorialPosBase
{

    Camera _gameCam;

    protected override void Init()
    {
        _gameCam = GetGameCamera();

        var list = MapHolderManagerBase<StageMapHolderManager>.GetHolderList();

        var dest = list[1];
        destList.Add(dest);
        paddingList.Add(Vector3.zero);
    }

    protected override void SetAllPos()
    {
        SetPos(_gameCam, 0);
    }
}
