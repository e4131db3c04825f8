/*
 * Loads a data file by relative path, using a copy in the app's persistent storage when one exists
 * and otherwise fetching it from the bundled streaming assets and caching it there. All three
 * methods try the persistent copy first, then wait on a WWW request, because bundled assets on
 * Android sit inside the package and File cannot open them. A successful fetch is written back, so
 * later calls take the fast branch. If that write fails, the error goes to Crashlytics and the
 * read methods show a notice, but the fetched content is still returned. A failed fetch caches
 * nothing and returns null, so a later call tries again.
 */
using UnityEngine;
using System.IO;
using Fabric.Crashlytics;

public class StreamingAssetUtil
{
	public StreamingAssetUtil ()
	{
	}
	
	public static string ReadText(string _filepath)
	{
		string _inputPath = Path.Combine(Application.persistentDataPath, _filepath);
		if (File.Exists(_inputPath)) {
			return File.ReadAllText(_inputPath);
		}

		string _assetpath = Path.Combine(Application.streamingAssetsPath, _filepath);
		WWW www = new WWW(_assetpath);
		
		// Spins on the calling thread until the request finishes, so the method returns
		// synchronously.
		while (!www.isDone) { }
		
		if (string.IsNullOrEmpty(www.error)) {
			try {
				File.WriteAllText(_inputPath, www.text);
			} catch (System.Exception ex) {
				Crashlytics.RecordCustomException(ex.GetType().Name, ex.Message, ex.StackTrace);
				PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5.0f);
			}
			return www.text;
		}
		return null;
	}

	public static byte[] ReadBytes(string _filepath)
	{
		string _inputPath = Path.Combine(Application.persistentDataPath, _filepath);
		if (File.Exists(_inputPath)) {
			return File.ReadAllBytes(_inputPath);
		}

		string _assetpath = Path.Combine(Application.streamingAssetsPath, _filepath);
		WWW www = new WWW(_assetpath);
		
		while (!www.isDone) { }
		
		if (string.IsNullOrEmpty(www.error)) {
			try {
				File.WriteAllBytes(_inputPath, www.bytes);
			} catch (System.Exception ex) {
				Crashlytics.RecordCustomException(ex.GetType().Name, ex.Message, ex.StackTrace);
				PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5.0f);
			}
			return www.bytes;
		}
		return null;
	}

	public static bool FileExists(string _filepath)
	{
		string _inputPath = Path.Combine(Application.persistentDataPath, _filepath);
		if (File.Exists(_inputPath)) {
			return true;
		}

		string _assetpath = Path.Combine(Application.streamingAssetsPath, _filepath);
		WWW www = new WWW(_assetpath);
		
		while (!www.isDone) { }
		
		// Checking existence copies the asset into storage as a side effect; a failed write is
		// only logged and still yields true.
		if (string.IsNullOrEmpty(www.error)) {
			try {
				File.WriteAllBytes(_inputPath, www.bytes);
			} catch (System.Exception ex) {
				Crashlytics.RecordCustomException(ex.GetType().Name, ex.Message, ex.StackTrace);
			}
			return true;
		} else {
			return false;
		}
	}
}
