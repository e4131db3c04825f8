using UnityEngine;

/// <summary>
/// The game camera (a child of _GamePlayCore): it follows its target from behind and above at the
/// setting's distance, eases in from afar at the start, and shakes on crashes.
/// </summary>
public class GameCamera : MonoBehaviour
{
	public GameCameraSetting setting = new GameCameraSetting { fov = 40f, fovLow = 45f, fovHigh = 35f, dist = 7f, distRev = 7f, distRatio = 0f, lerp = 5f, lerpRev = 5f };

	Transform target;
	TYPE_CAMERA_TARGET targetType;
	Camera cam;
	float zoom = 1f;
	float shakeRemain;
	bool shakeRotation;

	void Awake()
	{
		cam = GetComponent<Camera>();
	}

	public void SetFollowTarget(Transform _target, TYPE_CAMERA_TARGET _type)
	{
		target = _target;
		targetType = _type;
	}

	public void ResetSetting(GameCameraSetting _setting)
	{
		setting = _setting;
	}

	public void Shake(float _duration, bool _withRotation)
	{
		shakeRemain = _duration;
		shakeRotation = _withRotation;
	}

	// From a wider view to the follow distance; without the tween, at once.
	public void StartZoomIn(bool _tween)
	{
		zoom = _tween ? 1.6f : 1f;
	}

	void LateUpdate()
	{
		if (cam != null)
			cam.fieldOfView = setting.fov;
		if (target == null)
			return;

		float dt = Time.deltaTime;
		zoom = Mathf.MoveTowards(zoom, 1f, dt * 0.6f);
		float dist = (targetType == TYPE_CAMERA_TARGET.boss ? setting.distRev : setting.dist) * zoom;
		Vector3 want = target.position + new Vector3(0f, 0.75f, -0.66f) * dist;
		float lerp = targetType == TYPE_CAMERA_TARGET.boss ? setting.lerpRev : setting.lerp;
		transform.position = Vector3.Lerp(transform.position, want, Mathf.Clamp01(lerp * dt));
		transform.rotation = Quaternion.LookRotation(target.position - transform.position);

		if (shakeRemain > 0f)
		{
			shakeRemain -= dt;
			transform.position += Random.insideUnitSphere * 0.1f;
			if (shakeRotation)
				transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, Random.Range(-2f, 2f));
		}
	}
}
