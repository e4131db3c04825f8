/*
 * Keeps projector shadows following their targets from one lazily created manager object.
 * AddCubieShadow and AddPetShadow go through AddShadow, which turns the projector off, records its
 * local offset, moves it under the manager and adds it to shadowDataList. Update then places each
 * projector at its target's position plus that offset every frame. CubieProjectorData wraps one
 * ShadowData so it can switch the clip planes, field of view and height offset to fixed values and
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameShadowManager : MonoBehaviour
{
	private static InGameShadowManager instance = null;	
	private static InGameShadowManager Instance
	{
		get 
		{
			// The manager is created on first access, so any static call spawns the manager
			// GameObject if none exists.
			if(null == instance)
			{
				instance = new GameObject() { name = "InGameShadowManager" }.AddComponent<InGameShadowManager>();				
			}
			return instance;
		}
	}

	private List<ShadowData> shadowDataList = new List<ShadowData>();

	#region Invoke
	public static void AddCubieShadow(Projector _projector, Transform _target)
	{
		ShadowData shadowData = AddShadow(_projector, _target, "CubieShadow");

		if(null != shadowData)
		{	
		}
	}

	public static void AddPetShadow(Projector _projector, Transform _target)
	{	
		AddShadow(_projector, _target, "PetShadow");
	}
	#endregion

	private static ShadowData AddShadow(Projector _projector, Transform _target, string _name)
	{
		// A target already in the list is rejected with null, so one target gets at most one
		// projector.
		if(null != Instance.shadowDataList.Find(e => e.target == _target))
		{
			return null;
		}

		_projector.enabled = false;

		ShadowData shadowData = new ShadowData();
		// This is read before reparenting, so the offset is relative to the projector's original
		// parent.
		shadowData.relativePos = _projector.transform.localPosition;
		shadowData.projector = _projector;
		shadowData.projector.transform.parent = Instance.transform;
		shadowData.projector.name = _name;
		shadowData.target = _target;

		Instance.shadowDataList.Add(shadowData);

		return shadowData;
	}

	private void Awake()
	{		
	}

	private void OnDestroy()
	{
	}

	private void Update()
	{	
		for(int i = 0; i < shadowDataList.Count; ++i)
		{
			// Destroyed targets compare equal to null in Unity, so their projectors stop moving
			// instead of throwing.
			if(null == shadowDataList[i].target)
			{
				continue;
			}

			Vector3 adjustedRelativePos = shadowDataList[i].target.position + shadowDataList[i].relativePos;

			shadowDataList[i].projector.transform.position = adjustedRelativePos;
		}
	}	

	private class ShadowData
	{
		public Projector projector;
		public Transform target;
		public Vector3 relativePos = Vector3.zero;
	}

	private class CubieProjectorData
	{
		private ShadowData shadowData;

		private float nearOrig;
		private float farOrig;
		private float fovOrig;
		private float relativeOrigPosY;

		private readonly float NEAR_GIANT = 11.5f;
		private readonly float FAR_GIANT = 13.08f;
		private readonly float FOV_GIANT = 4.720f;
		private readonly float RELATIVE_POS_Y_GIANT = 11.54f;

		/// <summary>
		/// Saves the current values so Restore can undo ChangeIntoGiant. relativePos.y can be set
		/// in place because ShadowData is a class.
		/// </summary>
		public CubieProjectorData(ShadowData _shadowData)
		{
			shadowData = _shadowData;

			nearOrig = shadowData.projector.nearClipPlane;
			farOrig = shadowData.projector.farClipPlane;
			fovOrig = shadowData.projector.fieldOfView;
			relativeOrigPosY = shadowData.relativePos.y;
		}

		public void ChangeIntoGiant()
		{
			shadowData.projector.nearClipPlane = NEAR_GIANT;
			shadowData.projector.farClipPlane = FAR_GIANT;
			shadowData.projector.fieldOfView = FOV_GIANT;
			shadowData.relativePos.y = RELATIVE_POS_Y_GIANT;
		}

		public void Restore()
		{
			shadowData.projector.nearClipPlane = nearOrig;
			shadowData.projector.farClipPlane = farOrig;
			shadowData.projector.fieldOfView = fovOrig;
			shadowData.relativePos.y = relativeOrigPosY;
		}
	}
}
