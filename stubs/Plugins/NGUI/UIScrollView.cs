// Stands in for NGUI's lists: UIScrollView, UIWrapContent, UICenterOnChild, UIGrid, UITable.
// Moves are instant (no springs, no drag momentum); the content moves, the panel's clip offset follows.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public bool disableDragIfFits;
	public bool restrictWithinPanel = true;
	public UIScrollBar verticalScrollBar;
	public Vector3 currentMomentum;

	private UIPanel panel { get { return GetComponent<UIPanel>(); } }
	private bool mSettingBar;

	// The vertical bar shows the content's place and drives the view.
	void Start()
	{
		if (verticalScrollBar == null) return;
		UpdateScrollbars(false);
		EventDelegate.Add(verticalScrollBar.onChange, UpdatePosition);
	}

	// No spring runs here.
	public void DisableSpring() { }

	// Bounds are measured on each use.
	public void InvalidateBounds() { }

	// Moves the content; the clip region stays where it was.
	public void MoveRelative(Vector3 _relative)
	{
		transform.localPosition += _relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(_relative.x, _relative.y);
		UpdateScrollbars(false);
	}

	// Moves the content back inside the clip region; true when it moved.
	public bool RestrictWithinBounds(bool _instant)
	{
		UIPanel p = panel;
		if (p == null) return false;
		Bounds b = NGUIMath.WidgetBounds(transform, transform);
		Vector4 r = p.finalClipRegion;
		Vector3 off = new Vector3(
			movement == Movement.Vertical ? 0f : Constrain(b.min.x, b.max.x, r.x, r.z, false),
			movement == Movement.Horizontal ? 0f : Constrain(b.min.y, b.max.y, r.y, r.w, true), 0f);
		if (off.sqrMagnitude < 0.01f) return false;
		MoveRelative(off);
		return true;
	}

	// Offset that brings [_min,_max] into the view; content smaller than the view is aligned to its top (or left).
	private static float Constrain(float _min, float _max, float _center, float _size, bool _alignMax)
	{
		float lo = _center - _size * 0.5f, hi = _center + _size * 0.5f;
		if (_max - _min <= _size) return _alignMax ? hi - _max : lo - _min;
		if (_min > lo) return lo - _min;
		if (_max < hi) return hi - _max;
		return 0f;
	}

	// Sets the vertical bar from the content's place: value 0 at the top, 1 at the bottom.
	public void UpdateScrollbars(bool _recalculateBounds)
	{
		UIPanel p = panel;
		if (verticalScrollBar == null || p == null) return;
		Bounds b = ContentBounds();
		Vector4 r = p.finalClipRegion;
		float content = b.size.y;
		mSettingBar = true;
		verticalScrollBar.barSize = Mathf.Min(1f, r.w / content);
		verticalScrollBar.value = content <= r.w ? 0f : (b.max.y - (r.y + r.w * 0.5f)) / (content - r.w);
		mSettingBar = false;
	}

	// Moves the content to the place the vertical bar's value shows.
	public void UpdatePosition()
	{
		UIPanel p = panel;
		if (verticalScrollBar == null || p == null || mSettingBar) return;
		Bounds b = ContentBounds();
		Vector4 r = p.finalClipRegion;
		float extra = b.size.y - r.w;
		if (extra <= 0f) return;
		float now = b.max.y - (r.y + r.w * 0.5f);
		MoveRelative(new Vector3(0f, verticalScrollBar.value * extra - now, 0f));
	}

	// Bounds of the content; a UIWrapContent's rows count from its minIndex to its maxIndex, also those not laid out.
	private Bounds ContentBounds()
	{
		Bounds b = NGUIMath.WidgetBounds(transform, transform);
		UIWrapContent wrap = GetComponentInChildren<UIWrapContent>();
		if (wrap == null || wrap.minIndex == wrap.maxIndex) return b;
		Vector3 axis = movement == Movement.Vertical ? Vector3.up : Vector3.right;
		b.Encapsulate(transform.InverseTransformPoint(wrap.transform.TransformPoint(axis * (wrap.minIndex - 0.5f) * wrap.itemSize)));
		b.Encapsulate(transform.InverseTransformPoint(wrap.transform.TransformPoint(axis * (wrap.maxIndex + 0.5f) * wrap.itemSize)));
		return b;
	}
}

// Keeps a few children under a scroll view and moves each one that leaves the view to the other end,
// telling onInitializeItem its new index: realIndex = position / itemSize (negative downward when vertical).
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	// Bounds of realIndex; equal values mean no bounds.
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;
	// True until Start has laid the children out.
	public bool mFirstTime = true;

	protected UIScrollView mScroll;
	protected UIPanel mPanel;
	protected List<Transform> mChildren = new List<Transform>();

	private bool horizontal { get { return mScroll == null || mScroll.movement != UIScrollView.Movement.Vertical; } }

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mPanel != null) mPanel.onClipMove += WrapContent;
		mFirstTime = false;
	}

	protected virtual void OnDestroy()
	{
		if (mPanel != null) mPanel.onClipMove -= WrapContent;
	}

	// Lays the children out in their current order along the movement.
	public void SortBasedOnScrollMovement()
	{
		Collect();
		if (horizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		ResetChildPositions();
	}

	// Lays the children out in name order.
	public void SortAlphabetically()
	{
		Collect();
		mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		ResetChildPositions();
	}

	public virtual void WrapContent()
	{
		if (mPanel == null || mChildren.Count == 0) return;
		float span = itemSize * mChildren.Count;
		Vector3[] c = mPanel.worldCorners;
		Vector3 center = transform.InverseTransformPoint(Vector3.Lerp(c[0], c[2], 0.5f));
		bool allInRange = true;
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			if (t == null) continue;
			Vector3 pos = t.localPosition, at = pos;
			float d = horizontal ? pos.x - center.x : pos.y - center.y;
			bool far = d < -span * 0.5f || d > span * 0.5f;
			// A far move shifts the child span by span while its index stays in bounds.
			while (d < -span * 0.5f || d > span * 0.5f)
			{
				float shift = d < 0f ? span : -span;
				if (horizontal) pos.x += shift; else pos.y += shift;
				int real = RealIndex(pos);
				if (minIndex != maxIndex && (real < minIndex || maxIndex < real)) { allInRange = false; break; }
				at = pos;
				d += shift;
			}
			if (at != t.localPosition)
			{
				t.localPosition = at;
				UpdateItem(t, i);
			}
			else if (mFirstTime && !far) UpdateItem(t, i);
		}
		if (mScroll != null) mScroll.restrictWithinPanel = !allInRange;
	}

	private void Collect()
	{
		mPanel = GetComponentInParent<UIPanel>();
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		mChildren.Clear();
		foreach (Transform t in transform) mChildren.Add(t);
	}

	private void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	private int RealIndex(Vector3 _pos)
	{
		return Mathf.RoundToInt((horizontal ? _pos.x : _pos.y) / itemSize);
	}

	private void UpdateItem(Transform _item, int _index)
	{
		if (onInitializeItem != null) onInitializeItem(_item.gameObject, _index, RealIndex(_item.localPosition));
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	public GameObject centeredObject { get; private set; }

	// Moves the scroll view so the target sits at the centre of the clip region.
	public void CenterOn(Transform _target)
	{
		UIPanel panel = GetComponentInParent<UIPanel>();
		UIScrollView view = panel != null ? panel.GetComponent<UIScrollView>() : null;
		if (view == null || _target == null) return;
		Vector3[] c = panel.worldCorners;
		Transform space = view.transform.parent;
		Vector3 center = Vector3.Lerp(c[0], c[2], 0.5f), target = _target.position;
		if (space != null) { center = space.InverseTransformPoint(center); target = space.InverseTransformPoint(target); }
		Vector3 off = center - target;
		off.z = 0f;
		if (view.movement == UIScrollView.Movement.Horizontal) off.y = 0f;
		if (view.movement == UIScrollView.Movement.Vertical) off.x = 0f;
		view.MoveRelative(off);
		centeredObject = _target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Cells per line; 0 puts all in one line.
	public int maxPerLine = 0;

	void Start() { Reposition(); }

	public void AddChild(Transform _trans)
	{
		_trans.parent = transform;
		Reposition();
	}

	// Places the active children in cells from the top-left, in child order.
	public void Reposition()
	{
		int i = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			int a = maxPerLine > 0 ? i % maxPerLine : i, b = maxPerLine > 0 ? i / maxPerLine : 0;
			int x = arrangement == Arrangement.Horizontal ? a : b, y = arrangement == Arrangement.Horizontal ? b : a;
			t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
			i++;
		}
	}
}

public class UITable : MonoBehaviour
{
	// Cells per row; 0 puts all in one row.
	public int columns = 0;
	public Vector2 padding = Vector2.zero;

	void Start() { Reposition(); }

	// Places the active children by their widget bounds, rows going down from the top-left.
	public void Reposition()
	{
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			Bounds b = NGUIMath.WidgetBounds(t, t);
			t.localPosition = new Vector3(x + padding.x - b.min.x, y - padding.y - b.max.y, t.localPosition.z);
			x += b.size.x + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, b.size.y + padding.y * 2f);
			if (columns > 0 && ++col >= columns) { col = 0; x = 0f; y -= rowHeight; rowHeight = 0f; }
		}
	}
}
