/*
 * Reads device and platform details for the client: a persistent per-install identifier, a numeric
 * platform code, and the locale's country, language and time zone read through Java interop. Also
 * sets the clipboard and checks or opens Play Store apps. The country, language and time-zone
 * getters share cached statics that CheckLocale fills all at once, so any getter that triggers a
 * refresh updates all three.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using Fabric.Crashlytics;

public class UnityUtil {

	public UnityUtil() {

	}

	public static string GetUniqueIdentifier () {
		// The identifier is made once and then read from PlayerPrefs, so it stays the same until
		// the preferences are cleared.
		if (PlayerPrefs.HasKey ("_U5_")) {
			return PlayerPrefs.GetString ("_U5_");
		}

		string _key = string.Empty;

		byte[] _b = new byte[16];
		for (int i = 0; i < 16; ++i) {
			_b [i] = (byte)Random.Range (0, 255);
			_key += _b [i].ToString ("X").PadLeft (2, '0');
		}
		// Random hex, a fresh GUID and the device model and name are combined before hashing, so
		// two devices of the same model still get different keys.
		_key = ConvertUtil.MD5 (_key + System.Guid.NewGuid ().ToString () + SystemInfo.deviceModel + SystemInfo.deviceName);

		PlayerPrefs.SetString("_U5_", _key);
		return _key;
	}

	private static string countryCode = string.Empty;
	private static string languageCode = string.Empty;
	private static string timeZoneId = string.Empty;
	
	public static string GetCountryCode (bool _recheck = false) {
		// An empty string means not yet read, so a locale that reports no country makes every call
		// query Java again. _recheck forces a refresh after a locale change.
		if (countryCode == string.Empty || _recheck) {
			CheckLocale ();
		}
		return countryCode;
	}
	
	public static string GetLanguageCode (bool _recheck = false) {
		if (languageCode == string.Empty || _recheck) {
			CheckLocale ();
		}
		return languageCode;
	}

	public static string GetTimeZoneId (bool _recheck = false) {
		if (timeZoneId == string.Empty || _recheck) {
			CheckLocale ();
		}
		return timeZoneId;
	}

	public static void SetClipboard(string _text)
	{
		AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		// The clipboard calls are posted to the activity's UI thread. This method returns before
		// the clipboard is actually set.
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			
			AndroidJavaObject clipBoard = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
			AndroidJavaClass ClipData = new AndroidJavaClass ("android.content.ClipData");
			
			AndroidJavaObject clipDataObj = ClipData.CallStatic<AndroidJavaObject> ("newPlainText", "simple text", _text);
			
			clipBoard.Call("setPrimaryClip", clipDataObj);
		}));

	}

	public static string GetDeviceType () {
		// "99" is returned for any platform not listed. Both editors share "0", and several
		// console or Store variants share one code each.
		string _deviceType = "99";
		switch (Application.platform) {
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.WindowsEditor:
			_deviceType = "0";
			break;
		case RuntimePlatform.IPhonePlayer:
			_deviceType = "1";
			break;
		case RuntimePlatform.Android:
			_deviceType = "2";
			break;
		case RuntimePlatform.TizenPlayer:
			_deviceType = "3";
			break;
		case RuntimePlatform.WindowsPlayer:
			_deviceType = "4";
			break;
		case RuntimePlatform.WindowsWebPlayer:
			_deviceType = "5";
			break;
		case RuntimePlatform.OSXPlayer:
			_deviceType = "6";
			break;
		case RuntimePlatform.OSXWebPlayer:
		case RuntimePlatform.OSXDashboardPlayer:
			_deviceType = "7";
			break;
		case RuntimePlatform.LinuxPlayer:
			_deviceType = "8";
			break;
		case RuntimePlatform.WP8Player:
			_deviceType = "10";
			break;
		case RuntimePlatform.PS3:
		case RuntimePlatform.PSP2:
		case RuntimePlatform.PS4:
			_deviceType = "11";
			break;
		case RuntimePlatform.XBOX360:
		case RuntimePlatform.XboxOne:
			_deviceType = "12";
			break;
		case RuntimePlatform.WiiU:
			_deviceType = "13";
			break;
		case RuntimePlatform.WebGLPlayer:
			_deviceType = "14";
			break;
		case RuntimePlatform.tvOS:
			_deviceType = "15";
			break;
		case RuntimePlatform.WSAPlayerX86:
		case RuntimePlatform.WSAPlayerX64:
		case RuntimePlatform.WSAPlayerARM:
			_deviceType = "16";
			break;
		case RuntimePlatform.SamsungTVPlayer:
			_deviceType = "17";
			break;
		}
		
		return _deviceType;
	}

	static void CheckLocale() {
		
		using (AndroidJavaClass _loc = new AndroidJavaClass("java.util.Locale")) {
			using (AndroidJavaObject _locDef = _loc.CallStatic<AndroidJavaObject>("getDefault")) {
				countryCode = _locDef.Call<string>("getCountry");
				languageCode = _locDef.Call<string>("getLanguage");
				
				countryCode = countryCode.ToUpper();
				// Language is lowercased with underscores turned to hyphens, so "zh_Hans_CN"
				// becomes "zh-hans-cn". The tests below then fold it to "zh-cn".
				languageCode = languageCode.ToLower().Replace('_', '-');
				if (languageCode == "zh" && (countryCode == "TW" || countryCode == "HK" || countryCode == "MO")) {
					languageCode = "zh-tw";
				}
				
				if (languageCode == "zh-rcn" || languageCode == "zh-hans" || languageCode == "zh-hans-cn" || languageCode == "zh-hans-hk" || languageCode == "zh-hans-mo" || languageCode == "zh-hans-sg" || languageCode == "zh-cn" || languageCode == "zh-sg") {
					languageCode = "zh-cn";
				}
				if (languageCode == "zh-ttw" || languageCode == "zh-hant" || languageCode == "zh-hant-hk" || languageCode == "zh-hant-tw" || languageCode == "zh-hant-mo" || languageCode == "zh-hk" || languageCode == "zh-tw" || languageCode == "zh-mo") {
					languageCode = "zh-tw";
				}
				// A bare "zh" with no script or region defaults to simplified, "zh-cn".
				if (languageCode == "zh") {
					languageCode = "zh-cn";
				}
			}
		}

		// The time zone is read separately, so a failure here is logged and leaves only timeZoneId
		// empty; country and language are kept.
		try {
			
			AndroidJavaObject _gc = new AndroidJavaObject("java.util.GregorianCalendar");
			timeZoneId = _gc.Call<AndroidJavaObject>("getTimeZone").Call<string>("getID");
			
		} catch(System.Exception ex) {
			Crashlytics.RecordCustomException(ex.GetType().Name, ex.Message, ex.StackTrace);
			timeZoneId = string.Empty;
		}
	}

	public static void OpenMarket (string bundleID){
		Application.OpenURL(GetMarketURL(bundleID));
	}
	
	public static bool IsInstalled(string bundleID){
		using (AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject> ("currentActivity")) {
				using (AndroidJavaObject packageManager = ca.Call<AndroidJavaObject> ("getPackageManager")) {
					try {
						// A null launch intent means the package is absent or has no launchable
						// activity, and both count as not installed. A Java exception also yields
						// false.
						AndroidJavaObject launch = packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage", bundleID);
						return (launch != null);
					} catch (System.Exception) {
						return false;
					}
				}
			}
		}
	}
	
	public static string GetMarketURL (string bundleID){
		// The market: scheme opens the app's page in the Play Store app rather than a browser.
		return "market://details?id=" + bundleID;
	}

}
