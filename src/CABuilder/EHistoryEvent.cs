/*
 * Pooled event without data, sent when the command history changes.
 */
using UnityEngine;

namespace CABuilder
{
		public class EHistoryEvent : EventBase
		{
				public EHistoryEvent() : base()
				{
						
				}
		}
}
