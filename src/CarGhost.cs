using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A racer from a recorded race (GhostRecorder lines "time|action|x,y,z|data"): against the race
/// clock it goes from recorded point to recorded point (a warp jumps to its exit), and finishes at
/// the time the server recorded for it (else at the end of its recording).
/// </summary>
public class CarGhost : CarControl
{
	struct Key
	{
		public float time;
		public Vector3 pos;
	}

	[System.NonSerialized]
	public bool finished;

	List<Key> keys = new List<Key>();
	float endTime = -1f;
	bool started;

	// The ghost's recording, starting from where the ghost stands.
	public void Load(DUserGhost _user)
	{
		keys.Add(new Key { time = 0f, pos = compTransform.position });
		bool ended = false;
		foreach (string line in _user.ghostData)
		{
			string[] f = line.Split('|');
			float time;
			if (f.Length < 3 || f[2].Length == 0 || !float.TryParse(f[0], NumberStyles.Float, CultureInfo.InvariantCulture, out time))
				continue;
			keys.Add(new Key { time = time, pos = f[2].ToVector3() });
			TYPE_GHOST_ACTION action = (TYPE_GHOST_ACTION)int.Parse(f[1]);
			if (action == TYPE_GHOST_ACTION.actTeleport && f.Length > 4)
				keys.Add(new Key { time = time + 0.4f, pos = f[4].ToVector3() });
			if (action == TYPE_GHOST_ACTION.gameEnd)
				ended = true;
		}
		if (_user.finished && _user.time > 0f)
			endTime = _user.time;
		else if (ended || Game.gameMode == TYPE_GAME_MODE.raceReplay)
			endTime = keys[keys.Count - 1].time;
	}

	public override void StartRace(string _roadPath, TYPE_GAME_MODE _gameMode)
	{
		started = true;
		isReady = true;
		bodyAnim.Play(TYPE_CAR_BODY_BASE_ANIM.Run);
	}

	public void SetAlpha(float _alpha)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			foreach (Material m in r.materials)
				m.SetAlpha(_alpha);
	}

	void Update()
	{
		if (!started || finished || Game.isPaused)
			return;

		float t = ctlGame.mgrLap.time;
		int i = 0;
		while (i + 1 < keys.Count && keys[i + 1].time <= t)
			i++;
		Vector3 p = keys[i].pos;
		if (i + 1 < keys.Count)
		{
			Key a = keys[i], b = keys[i + 1];
			p = Vector3.Lerp(a.pos, b.pos, b.time > a.time ? (t - a.time) / (b.time - a.time) : 1f);
		}
		Vector3 d = p - compTransform.position;
		d.y = 0f;
		if (d.sqrMagnitude > 0.000001f)
			compTransform.rotation = Constants.ROTATIONS[Quaternion.LookRotation(d).ToDirIndex()];
		compTransform.position = p;
		roadPathChecker.Update(p);

		if (endTime >= 0f && t >= endTime)
		{
			finished = true;
			isFinish = true;
			finishTime = endTime;
		}
	}
}
