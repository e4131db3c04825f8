using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the NPC signs (OBSTACLE_SIGN records): they steer the obstacles that drive along the
/// road (Obstacle.npcSpeed) when one reaches the sign's block.
/// </summary>
public class NpcSignBase : MonoBehaviour
{
	public static readonly List<NpcSignBase> all = new List<NpcSignBase>();

	void OnEnable()
	{
		all.Add(this);
	}

	void OnDisable()
	{
		all.Remove(this);
	}

	public virtual void Apply(Obstacle _npc)
	{
	}
}
