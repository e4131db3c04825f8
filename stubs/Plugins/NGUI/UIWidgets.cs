// Stands in for NGUI's drawing side: UIRect, UIWidget (UILabel, UISprite, UITexture), UIPanel, UIRoot, UICamera.
// Nothing is drawn; the state is kept so scripts and the host's text view can read it.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// The camera that would draw this rect.
	public Camera anchorCamera { get { return UICamera.mainCamera; } }

	// Anchors to another object with edge offsets; no layout is computed here.
	public void SetAnchor(GameObject _go, int _left = 0, int _bottom = 0, int _right = 0, int _top = 0) { }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	// Corners of the widget rect (centred on its transform) in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			float x = width * 0.5f, y = height * 0.5f;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(-x, -y, 0f)), t.TransformPoint(new Vector3(-x, y, 0f)),
				t.TransformPoint(new Vector3(x, y, 0f)), t.TransformPoint(new Vector3(x, -y, 0f)) };
		}
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public float fillAmount = 1f;
}

// The widgets under a panel are its GetComponentsInChildren<UIWidget>() that have no nearer UIPanel.
public class UIPanel : UIRect
{
	// Panels that are enabled on active objects.
	public static List<UIPanel> list = new List<UIPanel>();

	public int depth;
	// Clip rect in the panel's space: centre x, y and size z, w.
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

	private float mAlpha = 1f;
	private Vector2 mClipOffset;
	internal System.Action onClipMove;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove();
		}
	}

	public Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}

	// Clip rect corners in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, x1 = r.x + r.z * 0.5f, y0 = r.y - r.w * 0.5f, y1 = r.y + r.w * 0.5f;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	protected virtual void OnEnable()
	{
		list.RemoveAll(p => p == null);
		if (!list.Contains(this)) list.Add(this);
	}
	protected virtual void OnDisable() { list.Remove(this); }
	protected virtual void OnDestroy() { list.Remove(this); }
}

public class UIRoot : MonoBehaviour { }

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	// The touch of the event being handled; the host sets its position.
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	// The camera of the first UICamera, else the main camera.
	public static Camera mainCamera
	{
		get
		{
			UICamera c = FindObjectOfType<UICamera>();
			Camera cam = c != null ? c.GetComponent<Camera>() : null;
			return cam != null ? cam : Camera.main;
		}
	}
}

// Stands in for NGUI's TypewriterEffect: the label's text shows whole at once.
public class TypewriterEffect : MonoBehaviour { }
