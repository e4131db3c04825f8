/*
 * Command with no state; Execute does nothing and Rollback keeps the base no-op.
 */
using UnityEngine;

namespace CABuilder
{
		public class CommandDeleteBlock : Command
		{
				public CommandDeleteBlock() : base()
				{
				}

				public override void Execute()
				{
				}
		}
}
