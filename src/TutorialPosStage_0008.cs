/*
 * Keeps target 0 over stage holder 3, seen through the game camera; the holder list needs at least
 * four entries.
 */
using UnityEngine;

public class TutorialPosStage_0008 : TutorialPosBase
{
    Camera _gameCam;

    protected override void Init()
    {
        _gameCam = GetGameCamera();

        var list = MapHolderManagerBase<StageMapHolderManager>.GetHolderList();

        var dest = list[3];
        destList.Add(dest);
        paddingList.Add(Vector3.zero);
    }

    protected override void SetAllPos()
    {
        SetPos(_gameCam, 0);
    }
}
