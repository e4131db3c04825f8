// Stands in for the engine's art assets (textures, sprites, materials, shaders, meshes, fonts): blank objects that keep their state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

	public class Texture : Object
	{
		internal int w = 2, h = 2;
		public virtual int width { get => w; set => w = value; }
		public virtual int height { get => h; set => h = value; }
	}

	// Keeps the bytes it was given; LoadImage reads a PNG's size.
	public class Texture2D : Texture
	{
		byte[] png;
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D(int _width, int _height) { w = _width; h = _height; }
		public Texture2D(int _width, int _height, TextureFormat _format, bool _mipmap) : this(_width, _height) { format = _format; }
		internal Texture2D() { }
		public bool LoadImage(byte[] _data)
		{
			if (_data == null || _data.Length == 0) return false;
			png = _data;
			if (_data.Length >= 24 && _data[1] == 'P' && _data[2] == 'N' && _data[3] == 'G')
			{
				w = _data[16] << 24 | _data[17] << 16 | _data[18] << 8 | _data[19];
				h = _data[20] << 24 | _data[21] << 16 | _data[22] << 8 | _data[23];
			}
			else w = h = 8;
			return true;
		}
		// A 1x1 transparent PNG when no image was loaded.
		public byte[] EncodeToPNG() => png ?? Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
		/// <summary>
		/// Leaves the pixels untouched in this stub, unlike Unity, which copies the region from the
		/// active RenderTexture into the texture.
		/// </summary>
		public void ReadPixels(Rect _source, int _destX, int _destY, bool _recalculateMipMaps) { }
		public void Apply() { }
		Color[] px;
		Color[] Px => px != null && px.Length == w * h ? px : px = new Color[w * h];
		public Color GetPixel(int x, int y) => Px[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
		/// <summary>
		/// Takes the nearest stored pixel in this stub, while Unity blends the pixels around the
		/// point.
		/// </summary>
		public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * w), (int)(v * h));
		public Color[] GetPixels(int _mip = 0) => (Color[])Px.Clone();
		public void SetPixels(Color[] _colors, int _mip = 0) { if (_colors.Length == w * h) px = (Color[])_colors.Clone(); }
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		public static RenderTexture active;
		public RenderTexture(int _width, int _height, int _depth) { w = _width; h = _height; depth = _depth; }
		public RenderTexture(int _width, int _height, int _depth, RenderTextureFormat _format) : this(_width, _height, _depth) { format = _format; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		public static Shader Find(string _name)
		{
			// Any name gives a shader in this stub, unlike Unity, whose Shader.Find returns null
			// for a shader it cannot find.
			if (!found.TryGetValue(_name, out var s) || s.dead) found[_name] = s = new Shader { name = _name };
			return s;
		}
	}

	// Keeps its shader, color, texture and named properties.
	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Material _source) { shader = _source.shader; name = _source.name; props = new Dictionary<string, object>(_source.props); }
		internal Material() { }
		internal override Object CloneAsset() => new Material(this);
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string _name, Color _c) => props[_name] = _c;
		public Color GetColor(string _name) => props.TryGetValue(_name, out var v) && v is Color c ? c : Color.white;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int subMeshCount = 1;
		public int vertexCount => vertices.Length;
		public void Clear() { vertices = new Vector3[0]; }
		// No geometry is kept: combining only counts the parts.
		public void CombineMeshes(CombineInstance[] _combine, bool _mergeSubMeshes = true, bool _useMatrices = true) { subMeshCount = _mergeSubMeshes ? 1 : Math.Max(1, _combine.Length); }
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public class ShaderVariantCollection : Object
	{
		public void WarmUp() { }
	}

}
