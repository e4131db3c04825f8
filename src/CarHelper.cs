/*
 * Places a trail anchor on a car and tracks which moving floor the car rides. FindMovingFloor asks
 * the TrackManager for a floor under two side points, then attaches or detaches the car through
 * SetPlatformTarget, keeping at most one current floor.
 */
using UnityEngine;

public class CarHelper
{
    private MovingBlock currMovingFloor;
    private Vector3 bodyOffset = Vector3.zero;
    private Vector3[] sidePositions = new Vector3[] { Vector3.zero, Vector3.zero };

    public CarHelper()
    {
    }

    public Transform CreateTrailBase(Transform _car, CarBounds _bounds)
    {
        GameObject go = new GameObject();
        Transform guide = go.transform;
        guide.name = "GUIDE_TRAIL";
        guide.position = _car.position;
        guide.parent = _car;

        // The anchor is raised by the collider's center height, then pushed halfLength toward the
        // car's facing, using the direction index from its rotation.
        guide.AddPositionY(_bounds.centerY);

        switch (_car.rotation.ToDirIndex())
        {
            case 0: // up
                guide.AddPositionZ(_bounds.halfLength);
                break;
            case 2: // down
                guide.AddPositionZ(-_bounds.halfLength);
                break;
            case 1: // right
                guide.AddPositionX(_bounds.halfLength);
                break;
            case 3: // left
                guide.AddPositionX(-_bounds.halfLength);
                break;
        }

        return guide;
    }

    public void FindMovingFloor(TrackManager _mgrTrack, Transform _car, Vector3 _pos, bool _useXAxis, bool _isGrounded, float _halfWidth)
    {
        if (_useXAxis == true)
        {
            bodyOffset.x = _halfWidth;
            bodyOffset.z = 0f;
        }
        else
        {
            bodyOffset.x = 0f;
            bodyOffset.z = _halfWidth;
        }

        // The side points sit halfWidth either way along X or Z. For example, pos (2,0,5) with
        // halfWidth 0.5 and _useXAxis true gives (1.5,0,5) and (2.5,0,5).
        sidePositions[0] = _pos - bodyOffset;
        sidePositions[1] = _pos + bodyOffset;

        MovingBlock movingFloor = _mgrTrack.GetMovingFloor(_car, _isGrounded, sidePositions);
        if (movingFloor == null)
        {
            RemoveMovingFloor(_car);
        }
        else if (movingFloor != currMovingFloor)
        {
            // The old floor is released before the new one takes the car, so the car is never
            // attached to two floors at once.
            RemoveMovingFloor(_car);

            currMovingFloor = movingFloor;
            currMovingFloor.SetPlatformTarget(_car, true);
        }
    }

    public void RemoveMovingFloor(Transform _car)
    {
        if (currMovingFloor != null)
        {
            currMovingFloor.SetPlatformTarget(_car, false);
        }
        currMovingFloor = null;
    }
}
