using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game flow events: ready, start, game over, revive, laps, clear/fail, animation sounds.
/// </summary>
public class EGameEvent : EventBase
{
	public bool isFirst;
	public Vector3 pos;
	public Transform trans;
	public CarControl carActor;
	public TYPE_GAMEOVER gameoverType;
	public ANI_SOUND_TYPE aniSoundType;
	public SoundType soundType;
	public List<SoundType> soundTypeList;
}
