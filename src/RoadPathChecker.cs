using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A car's progress along the track's road path (the points after '#' in the track data): the
/// index of the last point passed, and the progress between points, which orders the racers.
/// </summary>
public class RoadPathChecker
{
	public int pathIdx;
	List<Vector3> points = new List<Vector3>();

	public RoadPathChecker(string _roadPath)
	{
		if (string.IsNullOrEmpty(_roadPath))
			return;
		foreach (string entry in _roadPath.Split('@'))
		{
			string s = entry.Trim();
			if (s.Length > 0)
				points.Add(s.Split('|')[0].ToVector3());
		}
	}

	// Passes the points the car has reached (looking a few ahead, so a warp is followed).
	public void Update(Vector3 _pos)
	{
		for (int i = pathIdx + 1; i < Mathf.Min(points.Count, pathIdx + 5); i++)
		{
			Vector3 d = points[i] - _pos;
			if (d.x * d.x + d.z * d.z < 0.36f && Mathf.Abs(d.y) < 1.5f)
			{
				pathIdx = i;
				break;
			}
		}
	}

	public float GetProgress(Vector3 _pos)
	{
		if (pathIdx + 1 >= points.Count)
			return pathIdx;
		float seg = Vector3.Distance(points[pathIdx], points[pathIdx + 1]);
		float left = Vector3.Distance(_pos, points[pathIdx + 1]);
		return pathIdx + (seg > 0f ? Mathf.Clamp01(1f - left / seg) : 0f);
	}
}
