using UnityEngine;

[System.Serializable]
public struct GameCameraSetting
{
    public float         fov;       // base FOV
    public float         fovLow;    // fall FOV
    public float         fovHigh;   // fall FOV
    public float         dist;
    public float         distRev;
    public float         distRatio; // 0:low 1: speed speed
    public float         lerp;      // cam move smooth
    public float         lerpRev;   // cam move smooth

}
