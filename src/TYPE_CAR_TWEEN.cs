/*
 * Car tween styles, numbered explicitly from fake = 0 to outside = 6.
 */
using UnityEngine;

public enum TYPE_CAR_TWEEN
{
    fake = 0,
    animation = 1,
    spin = 2,
    clattering = 3,
    spring = 4,
    tumbling = 5,
    outside = 6,
}
