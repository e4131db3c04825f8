using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Crossing for NPCs (record "TC"): the NPC leaves by one of the open ways, never back the way it came.
/// </summary>
public class NpcSignTurnCross : NpcSignBase
{
	public bool xPlus;
	public bool xMinus;
	public bool zPlus;
	public bool zMinus;

	public override void Apply(Obstacle _npc)
	{
		List<int> dirs = new List<int>();
		if (zPlus) dirs.Add(0);
		if (xPlus) dirs.Add(1);
		if (zMinus) dirs.Add(2);
		if (xMinus) dirs.Add(3);
		dirs.Remove((_npc.npcDir + 2) % 4);
		if (dirs.Count > 0)
			_npc.TurnNpc(transform.position, dirs[Random.Range(0, dirs.Count)]);
	}
}
