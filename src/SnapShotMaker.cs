/*
 * Renders a dedicated camera into a temporary render texture sized as a percentage of the screen
 * and copies the pixels into a new Texture2D; the camera is switched on only for the capture and
 * reset afterwards.
 */
using UnityEngine;

public class SnapShotMaker : MonoBehaviour {

	[SerializeField] private Camera snapShotCam;

	private int texWidth;
	private int texHeight;

	[SerializeField] private float widthRate = 70f;
	[SerializeField] private float heightRate = 100f;

	public Texture2D Make() {
		// e.g. a 1080x1920 screen with rates 70 and 100 gives a 756x1920 texture, truncated to
		// int.
		texWidth = (int)( Screen.width * widthRate / 100 );
		texHeight = (int)( Screen.height * heightRate / 100 );

		RenderTexture rt = CreateRenderTexture();

		snapShotCam.gameObject.SetActive(true);

		snapShotCam.targetTexture = rt;
		snapShotCam.Render();

		Texture2D texture = ConvertToTexture2D(rt);


		Clear( rt );

		return texture;

	}

	private void Clear( RenderTexture _rt ) {
		Destroy( _rt );

		snapShotCam.gameObject.SetActive(false);
		snapShotCam.targetTexture = null;
		RenderTexture.active = null;
	}

	private Vector2 GetTextureSize() {
		int width = (int)( Screen.width * widthRate / 100 );
		int height = (int)( Screen.height * heightRate / 100 );

		return new Vector2( width , height );
	}

	private RenderTexture CreateRenderTexture() {
		return new RenderTexture( texWidth , texHeight , 16 , RenderTextureFormat.ARGB32 );
	}

	private Texture2D ConvertToTexture2D( RenderTexture _rt ) {


		// ReadPixels reads from the active render texture, so it must be set before reading.
		RenderTexture.active = _rt;
	

		Texture2D tex = new Texture2D( texWidth , texHeight , TextureFormat.RGB24 , false );
		tex.ReadPixels( new Rect( 0f , 0f , texWidth , texHeight ) , 0 , 0 , false );
		tex.Apply();

		return tex;
	}
}
