/*
 * Base for pooled events: type picks the listeners, and isUsing marks an event in dispatch until
 * Clear resets both.
 */
using UnityEngine;

namespace CABuilder
{
		public class EventBase
		{
				public MapBuilderEventType type;
				public bool isUsing;
				
				public EventBase()
				{
						
				}
				
				public virtual void Clear()
				{
						this.type = MapBuilderEventType.NONE;
						this.isUsing = false;
				}
				
				public override string ToString()
				{
						return string.Format("[{0}] Type: {1}", this.GetType().FullName, this.type);
				}
		}
}
