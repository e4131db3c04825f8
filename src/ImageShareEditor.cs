/*
 * Share has an empty body here, so nothing is written or shared.
 */
using UnityEngine;

public class ImageShareEditor : ImageShareBase
{
	public override void Share (Texture2D _image, string _msg)
	{
	}
}
