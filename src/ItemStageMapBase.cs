/*
 * Tracks a map marker's state: which of four line sprites is visible, a focus flag, and a lock
 * flag that controls availability, starting locked.
 */
using UnityEngine;

public class ItemStageMapBase : MonoBehaviour {

public UISprite btnSelect;
public UISprite[] sprLines;
[System.NonSerialized] public Transform	follower;
[System.NonSerialized] public int dir;
[System.NonSerialized] public int prevDir;
[System.NonSerialized] public Vector3 offset;

protected GameObject  owner;
protected bool      focused;
protected bool		locked  = true;

/// <summary>
/// False until Unlock runs.
/// </summary>
public bool available { get { return !locked;}}

// ---------------------------------------------------------
public void SetLine(int _v){
	// Records the index even outside 0–3, which hides all four lines; sprLines needs at least four
	// entries.
	prevDir = _v;
	NGUITools.SetActive(sprLines[0].gameObject, _v == 0);
	NGUITools.SetActive(sprLines[1].gameObject, _v == 1);
	NGUITools.SetActive(sprLines[2].gameObject, _v == 2);
	NGUITools.SetActive(sprLines[3].gameObject, _v == 3);
}

// ---------------------------------------------------------
public void SetPosition(Vector3 _pos){ transform.position = _pos;}
public void SetFocus(bool _b){ focused = _b;}

// ---------------------------------------------------------
public virtual void Unlock	     (){ locked = false;}

}
