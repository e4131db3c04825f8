/*
 * Base undoable action: Execute applies it and Rollback reverses it; both default to doing
 * nothing.
 */
using UnityEngine;

namespace CABuilder
{
		public class Command
		{
				public Command()
				{
						
				}
				
				public virtual void Execute()
				{
				}

				public virtual void Rollback()
				{
				}
		}
}
