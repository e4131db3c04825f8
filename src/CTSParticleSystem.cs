using UnityEngine;

/// <summary>
/// The particle systems under this object. Original ones run on their own; Simulation ones (race
/// replays) are stepped by game time, so they follow pause and replay speed.
/// </summary>
public class CTSParticleSystem : MonoBehaviour
{
	public enum Type
	{
		Original,
		Simulation,
	}

	private Type type;
	private ParticleSystem[] systems = new ParticleSystem[0];

	public void Init()
	{
		type = G.ctsParticleType;
		systems = GetComponentsInChildren<ParticleSystem>(true);
	}

	private void Update()
	{
		if (type != Type.Simulation)
			return;

		foreach (ParticleSystem ps in systems)
		{
			if (ps != null && ps.gameObject.activeInHierarchy)
				ps.Simulate(Game.deltaTime, true, false);
		}
	}
}
