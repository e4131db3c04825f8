using UnityEngine;

/// <summary>
/// Points a boss aims at and spawns from (set from the uids of its stage record).
/// </summary>
public class ObstacleSpawnTargets : MonoBehaviour
{
	public Transform[] targets;
}
