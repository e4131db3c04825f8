/*
 * Holds inspector settings for a DOTween path tween: closed flag, duration up to 600, relative
 * points, path type, loop count and loop type. MakePlugVector3Path returns the editable points
 * array itself.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;

public class WaypointPath : MonoBehaviour {

    public bool isClosed;

    [Range(0.0f, 600.0f)]
    public float duration;

    public bool isRelative = true;
    public PathType pathType = PathType.CatmullRom;

    [Range(0, 999)]
    public int loopCount = 1;
    public LoopType loopType = LoopType.Yoyo;

    public Vector3[] points = new Vector3[2];
    public Vector3[] pathPointsInternal { get; private set; }
    public Vector3 relativeOffset { get; private set; }

    public Vector3[] MakePlugVector3Path()
    {
        return points;
    }

}
