/*
 * Positions and aims the builder camera rig. The object follows camera and floor position events
 * from MapBuilder.MODEL, camBase turns only about the vertical axis, and cam3D's field of view
 * stays between fovMin and fovMax. ResetFOV restores the field of view read at Start.
 */
using UnityEngine;

namespace CABuilder
{
		public class BuilderCamera : MonoBehaviour
		{
				[SerializeField]
				private Transform camBase;
				[SerializeField]
				private Camera cam3D;
				private float fovOrigin;
				
				[SerializeField]
				private float fovMin = 8;
				[SerializeField]
				private float fovMax = 64;
				
				private void Start()
				{
						this.fovOrigin = this.cam3D.fieldOfView;
						
						MapBuilder.MODEL.AddEventListener<EPositionEvent>(MapBuilderEventType.CHANGE_CAMERA_POS, this.OnChangePosition);
						MapBuilder.MODEL.AddEventListener<EPositionEvent>(MapBuilderEventType.CHANGE_FLOOR_POS, this.OnChangeFloor);
				}
				
				public void Reset()
				{
						this.ResetFOV();
						this.ResetRotation();
				}
				
				public void ResetFOV()
				{
						this.SetFOV(this.fovOrigin);
				}
				
				/// <summary>
				/// Subtracts the amount, so a positive value narrows the view: 30 with 10 gives 20.
				/// </summary>
				public void IncrFOV(float _amount)
				{
						this.SetFOV(this.cam3D.fieldOfView - _amount);
				}
				
				public void SetFOV(float _fov)
				{
						// With the defaults, 70 clamps to 64 and 5 clamps to 8.
						this.cam3D.fieldOfView = Mathf.Max(this.fovMin, Mathf.Min(this.fovMax, _fov));
				}
				
				public void ResetRotation()
				{
						this.RotateTo(Quaternion.identity);
				}

				/// <summary>
				/// Pitch and roll are always zeroed; relative mode adds _y to the current yaw.
				/// </summary>
				public void Rotate(float _y, bool _isRelative=false)
				{
						if( _isRelative )
						{
								this.camBase.eulerAngles = new Vector3(0f, this.camBase.eulerAngles.y + _y, 0f);
						}
						else
						{
								this.camBase.eulerAngles = new Vector3(0f, _y, 0f);
						}
				}
				
				public void RotateTo(Quaternion _rot)
				{
						this.camBase.rotation = _rot;
				}
				
				private void OnChangePosition(EPositionEvent _e)
				{
						this.transform.position = _e.pos;
				}
				
				private void OnChangeFloor(EPositionEvent _e)
				{
						this.transform.position = _e.pos;
				}
		}
}
