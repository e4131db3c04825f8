/*
 * Pooled event carrying a block resource name for selection changes.
 */
using UnityEngine;

namespace CABuilder
{
		public class EBlockEvent : EventBase
		{
				public string res;
				
				public EBlockEvent() : base()
				{
						
				}
		}
}
