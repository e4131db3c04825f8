/*
 * Bridges to an Android Java plugin that checks, launches or fetches other apps by package name.
 * The static constructor gets the plugin object once through its static instance call, and each
 * public method passes the package name to the Java method of the same name. On other platforms
 * nothing is called, and isInstalledApplication returns false.
 */
using UnityEngine;

public class AppJumpManager
{
    static AppJumpManager()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;
        using( var pluginClass = new AndroidJavaClass("com.appjump.AppJumpActivity"))
        {
            _plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
        }
    }

	private static AndroidJavaObject _plugin;

	/**
	 * 设备是否安装了这个应用
	 * 
	 * packageName 安卓应用的包名
	 */
	public static bool isInstalledApplication(string packageName)
	{
		if(Application.platform == RuntimePlatform.Android)
			return _plugin.Call<bool>("isInstalledApplication",packageName);
		return false;
	}
	/**
	 *: 直接去启动应用
	 * 
	 * 设备如果没有安装目标应用则启动安卓应用市场，去下载此应用
	 */
	public static void anotherAppJump(string packageName)
	{
		if(Application.platform == RuntimePlatform.Android)
			_plugin.Call("anotherAppJump",packageName);
	}
	/**
	 * 没有权限方法启动给出的报名应用则去应用中心下载
	 */
	public static void goDownloadLink(string packageName)
	{
		if(Application.platform == RuntimePlatform.Android)
			_plugin.Call("goDownloadLink",packageName);
	}

}
