/*
 * Moves the guide object to the position carried by each guide-move event from MapBuilder.MODEL.
 */
using UnityEngine;

namespace CABuilder
{
		public class BuilderGuide : MonoBehaviour
		{
				private void Start()
				{
						MapBuilder.MODEL.AddEventListener<EPositionEvent>(MapBuilderEventType.CHANGE_GUIDE_POS, this.OnChangePosition);
				}
				
				private void OnChangePosition(EPositionEvent _e)
				{
						this.transform.position = _e.pos;
				}
		}
}
