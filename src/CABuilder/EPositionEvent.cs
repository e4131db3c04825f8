/*
 * Pooled event carrying a world position for camera, guide or floor moves.
 */
using UnityEngine;

namespace CABuilder
{
		public class EPositionEvent : EventBase
		{
				public Vector3 pos;
				
				public EPositionEvent() : base()
				{
						
				}
		}
}
