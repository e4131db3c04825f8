/*
 * Event score bases, day = 1 or count = 2, so zero has no name.
 */
using UnityEngine;

public enum TYPE_EVENT_SCORE
{
	day = 1,
	count = 2
}
