/*
 * Keeps the floor object at the position carried by camera-move and floor-move events from
 * MapBuilder.MODEL, so it follows the camera and each floor height change.
 */
using UnityEngine;

namespace CABuilder
{
		public class BuilderFloor : MonoBehaviour
		{
				private void Start()
				{
						MapBuilder.MODEL.AddEventListener<EPositionEvent>(MapBuilderEventType.CHANGE_CAMERA_POS, this.OnChangePosition);
						MapBuilder.MODEL.AddEventListener<EPositionEvent>(MapBuilderEventType.CHANGE_FLOOR_POS, this.OnChangeFloor);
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
