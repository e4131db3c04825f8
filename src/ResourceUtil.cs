/*
 * Loads assets from Resources or, when a bundle name is given, through AssetBundleManager, and
 * builds game objects, audio sources and UI textures on top of those loads. Every loader logs an
 * error and returns null for an empty path or a missing asset. The FromBundle variants look the
 * bundle name up in AssetBundleSettings and then follow the same path as an explicit name. All
 * instances are created through Instantiate, so each keeps its prefab's name.
 */
using UnityEngine;

public class ResourceUtil
{
	#region Template Method Pattern
	public	static T Load<T>(string _res, string _abName) where T : Object
	{
		if(string.IsNullOrEmpty(_res))
		{
			Debug.LogError(string.Format("{0} {1}:: {2}={4}, {3}={5}", "[CUBIE::" + typeof(ResourceUtil) + "]", "Load", "ab", "res", _abName, _res));
			return null;
		}

		T asset = null;
		// An empty _abName falls back to Resources.Load, so a bundle lookup that yields an empty
		// name loads from Resources instead.
		if(string.IsNullOrEmpty(_abName))
		{
			asset = Resources.Load<T>(_res);
		}
		else
		{
			asset = SingletonMB<AssetBundleManager>.instance.LoadAsset<T>(_res, _abName);
		}
		
		if(asset == null)
		{
			Debug.LogError(string.Format("{0} {1}:: {2}, {3}={4}, {5}={6}", "[CUBIE::" + typeof(ResourceUtil) + "]", "Load", "not loaded", "ab", _abName, "res", _res));
			return null;
		}
		return asset;
	}
	
	public	static T Load<T>(string _res) where T : Object
	{
		if(string.IsNullOrEmpty(_res))
		{
			Debug.LogError(string.Format("{0} {1}:: {2}={3}", "[CUBIE::" + typeof(ResourceUtil) + "]", "Load", "res", _res));
			return null;
		}
		
		T asset = Resources.Load<T>(_res);
		
		if(asset == null)
		{
			Debug.LogError(string.Format("{0} {1}:: {2}, {3}={4}", "[CUBIE::" + typeof(ResourceUtil) + "]", "Load", "not loaded", "res", _res));
			return null;
		}
		return asset;
	}
	
	
	/// <summary>
	/// _res 경로에서 번들 이름을 찾는다.
	/// </summary>
	/// <returns>The from bundle.</returns>
	/// <param name="_res">Resource path.</param>
	/// <typeparam name="T">asset type.</typeparam>
	public	static T LoadFromBundle<T>(string _res) where T : Object
	{
		// The bundle name comes from the resource path, and the call then behaves exactly like
		// Load with that name.
		string abName = AssetBundleSettings.instance.GetBundleName(_res);
		return Load<T>(_res, abName);
	}
	
	
	public	static GameObject CreateGameObject(Transform _parent, string _res, string _abName)
	{
		GameObject prefab = Load<GameObject>(_res, _abName);
		if(prefab == null) return null;
		return Instantiate(prefab, _parent);
	}

	public	static GameObject CreateGameObject(string _res)
	{
		return CreateGameObject(null, _res);
	}
	
	/// <summary>
	/// Loads only from Resources; the overload above is the one that takes a bundle name.
	/// </summary>
	public	static GameObject CreateGameObject(Transform _parent, string _res)
	{
		if(string.IsNullOrEmpty(_res))
		{
			Debug.LogError(string.Format("{0} {1}:: {2}={3}", "[CUBIE::" + typeof(ResourceUtil) + "]", "CreateGameObject", "res", _res));
			return null;
		}
		
		var prefab = Resources.Load<GameObject>(_res);
		if(prefab == null)
		{
			Debug.LogError(string.Format("{0} {1}:: {2}, {3}={4}", "[CUBIE::" + typeof(ResourceUtil) + "]", "CreateGameObject", "not loaded", "res", _res));
			return null;
		}
		
		return Instantiate(prefab, _parent);
	}
	
	/// <summary>
	/// Instantiate GameObject and set prefab name to original object name.
	/// </summary>
	/// <returns>The instantiate.</returns>
	/// <param name="_prefab">Prefab.</param>
	public	static GameObject Instantiate(GameObject _prefab)
	{
		return Instantiate(_prefab, null);
	}
	
	/// <summary>
	/// Instantiate GameObject and set prefab name to original object name.
	/// </summary>
	/// <returns>The instantiate.</returns>
	/// <param name="_prefab">Prefab.</param>
	public	static GameObject Instantiate(GameObject _prefab, Transform _parent)
	{
		var obj = Object.Instantiate(_prefab) as GameObject;
		// Copying the prefab name keeps the "(Clone)" suffix that Object.Instantiate adds off the
		// new object.
		obj.name = _prefab.name;
		// Setting transform.parent keeps the world position; with a null parent the object stays
		// at the scene root.
		if(_parent != null) obj.transform.parent = _parent;
		return obj;
	}
	
	/// <summary>
	/// 경로를 기준으로 AssetBundle을 찾아 로드한 후 게임 오브젝트를 생성한다.
	/// </summary>
	public	static GameObject CreateGameObjectFromBundle(Transform _parent, string _res)
	{
		string abName = AssetBundleSettings.instance.GetBundleName(_res);
		return CreateGameObject(_parent, _res, abName);
	}
	
	
	public	static AudioSource CreateAudioSource(Transform _parent, string _res, string _abName)
	{
		var obj = CreateGameObject(_parent, _res, _abName);
		if(obj == null) return null;
		var audio = obj.GetComponent<AudioSource>();
		if(audio == null)
		{
			Debug.LogError(string.Format("{0} {1}:: {2}, {3}={4}, {5}={6}", "[CUBIE::" + typeof(ResourceUtil) + "]", "CreateAudioSource", "obj.AudioSource is null", "ab", _abName, "res", _res));
			return null;
		}
		// REF. http://docs.unity3d.com/ScriptReference/AudioClip.LoadAudioData.html
		audio.clip.LoadAudioData();
		audio.playOnAwake = false;
		audio.Stop();
		return audio;
	}
	#endregion
	
	#region Non-Template Method Pattern
	/// <summary>
	/// _uiTexture의 이미지로 _abName 번들에 있는 Texture 리소스를 로드하여 세팅한다.
	/// </summary>
	public	static void SetTexture(UITexture _uiTexture, string _res, string _abName)
	{
		// On failure Load returns null and the UITexture is cleared; the overload below leaves the
		// current texture instead.
		_uiTexture.mainTexture = Load<Texture>(_res, _abName);
	}
	
	/// <summary>
	/// _uiTexture의 이미지를 넘어온 경로를 활용해 Texture 리소스를 로드하여 세팅한다.
	/// </summary>
	public	static void SetTexture(UITexture _uiTexture, string _res)
	{
		if(string.IsNullOrEmpty(_res))
		{
			Debug.LogError(string.Format("{0} {1}:: {2}={3}", "[CUBIE::" + typeof(ResourceUtil) + "]", "SetTexture", "res", _res));
			return;
		}
		
		Texture tex = Resources.Load<Texture>(_res);
		if(tex == null)
		{
			Debug.LogError(string.Format("{0} {1}:: {2}, {3}={4}", "[CUBIE::" + typeof(ResourceUtil) + "]", "SetTexture", "not loaded", "res", _res));
			return;
		}
		_uiTexture.mainTexture = tex;
	}
	#endregion
}
