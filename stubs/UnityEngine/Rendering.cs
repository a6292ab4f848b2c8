// Stand-in for Unity's rendering: Sprite, SpriteRenderer, Camera, RenderTexture (a plain picture of the camera's background), Texture2D (pixels, PNG encoding), Animator (states and their animation events).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public int width, height;
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		internal Color picture = Color.black;
		/// <summary>
		/// The depth argument is ignored, and nothing is ever drawn into this texture beyond its
		/// single picture colour.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public void DiscardContents() { picture = Color.black; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format;
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = true)
		{
			this.width = width; this.height = height; this.format = format; pixels = new Color[width * height];
		}
		public Color[] GetPixels(int miplevel = 0) => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors, int miplevel = 0) { Array.Copy(colors, pixels, pixels.Length); }
		/// <summary>
		/// Coordinates always wrap around, as Unity's default repeat mode does, but there is no
		/// wrapMode to make them clamp.
		/// </summary>
		public Color GetPixel(int x, int y) => pixels[((y % height + height) % height) * width + (x % width + width) % width];
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = (int)MathF.Floor(x), y0 = (int)MathF.Floor(y);
			float fx = x - x0, fy = y - y0;
			return Color.Lerp(Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx), fy);
		}
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color c = RenderTexture.active != null ? RenderTexture.active.picture : Color.black;
			for (int j = 0; j < (int)source.height && destY + j < height; j++)
				for (int i = 0; i < (int)source.width && destX + i < width; i++)
					pixels[(destY + j) * width + destX + i] = c;
		}
		/// <summary>
		/// Apply does nothing here, since reads already see the pixel array. In Unity it uploads
		/// the pixels to the graphics card.
		/// </summary>
		public void Apply(bool updateMipmaps = true) { }

		public byte[] EncodeToPNG()
		{
			int n = format == TextureFormat.RGB24 ? 3 : 4;
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw.WriteByte(B(c.r)); raw.WriteByte(B(c.g)); raw.WriteByte(B(c.b));
					if (n == 4) raw.WriteByte(B(c.a));
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) { raw.Position = 0; raw.CopyTo(zs); }
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
			BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
			ihdr[8] = 8; ihdr[9] = (byte)(n == 3 ? 2 : 6);
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte B(float f) => (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255);
		static void Chunk(Stream s, string type, byte[] data)
		{
			var be = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(be, data.Length); s.Write(be);
			byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray(); s.Write(td);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			BinaryPrimitives.WriteUInt32BigEndian(be, ~crc); s.Write(be);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		/// <summary>
		/// The rect, pivot and pixelsPerUnit are ignored; only the texture is kept, whereas Unity's
		/// sprite records all of them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { texture = texture };
		// Host helper: a named 1x1 placeholder for art the host does not have.
		public static Sprite Blank(string name) => new Sprite { name = name };
	}

	public class Renderer : Component
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public int sortingOrder;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0);
		RenderTexture target;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
		// Rendering into a texture leaves the camera's background colour there as the picture.
		public RenderTexture targetTexture { get => target; set { target = value; if (value != null) value.picture = backgroundColor; } }
	}

	public class Animator : Behaviour
	{
		[Serializable]
		public class AnimEvent { public string state; public float time; public string function; }
		public List<AnimEvent> events = new List<AnimEvent>();
		[NonSerialized] string current;
		[NonSerialized] float time;
		[NonSerialized] List<AnimEvent> pending;
		// The state last played, for the host to read.
		public string state => current;
		public void AddEvent(string state, float time, string function) => events.Add(new AnimEvent { state = state, time = time, function = function });
		public void Play(string stateName)
		{
			current = stateName; time = 0;
			pending = events.Where(e => e.state == stateName).OrderBy(e => e.time).ToList();
		}
		private void Update()
		{
			if (pending == null) return;
			time += Time.deltaTime;
			while (pending.Count > 0 && pending[0].time <= time)
			{
				string f = pending[0].function;
				pending.RemoveAt(0);
				gameObject.SendMessage(f);
			}
		}
	}
}
