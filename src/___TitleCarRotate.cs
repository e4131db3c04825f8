/*
 * Spins the object about its local y axis at 50 degrees per second.
 */
using UnityEngine;

public class ___TitleCarRotate : MonoBehaviour {

	void Update ()
	{
		this.gameObject.transform.Rotate(new Vector3(0, 50, 0) * Time.deltaTime);
	}
}
