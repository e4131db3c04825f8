using UnityEngine;

/// <summary>
/// Warp for NPCs (record "JS"): the NPC reappears at the exit.
/// </summary>
public class NpcSignJumpTrans : NpcSignBase
{
	[System.NonSerialized]
	public NpcSignJumpTransEnd jumpTo;

	public override void Apply(Obstacle _npc)
	{
		if (jumpTo != null)
			_npc.WarpNpc(jumpTo.transform);
	}
}
