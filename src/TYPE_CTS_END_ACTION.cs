/*
 * End actions, implicitly numbered from none = 0 to custom = 3.
 */
using UnityEngine;

public enum TYPE_CTS_END_ACTION
{
    none = 0,
    deactivate,
    destroy,
    custom,
}
