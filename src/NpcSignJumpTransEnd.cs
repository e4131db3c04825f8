using UnityEngine;

/// <summary>
/// Exit of an NPC warp: the NPC comes out here, driving the way the exit faces.
/// </summary>
public class NpcSignJumpTransEnd : MonoBehaviour
{
}
