// Stand-in for Unity's asset types: ScriptableObject, Texture, Texture2D, Sprite, Material, Font, AudioClip, Mesh, RuntimeAnimatorController (state only, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format;
		public byte[] encoded;
		public Texture2D() { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; this.format = format; }
		// no screen to read from: the pixels stay blank
		public void ReadPixels(Rect source, int destX, int destY) { }
		/// <summary>
		/// Does nothing in this stub, while Unity uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }
		// takes the size from a PNG header; the data is kept as given
		public bool LoadImage(byte[] data)
		{
			// Only PNG data is accepted: JPG data, which Unity also loads, gives false in this
			// stub, and no pixels are decoded.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			encoded = data;
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 textureRectOffset => Vector2.zero;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() { }
		public Material(Material source) { name = source.name; foreach (var p in source.props) props[p.Key] = p.Value; }
		public void SetFloat(string name, float value) { props[name] = value; }
		public void SetVector(string name, Vector4 value) { props[name] = value; }
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) => props.TryGetValue(name, out object v) && v is Color c ? c : default;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
	}

	public class Font : Object { }

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class Mesh : Object { }

	public class RuntimeAnimatorController : Object { }
}
