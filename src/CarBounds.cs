/*
 * Holds a car's front and rear guide transforms and its body collider's size. The size is read
 * once at construction from the collider's world-space bounds, and the half sizes are precomputed.
 */
using UnityEngine;

public class CarBounds
{
    public Transform headTransform;
    public Transform tailTransform;
    public BoxCollider bodyCollider;

    public float width;
    public float length;
    public float height;

    public float halfWidth;
    public float halfLength;
    public float halfHeight;

    public CarBounds(Transform _car, Transform _body)
    {
        // Throws if the car has no GUIDE_F or GUIDE_B child.
        headTransform = _car.Find("GUIDE_F").GetComponent<Transform>();
        tailTransform = _car.Find("GUIDE_B").GetComponent<Transform>();
        bodyCollider = _body.GetComponent<BoxCollider>();

        width = bodyCollider.bounds.size.x;
        halfWidth = width * 0.5f;

        length = bodyCollider.bounds.size.z;
        halfLength = length * 0.5f;

        height = bodyCollider.bounds.size.y;
        halfHeight = height * 0.5f;
    }

    public Vector3 head
    {
        get { return headTransform.position; }
    }

    public Vector3 tail
    {
        get { return tailTransform.position; }
    }

    /// <summary>
    /// This is the collider's local-space center, unlike the world-space sizes above.
    /// </summary>
    public float centerY
    {
        get { return bodyCollider.center.y; }
    }
}
