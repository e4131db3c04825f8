/*
 * Passes storage-permission queries and requests to methods on the current Android activity,
 * exposed as static methods that use the instance registered in Awake. A request stores the
 * caller's callback, and the result arrives later as a string in
 * OnComplete_RequestStoragePermission.
 */
using UnityEngine;
using System;

public class PermissionControl : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; every static method dereferences it, so none of them may run before this
	/// component has awoken.
	/// </summary>
	private static PermissionControl instance = null;

	private AndroidJavaObject unityPlayerActivity;
    private System.Action<bool> onRequestPermission = (bool _success) => { };
	
	public static bool HaveStoragePermission()
	{
		return instance.unityPlayerActivity.Call<bool>("HaveStoragePermission");
	}

	public static bool ShouldShowStoragePermissionDesc()
	{
		return instance.unityPlayerActivity.Call<bool>("ShouldShowStoragePermissionDesc");
	}

    public static void RequestStoragePermission(System.Action<bool> _onRequestPermission)
	{
        UserStorage.User.didStoragePermissionRequest = true;        // 암것도 판단하지 않고 요청했음 처리

        instance.onRequestPermission = _onRequestPermission;
		instance.unityPlayerActivity.Call("RequestStoragePermission");
	}
	
	/// <summary>
	/// Only the exact string success counts as granted; any other result passes false.
	/// </summary>
	public void OnComplete_RequestStoragePermission(string _result)
	{
        instance.onRequestPermission("success" == _result);
	}




    void Awake()
    {
        instance = this;
        this.InitUnityPlayerActivity();
    }

    void InitUnityPlayerActivity()
    {
        var _name = "com.unity3d.player.UnityPlayer";
        var unityPlayerClass = new AndroidJavaClass(_name);
        if(unityPlayerClass == null)
        {
            Debug.LogError(string.Format("PermissionControl - {0} is not found", _name));
        }
        
        // Reads the static currentActivity field of Unity's Android player class.
        this.unityPlayerActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        if(this.unityPlayerActivity == null)
        {
            Debug.LogError("PermissionControl - null == unityPlayerActivity");
        }
    }
}
