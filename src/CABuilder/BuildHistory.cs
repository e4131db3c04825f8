/*
 * Immutable record of one block-creation command: its index in the model's history, the command,
 * and whether it is currently applied.
 */
using UnityEngine;

namespace CABuilder
{
		public class BuildHistory
		{
				public readonly int idx;
				public readonly CommandCreateBlock command;
				public readonly bool canSelect;
				
				public BuildHistory(int _idx, CommandCreateBlock _command, bool _canSelect)
				{
						this.idx = _idx;
						this.command = _command;
						this.canSelect = _canSelect;
				}
		}
}
