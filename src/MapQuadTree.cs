/*
 * Builds a quadtree over the XZ extent of a box and shows or hides map objects by camera
 * visibility. Build subdivides depth-first until a node is no wider than MIN_WIDTH. It registers
 * each leaf in a shared list and moves the objects inside the leaf's XZ square from the input list
 * into that leaf. DoFrustumCull walks the tree with CamFrustum.instance. A subtree whose bounding
 * sphere is outside the frustum is skipped, and its leaves keep the culled flag. Reached leaves
 * show their objects and clear the flag. Each cull pass expects every leaf to be marked with Clear
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IMapQuadTreeObjectBase {
	
	void ShowByMapQuadTree();
	void HideByMapQuadTree();
}

public class MapQuadTree {

	enum FrustumLocation {
		Out,
		Partially_In,
		Completely_In
	}

	enum Corner {
		TL = 0, 
		TR,	
		BL, 
		BR
	}

	private MapQuadTree parent;
	private List<MapQuadTree> child;
	private List<GameObject> mapObjects_normal;
	private List<IMapQuadTreeObjectBase> mapObjects;

	/// <summary>
	/// Eight slots, one per corner: the top layer uses indices 0 to 3, and the bottom layer uses
	/// the same Corner value plus 4.
	/// </summary>
	private List<bool> cornersInFrustum;

	/// <summary>
	/// In each corner name, the first letter picks the upper (t, larger y) or lower (b) layer. The
	/// other two letters give the XZ corner, where t means larger z and l means smaller x.
	/// </summary>
	private Vector3 ttl = new Vector3();
	private Vector3 ttr = new Vector3();
	private Vector3 tbl = new Vector3();
	private Vector3 tbr = new Vector3();

	private Vector3 btl = new Vector3();
	private Vector3 btr = new Vector3();
	private Vector3 bbl = new Vector3();
	private Vector3 bbr = new Vector3();

	private Vector3 center = new Vector3();
	private float radius = 0f;

	private int index = -1;
	private bool culled = false;

	/// <summary>
	/// Subdivision halves the width, so a root 35 wide splits to 17.5 and then 8.75, and leaves
	/// form at the third level.
	/// </summary>
	private readonly int MIN_WIDTH = 10;

	public MapQuadTree(Vector3 _ttl, Vector3 _ttr, Vector3 _tbl, Vector3 _tbr, 
						Vector3 _btl, Vector3 _btr, Vector3 _bbl, Vector3 _bbr){
		Init();

		SetTopCorners(_ttl, _ttr, _tbl, _tbr);
		SetBottomCorners(_btl, _btr, _bbl, _bbr);
	}

	private MapQuadTree(MapQuadTree _parent){
		parent = _parent;

		Init();
	}

	public void Build(List<GameObject> _objects, List<MapQuadTree> _allLowNodes){
		if(SubDivide(_objects, _allLowNodes)){
			child[0].Build(_objects, _allLowNodes);
			child[1].Build(_objects, _allLowNodes);
			child[2].Build(_objects, _allLowNodes);
			child[3].Build(_objects, _allLowNodes);
		}

		// SetRadius runs after SubDivide because center is first assigned there.
		SetRadius();
	}

	public void ShowAllObjects(){
		for(int i = 0; i < mapObjects_normal.Count; ++i){
			if(!mapObjects_normal[i].activeSelf){
				mapObjects_normal[i].SetActive(true);
			}
		}	

		for(int i = 0; i < mapObjects.Count; ++i){
			mapObjects[i].ShowByMapQuadTree();
		}
	}

	public void HideAllObjects(){
		for(int i = 0; i < mapObjects_normal.Count; ++i){
			if(mapObjects_normal[i].activeSelf){
				mapObjects_normal[i].SetActive(false);
			}
		}	

		for(int i = 0; i < mapObjects.Count; ++i){
			mapObjects[i].HideByMapQuadTree();
		}
	}

	public bool IsCulled(){
		// Only leaves report culling; an inner node always returns false.
		return IsLowNode() && culled;
	}

	public void Clear(){
		// Marks the leaf as culled before a pass. If the traversal does not reach the leaf, it
		// stays culled and its objects are hidden afterwards.
		culled = true;
	}

	public void DoFrustumCull(){
		FrustumLocation type = IsInFrustum();		

		switch(type){
			case FrustumLocation.Partially_In:
			case FrustumLocation.Completely_In:
				// Partial and full containment are handled the same way. Visible leaves show their
				// objects, and inner nodes go on to test their children.
				if(IsLowNode()){
					ShowAllObjects();
					culled = false;
				}
			break;

			case FrustumLocation.Out:
				if(IsLowNode()){
					culled = true;
				}
				// Returning here skips the whole subtree, whose leaves keep the culled flag set by
				// Clear.
				return;
		}

		if(child != null){
			child[0].DoFrustumCull();
			child[1].DoFrustumCull();
			child[2].DoFrustumCull();
			child[3].DoFrustumCull();
		}
	}

	private void Init(){
		mapObjects_normal = new List<GameObject>();
		mapObjects = new List<IMapQuadTreeObjectBase>();

		cornersInFrustum = new List<bool>();
		for(int i = 0; i < 8; ++i){
			cornersInFrustum.Add(false);
		}
	}

	private MapQuadTree AddChild(Vector3 _ttl, Vector3 _ttr, Vector3 _tbl, Vector3 _tbr, 
		Vector3 _btl, Vector3 _btr, Vector3 _bbl, Vector3 _bbr){
		MapQuadTree ret = new MapQuadTree(this);
		ret.SetTopCorners(_ttl, _ttr, _tbl, _tbr);
		ret.SetBottomCorners(_btl, _btr, _bbl, _bbr);

		return ret;
	}

	private void SetTopCorners(Vector3 _tl, Vector3 _tr, Vector3 _bl, Vector3 _br){
		ttl = _tl;	ttr = _tr;
		tbl = _bl;	tbr = _br;
	}

	private void SetBottomCorners(Vector3 _tl, Vector3 _tr, Vector3 _bl, Vector3 _br){
		btl = _tl;	btr = _tr;
		bbl = _bl;	bbr = _br;
	}

	private void SetRadius(){
		radius = Vector3.Distance(ttl, bbr) * 0.5f;
	}

	/// <summary>
	/// Returns true when four children were created. A leaf returns false after claiming its
	/// objects, so Build stops descending there.
	/// </summary>
	private bool SubDivide(List<GameObject> _objects, List<MapQuadTree> _allLowNodes){
		Vector3 ttTop = new Vector3((ttl.x + ttr.x) * 0.5f, ttl.y, ttl.z);
		Vector3 tbTop = new Vector3((tbl.x + tbr.x) * 0.5f, ttl.y, tbl.z);
		Vector3 ttLeft = new Vector3(ttl.x, ttl.y, (ttl.z + tbl.z) * 0.5f);
		Vector3 ttRight = new Vector3(ttr.x, ttl.y, (ttr.z + tbr.z) * 0.5f);

		Vector3 btTop = new Vector3((ttl.x + ttr.x) * 0.5f, btl.y, ttl.z);
		Vector3 bbTop = new Vector3((tbl.x + tbr.x) * 0.5f, btl.y, tbl.z);
		Vector3 btLeft = new Vector3(ttl.x, btl.y, (ttl.z + tbl.z) * 0.5f);
		Vector3 btRight = new Vector3(ttr.x, btl.y, (ttr.z + tbr.z) * 0.5f);

		// The center is the box midpoint: midway across x and z, and midway between the upper and
		// lower y.
		center = new Vector3(ttTop.x, (ttl.y + btl.y) * 0.5f, ttLeft.z);

		if(IsLowNode()){
			_allLowNodes.Add(this);
			// The index equals the leaf's position in the shared list, and leaves are numbered in
			// depth-first child order.
			index = _allLowNodes.Count - 1;

			SetObjectsInRange(_objects, _allLowNodes);

			// The sphere primitive is created inactive at the leaf center, named with the same
			// "_QT_" index suffix as the objects.
			GameObject boundsSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			boundsSphere.name = string.Format("{0}_QT_{1}", boundsSphere.name, index);
			boundsSphere.transform.position = center;
			boundsSphere.transform.localScale = Vector3.one;
			boundsSphere.SetActive(false);

			return false;
		}

		child = new List<MapQuadTree>();
		Vector3 xMiddle = new Vector3(center.x, ttl.y, center.z);
		Vector3 yMiddle = new Vector3(center.x, btl.y, center.z);		

		// The children keep the full y height and split XZ into quadrants, added in the order
		// larger-z/smaller-x, larger-z/larger-x, smaller-z/smaller-x, smaller-z/larger-x.
		child.Add(AddChild(ttl, ttTop, ttLeft, xMiddle, btl, btTop, btLeft, yMiddle));
		child.Add(AddChild(ttTop, ttr, xMiddle, ttRight, btTop, btr, yMiddle, btRight));
		child.Add(AddChild(ttLeft, xMiddle, tbl, tbTop, btLeft, yMiddle, bbl, bbTop));
		child.Add(AddChild(xMiddle, ttRight, tbTop, tbr, yMiddle, btRight, bbTop, bbr));

		return true;
	}

	private bool IsLowNode(){
		// The width is measured along the upper edge at larger z only.
		return Vector3.Distance(ttl, ttr) <= MIN_WIDTH;
	}

	private FrustumLocation IsInFrustum(){
		bool result = CamFrustum.instance.IsSphereIn(center, radius);

		if(!result){ 
			return FrustumLocation.Out; 
		}
		cornersInFrustum[(int)Corner.TL] = CamFrustum.instance.IsIn(ttl);
		cornersInFrustum[(int)Corner.TR] = CamFrustum.instance.IsIn(ttr);
		cornersInFrustum[(int)Corner.BL] = CamFrustum.instance.IsIn(tbl);
		cornersInFrustum[(int)Corner.BR] = CamFrustum.instance.IsIn(tbr);

		cornersInFrustum[(int)Corner.TL + 4] = CamFrustum.instance.IsIn(btl);
		cornersInFrustum[(int)Corner.TR + 4] = CamFrustum.instance.IsIn(btr);
		cornersInFrustum[(int)Corner.BL + 4] = CamFrustum.instance.IsIn(bbl);
		cornersInFrustum[(int)Corner.BR + 4] = CamFrustum.instance.IsIn(bbr);

		if( cornersInFrustum[(int)Corner.TL] && cornersInFrustum[(int)Corner.TR] && 
			cornersInFrustum[(int)Corner.BL] && cornersInFrustum[(int)Corner.BR] && 

			cornersInFrustum[(int)Corner.TL + 4] && cornersInFrustum[(int)Corner.TR + 4] && 
			cornersInFrustum[(int)Corner.BL + 4] && cornersInFrustum[(int)Corner.BR + 4]){
			return FrustumLocation.Completely_In;
		}

		return FrustumLocation.Partially_In;
	}

	private void SetObjectsInRange(List<GameObject> _objects, List<MapQuadTree> _allLowNodes){		
		int t = _allLowNodes.Count - 1;

		for(int i = 0; i < _objects.Count; ++i){	
			if(IsInRange(_objects[i])){
				// An object on a shared boundary goes to the first leaf that tests it, because
				// claimed objects are removed from the shared list below.
				mapObjects_normal.Add(_objects[i]);
				_objects[i].name = string.Format("{0}_QT_{1}", _objects[i].name, t);
			}
		}

		// Removal runs after the scan so the indexed loop above never skips elements.
		for(int i = 0; i < mapObjects_normal.Count; ++i){
			_objects.Remove(mapObjects_normal[i]);
		}
	}

	private bool IsInRange(GameObject _object){
		Vector3 temp = _object.transform.position;

		bool resultX = (ttl.x <= temp.x && temp.x <= ttr.x);
		// The bounds are inclusive on x and z, and y is ignored.
		bool resultZ = (tbl.z <= temp.z && temp.z <= ttl.z);

		return resultX && resultZ;
	}
}
