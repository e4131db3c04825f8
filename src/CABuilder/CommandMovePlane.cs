/*
 * Undoable floor-height change fixed at construction. Relative mode adds to the current height, so
 * 2 and -1 give 1, and Rollback restores 2 through SetFloorY.
 */
using UnityEngine;

namespace CABuilder
{
		public class CommandMovePlane : Command
		{
				private int yOld;
				private int y;
				
				public CommandMovePlane(int _y, bool _isRelative=false) : base()
				{
						this.yOld = MapBuilder.MODEL.floorY;
						if( _isRelative )
						{
								this.y = MapBuilder.MODEL.floorY + _y;
						}
						else
						{
								this.y = _y;
						}
				}

				public override void Execute()
				{
						MapBuilder.MODEL.SetFloorY(this.y);
				}

				public override void Rollback()
				{
						MapBuilder.MODEL.SetFloorY(this.yOld);
				}
		}
}
