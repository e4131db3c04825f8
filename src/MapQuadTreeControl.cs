/*
 * Builds and drives the map quadtree for a list of objects. Build takes the axis-aligned bounds of
 * the object positions, uses them as the root box and fills allLowNodes with the leaves.
 * DoFrustumCull marks every leaf culled, lets the tree traversal unmark and show the visible
 * leaves, and then hides the leaves still marked. It relies on Build having created root and on
 * CamFrustum being initialized.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapQuadTreeControl : SingletonMB2<MapQuadTreeControl> {

	private MapQuadTree root;
	private List<MapQuadTree> allLowNodes = new List<MapQuadTree>();

	public void Build(List<GameObject> _objects){
		// An empty list leaves root unassigned.
		if(_objects.Count == 0){ return; }

		List<Vector3> corners = GetCorners(_objects);

		root = new MapQuadTree(corners[0], corners[1], corners[2], corners[3],
			corners[4], corners[5], corners[6], corners[7]);

		// Build consumes the list: each object claimed by a leaf is removed from _objects.
		root.Build(_objects, allLowNodes);
	}

	public void DoFrustumCull(){
		for(int i = 0; i < allLowNodes.Count; ++i){
			allLowNodes[i].Clear();
		}

		// The leaves reached inside the frustum show their objects and clear their culled flag
		// here.
		root.DoFrustumCull();

		for(int i = 0; i < allLowNodes.Count; ++i){
			if(allLowNodes[i].IsCulled()){
				allLowNodes[i].HideAllObjects();
			}
		}
	}

	private List<Vector3> GetCorners(List<GameObject> _objects){
		// The extremes start from the first object. A value below the current minimum cannot also
		// exceed the maximum, so else-if is enough. For example, x values 0, 20 and -5 give minX
		// -5 and maxX 20.
		float minX = _objects[0].transform.position.x;
		float maxX = minX;
		float minY = _objects[0].transform.position.y;
		float maxY = minY;
		float minZ = _objects[0].transform.position.z;
		float maxZ = minZ;

		for(int i = 0; i < _objects.Count; ++i){
			if(_objects[i].transform.position.x < minX){
				minX = _objects[i].transform.position.x;
			}else if(maxX < _objects[i].transform.position.x){
				maxX = _objects[i].transform.position.x;
			}

			if(_objects[i].transform.position.y < minY){
				minY = _objects[i].transform.position.y;
			}else if(maxY < _objects[i].transform.position.y){
				maxY = _objects[i].transform.position.y;
			}

			if(_objects[i].transform.position.z < minZ){
				minZ = _objects[i].transform.position.z;
			}else if(maxZ < _objects[i].transform.position.z){
				maxZ = _objects[i].transform.position.z;
			}
		}

		// The corner order matches the MapQuadTree constructor: upper layer first, and within each
		// layer larger z before smaller z and smaller x before larger x.
		return new List<Vector3>(){
			new Vector3(minX, maxY, maxZ),	new Vector3(maxX, maxY, maxZ),
			new Vector3(minX, maxY, minZ),	new Vector3(maxX, maxY, minZ),
			new Vector3(minX, minY, maxZ),	new Vector3(maxX, minY, maxZ),
			new Vector3(minX, minY, minZ),	new Vector3(maxX, minY, minZ)
		};
	}

	public void ShowAllObjects(){
		for(int i = 0; i < allLowNodes.Count; ++i){
			allLowNodes[i].ShowAllObjects();
		}
	}

	private void HideAllObjects(){
		for(int i = 0; i < allLowNodes.Count; ++i){
			allLowNodes[i].HideAllObjects();
		}
	}
}
