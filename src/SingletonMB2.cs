using UnityEngine;

// 사용법 : public class SquadDB : SingletonMB2<SquadDB>
// 용도 : UnityEngine.MonoBehaviour 을 상속 받은 싱글톤. DontDestroyOnLoad 을 호출하지 않는다.
public class SingletonMB2<T> : MonoBehaviour where T : MonoBehaviour
{
	protected	static	T	__instance;

	public static T instance
	{
		get
		{
			if (__instance == null)
			{
				__instance = (T)FindObjectOfType(typeof(T));
				if (FindObjectsOfType(typeof(T)).Length > 1)
				{
					Debug.LogError("[SingletonMB2] Something went really wrong " +
									" - there should never be more than 1 singleton!"
									+ " Reopening the scene might fix it.");
					return __instance;
				}

				if (__instance == null)
				{
					GameObject singleton = new GameObject("_" + typeof(T).ToString());
					__instance = singleton.AddComponent<T>();
				}
			}
			return __instance;
		}
	}
}
