/*
 * Turns this object toward a camera, using Camera.main when none is assigned, either once in Start
 * or every frame in Update depending on lookOnlyOnAwake.
 */
using UnityEngine;


public class QuadLookAtCamera : MonoBehaviour
{
	#region Inspector variables

	[SerializeField]
	private Camera lookAtCamera;
	[SerializeField]
	private bool lookOnlyOnAwake;
	
	#endregion



	#region MonoBehaviour functions

	private void Start()
	{
		// Unity's bool conversion treats an unassigned or destroyed camera as false.
		if (false == lookAtCamera)
		{
			lookAtCamera = Camera.main;
		}

		if (lookOnlyOnAwake)
		{
			LookAtCamera();
		}
		
		// Inverse Z Scale
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z * -1);
	}

	private void Update()
	{
		if (false == lookOnlyOnAwake)
		{
			LookAtCamera();
		}
	}
	
	#endregion



	#region private functions

	private void LookAtCamera()
	{
		transform.LookAt(lookAtCamera.transform);
	}
	
	#endregion
}
