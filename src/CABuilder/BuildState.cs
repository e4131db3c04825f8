/*
 * States of the map builder's input handling (build, wait, or a camera drag, zoom or rotate) and
 * its event kinds, from NONE to SELECT_BLOCK_RES.
 */
using UnityEngine;

namespace CABuilder
{
    public enum BuildState
    {
        BUILD,
        WAIT,
        DRAG_CAMERA,
        ZOOM_CAMERA,
        ROTATE_CAMERA
    }

    public enum MapBuilderEventType
    {
        NONE,
        REBUILD_HISTORY,
        CHANGE_CAMERA_POS,
        CHANGE_GUIDE_POS,
        CHANGE_FLOOR_POS,
        SELECT_BLOCK_RES
    }
}
