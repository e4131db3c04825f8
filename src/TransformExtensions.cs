using UnityEngine;

/// <summary>
/// One axis of a transform's position or scale.
/// </summary>
public static class TransformExtensions
{
	public static void AddPositionX(this Transform _tf, float _x)
	{
		_tf.position += new Vector3(_x, 0f, 0f);
	}

	public static void AddPositionY(this Transform _tf, float _y)
	{
		_tf.position += new Vector3(0f, _y, 0f);
	}

	public static void AddPositionZ(this Transform _tf, float _z)
	{
		_tf.position += new Vector3(0f, 0f, _z);
	}

	public static void SetPositionX(this Transform _tf, float _x)
	{
		Vector3 pos = _tf.position;
		pos.x = _x;
		_tf.position = pos;
	}

	public static void SetPositionY(this Transform _tf, float _y)
	{
		Vector3 pos = _tf.position;
		pos.y = _y;
		_tf.position = pos;
	}

	public static void SetLocalPositionY(this Transform _tf, float _y)
	{
		Vector3 pos = _tf.localPosition;
		pos.y = _y;
		_tf.localPosition = pos;
	}

	public static void SetLocalScaleX(this Transform _tf, float _x)
	{
		Vector3 scale = _tf.localScale;
		scale.x = _x;
		_tf.localScale = scale;
	}

	/// <summary>
	/// The center of the object's collider, or its position when it has none.
	/// </summary>
	public static Vector3 GetCenterPosition(this Transform _tf)
	{
		Collider collider = _tf.GetComponent<Collider>();
		return collider != null ? collider.bounds.center : _tf.position;
	}
}
