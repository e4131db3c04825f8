using UnityEngine;

public class ImageShareAndroid : ImageShareBase
{
	public override void Share (Texture2D _image, string _msg)
	{
		// 先に_imageをなんとか画像にしとく
		// なので、そこは関係ない。
		base.WriteImage(_image);
		
		var JavaIntent = new AndroidJavaClass("android.content.Intent");

		var intent = new AndroidJavaObject ("android.content.Intent");

		intent.Call<AndroidJavaObject> ("setAction", JavaIntent.GetStatic<string>("ACTION_SEND"));
		intent.Call<AndroidJavaObject> ("setType", "image/*");
		intent.Call<AndroidJavaObject> ("putExtra", JavaIntent.GetStatic<string>("EXTRA_TEXT"), _msg);
		
		var uriClass = new AndroidJavaClass("android.net.Uri");

		var file = new AndroidJavaObject("java.io.File", GetImagePath());
		AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject> ("fromFile", file);

		// The file Uri is attached as EXTRA_STREAM only if the file exists, so a failed write
		// still sends the text alone.
		bool isExist = file.Call<bool> ("exists");

		if(isExist)
		{
			intent.Call<AndroidJavaObject> ("putExtra", JavaIntent.GetStatic<string>("EXTRA_STREAM"), uri);
		}
		
		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");

		currentActivity.Call ("startActivity", intent);
	}
}
