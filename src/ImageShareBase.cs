/*
 * WriteImage saves the texture as PNG at the fixed GetImagePath file, which subclass Share methods
 * then read back.
 */
using UnityEngine;
using System.IO;

public abstract class ImageShareBase
{
	public abstract void Share(Texture2D _image, string _msg);

	protected void WriteImage(Texture2D _image)
	{
		byte[] bytes = _image.EncodeToPNG();

		try
		{
			string path = GetImagePath();
			File.WriteAllBytes(path, bytes);
		}
		catch(System.Exception e)
		{
			// Removes any partial file, ignoring delete errors, before reporting the original
			// exception.
			try
			{
				File.Delete(GetImagePath());
			}
			catch(System.Exception)
			{
			}
			Fabric.Crashlytics.Crashlytics.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
			PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5f);
		}
	}

	protected string GetImagePath()
	{
		return Application.persistentDataPath + "/ShareImage.png";
	}
}
