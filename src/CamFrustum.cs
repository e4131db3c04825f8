/*
 * Tests world points and spheres against the main camera's frustum, widened sideways and
 * vertically by margins fixed in Init. Init must run first, because it assigns the camera and
 * computes the margins that GetFrustumPlanes adds to each rebuilt plane set. The plane array is
 * cached and rebuilt only when the camera's position or rotation changes.
 */
using UnityEngine;

public class CamFrustum : SingletonMB2<CamFrustum> {

	/// <summary>
	/// The order matches the plane order from GeometryUtility.CalculateFrustumPlanes, so these
	/// values index that array directly.
	/// </summary>
	private enum FrustumType{
		Left, Right, Bottom, Top,
		Near, Far,
		Count
	}	

	private Camera cam;
	private Vector3 curCamPos = Vector3.zero;
	private Quaternion curCamRot = Quaternion.identity;

	private float extraLeft, extraRight, extraTop, extraBottom;
	private Plane[] planes;	

	public void Init(float _extraWidthRate, float _extraHeightRate){
		cam = Camera.main;

		InitPlaneExtraDistance(_extraWidthRate, _extraHeightRate);
	}

	public bool IsSphereIn(Vector3 _center, float _radius){		
		
		Plane[] planes = GetFrustumPlanes();

		float distance = 0f;
		for(int i = 0; i < planes.Length; ++i){
			if(i == (int)FrustumType.Near){
				continue;
			}
			distance = planes[i].GetDistanceToPoint(_center);
			// Plane normals point into the frustum, so a negative distance means the center is
			// outside. The sphere is rejected only when it is farther out than its radius: -3 with
			// radius 2 fails, and -1.5 passes.
			if(distance < 0f){
				if(_radius < Mathf.Abs(distance)){
					return false;
				}
			}
		}

		return true;
	}

	public bool IsIn(Vector3 _pos){
		bool ret = true;

		Plane[] planes = GetFrustumPlanes();
		for(int i = 0; i < planes.Length; ++i){
			if(i == (int)FrustumType.Near){
				continue;
			}

			// Unlike IsSphereIn, there is no tolerance here, so a point just outside any plane
			// except the near plane fails.
			if(planes[i].GetDistanceToPoint(_pos) < 0f){
				ret = false;
				break;
			}
		}

		return ret;
	}

	void Update() {
		
	}

	private Plane[] GetFrustumPlanes(){
		if(planes == null || curCamPos != cam.transform.position ||
			curCamRot != cam.transform.rotation){
			curCamPos = cam.transform.position;
			curCamRot = cam.transform.rotation;

			planes = GeometryUtility.CalculateFrustumPlanes(cam);
			planes[(int)FrustumType.Left].distance += extraLeft;
			planes[(int)FrustumType.Right].distance += extraRight;

			planes[(int)FrustumType.Top].distance += extraTop;
			planes[(int)FrustumType.Bottom].distance += extraBottom;
		}

		return planes;
	}

	private void InitPlaneExtraDistance(float _extraWidthRate, float _extraHeightRate){
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);
		// Adding to a plane's distance raises every point's signed distance by that amount. With
		// distance 20 and rate 10 the margin is 20 × 10 × 0.01 × 0.5 = 1, so the rate acts as a
		// percent that is split between the two sides.
		extraLeft = planes[(int)FrustumType.Left].distance * _extraWidthRate * 0.01f * 0.5f;
		extraRight = planes[(int)FrustumType.Right].distance * _extraWidthRate * 0.01f * 0.5f;

		extraTop = planes[(int)FrustumType.Top].distance * _extraHeightRate * 0.01f * 0.5f;
		extraBottom = planes[(int)FrustumType.Bottom].distance * _extraHeightRate * 0.01f * 0.5f;
	}
}
