/*
 * Undoable palette selection that remembers the selection current at construction and restores it
 * on Rollback, firing SELECT_BLOCK_RES in both cases.
 */
using UnityEngine;

namespace CABuilder
{
		public class CommandSelectBlockOnPalette : Command
		{
				private string res;
				private string resOld;
				
				public CommandSelectBlockOnPalette(string _res) : base()
				{
						this.res = _res;
						this.resOld = MapBuilder.MODEL.selectedBlock;
				}

				public override void Execute()
				{
						MapBuilder.MODEL.SetSelectedBlock(this.res);
				}

				public override void Rollback()
				{
						MapBuilder.MODEL.SetSelectedBlock(this.resOld);
				}
		}
}
