/*
 * Makes resized copies of textures, and makes every renderer under an object share one grey-shaded
 * clone of the first renderer's material.
 */
using UnityEngine;

public class TextureUtil {

	public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
		Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
		Color[] rpixels = result.GetPixels(0);
		float incX = (1.0f / (float)targetWidth);
		float incY = (1.0f / (float)targetHeight);
		// px % width gives the column and px / width the row, mapped to 0..1; for width 4, u takes
		// 0, 0.25, 0.5 and 0.75. The source must be readable.
		for (int px = 0; px < rpixels.Length; px++) {
			rpixels[px] = source.GetPixelBilinear(incX * ((float)px%targetWidth), incY * Mathf.Floor(px/targetWidth));
		}
		result.SetPixels(rpixels, 0);
		result.Apply();
		return result;
	}

	public static Material ChangeColorIntoGray(GameObject _target)
	{
		Renderer[] _renderers = _target.GetComponentsInChildren<Renderer> ();
		if (_renderers.Length <= 0)
			return null;

		// Every renderer loses its own material and gets this single clone; with no renderers,
		// null is returned.
		Material _newGrayscaleMaterial = new Material (_renderers [0].sharedMaterial);
		_newGrayscaleMaterial.name = string.Format ("{0}_Clone", _newGrayscaleMaterial.name);
		_newGrayscaleMaterial.shader = Shader.Find("QUALETRO/MobileGrayscaleVert");
		for (int i = 0; i < _renderers.Length; i++) {
			_renderers[i].sharedMaterial = _newGrayscaleMaterial;
		}

		return _newGrayscaleMaterial;
	}
}
