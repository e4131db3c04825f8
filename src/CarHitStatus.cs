/*
 * Tracks how long forwardHit stays set: Update counts the time, and IsHitForward reports a hit
 * once that time passes two seconds.
 */
using System;
using UnityEngine;

public class CarHitStatus
{
    [NonSerialized]
    public bool groundHit;

    [NonSerialized]
    public bool forwardHit;

    protected float forwardHitTimePassed = -1f;

    public CarHitStatus()
    {
        Reset();
    }

    public void Reset()
    {
        groundHit = false;
        forwardHit = false;

        forwardHitTimePassed = -1f;
    }

    public void Update()
    {
        if (forwardHit == true)
        {
            if (forwardHitTimePassed < 0f)
            {
                // The first frame only starts the clock at 0, so a little over 2 s of continuous
                // hits is needed.
                forwardHitTimePassed = 0f;
            }
            else
            {
                forwardHitTimePassed += Game.deltaTime;
            }
        }
        else
        {
            forwardHitTimePassed = -1f;
        }
    }

    public bool IsHitForward()
    {
        return forwardHitTimePassed > 2f;
    }
}
