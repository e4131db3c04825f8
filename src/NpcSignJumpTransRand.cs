using UnityEngine;

/// <summary>
/// Warp for NPCs to one of several exits, picked at random (record "JR").
/// </summary>
public class NpcSignJumpTransRand : NpcSignBase
{
	[System.NonSerialized]
	public NpcSignJumpTransEnd[] jumpTo = new NpcSignJumpTransEnd[0];

	public override void Apply(Obstacle _npc)
	{
		if (jumpTo.Length > 0)
			_npc.WarpNpc(jumpTo[Random.Range(0, jumpTo.Length)].transform);
	}
}
