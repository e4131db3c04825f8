/*
 * Places one block from a resource name at a fixed position and rotation, then registers it in the
 * model's grid. Rollback unregisters and destroys the block, and a later Execute builds a new
 * object.
 */
using UnityEngine;

namespace CABuilder
{
		public class CommandCreateBlock : Command
		{
				private string res;
				private Vector3 pos;
				private Quaternion rot;
				private GameObject go;
				
				public CommandCreateBlock(string _res, Vector3 _pos, Quaternion _rot) : base()
				{
						this.res = _res;
						this.pos = _pos;
						this.rot = _rot;
				}
				
				public override void Execute()
				{
						this.go = ResourceUtil.CreateGameObject(MapBuilder.MODEL.blockBase, this.res);
						// Colliders on the block and on its children are switched off.
						this.go.GetComponentsInChildren<Collider>().ForEach(
							(collider) =>
							{
									collider.enabled = false;
							}
						);
						Transform tf = this.go.transform;
						tf.localScale = Vector3.one;
						tf.position = this.pos;
						tf.rotation = this.rot;
						
						MapBuilder.MODEL.AddBlock(this.go);
				}

				public override void Rollback()
				{
						// Unregisters before destroying, because the grid key is read from the
						// object's position.
						MapBuilder.MODEL.RemoveBlock(this.go);
						
						GameObject.Destroy(this.go);
						this.go = null;
				}
		}
}
