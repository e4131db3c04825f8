using UnityEngine;

/// <summary>
/// Pause for NPCs (record "P"): the NPC waits waitTime seconds (only with chance randomP when
/// useRandom), at a random spot within radius when useRandomPosition.
/// </summary>
public class NpcSignPause : NpcSignBase
{
	public float waitTime;
	public bool useRandomPosition;
	public float radius;
	public bool useRandom;
	public float randomP;

	public override void Apply(Obstacle _npc)
	{
		if (useRandom && Random.value > randomP)
			return;
		if (useRandomPosition)
		{
			Vector2 r = Random.insideUnitCircle * radius;
			_npc.transform.position = transform.position + new Vector3(r.x, _npc.transform.position.y - transform.position.y, r.y);
		}
		_npc.WaitNpc(waitTime);
	}
}
