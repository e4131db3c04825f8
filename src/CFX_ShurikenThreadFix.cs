/*
 * On every enable, emission is turned off on this object's and its children's particle systems. A
 * coroutine then waits one frame, turns emission back on and restarts each system with its
 * children.
 */
using UnityEngine;
using System.Collections;

//Fix for macbook retina bug: Keeps getting many black particles when starting particle system
[RequireComponent(typeof(ParticleSystem))]
public class CFX_ShurikenThreadFix : MonoBehaviour 
{	
	private ParticleSystem[] systems;

	void OnEnable()
	{		
		// Collected again on each enable, so children added since the last enable are included.
		systems=GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in systems)
		{
			var em = ps.emission;
			em.enabled = false;
		}
		
		StartCoroutine ("WaitFrame");
	}

	IEnumerator WaitFrame()
	{
		yield return null;	//Wait one frame for emission on first frame to be discarded.
		foreach (var ps in systems)
		{
			var em = ps.emission;
			em.enabled = true;
			ps.Play(true);
		}
	}			
}
