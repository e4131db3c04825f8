/*
 * Undoable guide move whose old and target positions are fixed when it is constructed. Relative
 * mode adds the offset to the current guide position: (1,0,1) plus (0,0,1) gives (1,0,2).
 */
using UnityEngine;

namespace CABuilder
{
		public class CommandMoveGuide : Command
		{
				private Vector3 posOld;
				private Vector3 pos;
				
				public CommandMoveGuide(Vector3 _pos, bool _isRelative=false) : base()
				{
						this.posOld = MapBuilder.MODEL.guidePos;
						if( _isRelative )
						{
								this.pos = MapBuilder.MODEL.guidePos + _pos;
						}
						else
						{
								this.pos = _pos;
						}
				}

				public override void Execute()
				{
						MapBuilder.MODEL.SetGuidePos(this.pos);
				}

				public override void Rollback()
				{
						MapBuilder.MODEL.SetGuidePos(this.posOld);
				}
		}
}
