using UnityEngine;

namespace CABuilder
{
		/// <summary>
		/// The map builder's root: creates the model over its track and holds it as MODEL, where the
		/// commands and the camera, floor and guide views reach it.
		/// </summary>
		public class MapBuilder : MonoBehaviour
		{
				public static BuilderModel MODEL { get; private set; }
				
				[SerializeField]
				private Transform track;
				
				private void Awake()
				{
						MapBuilder.MODEL = new BuilderModel(this.track);
				}
		}
}
