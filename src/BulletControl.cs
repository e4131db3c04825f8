using UnityEngine;

/// <summary>
/// A shot of the car's gun: it flies straight ahead at its height and breaks the first obstacle it reaches.
/// </summary>
public class BulletControl : MonoBehaviour
{
	public float life = 2f;

	GameModeBase ctlGame;
	float speed;

	public void Init(float _pivotY, float _speedOffset)
	{
		ctlGame = FindObjectOfType<GameModeBase>();
		speed = _speedOffset * 2f;
		Vector3 p = transform.position;
		p.y = _pivotY;
		transform.position = p;
	}

	void Update()
	{
		if (ctlGame == null || Game.isPaused)
			return;

		transform.position += transform.forward * speed * Game.deltaTime;
		life -= Game.deltaTime;

		Obstacle target = ctlGame.mgrTrack.FindClosestObstacle(transform.position, 0.5f);
		if (target != null)
			target.Shot();
		if (target != null || life <= 0f)
			Destroy(gameObject);
	}
}
