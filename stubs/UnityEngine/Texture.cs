// Stand-in for Unity's UnityEngine.Texture, Texture2D, RenderTexture and TextureFormat (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// An image's size; no pixels are kept.
	/// </summary>
	public class Texture : Object
	{
		protected int _Width;
		protected int _Height;

		public virtual int width { get { return _Width; } }
		public virtual int height { get { return _Height; } }
	}

	/// <summary>
	/// A blank texture of a given size. PNG data round-trips only its size (read from the IHDR
	/// chunk, so a real PNG's size is taken too).
	/// </summary>
	public class Texture2D : Texture
	{
		private static readonly byte[] _PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		/// <summary>A blank placeholder, as Resources.Load gives for missing art.</summary>
		public Texture2D()
		{
			_Width = 1;
			_Height = 1;
		}

		public Texture2D(int width, int height)
		{
			_Width = width;
			_Height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_Width = width;
			_Height = height;
		}

		public void SetPixels(Color[] colors)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		/// <summary>The PNG signature and an IHDR chunk with the size (no pixel data).</summary>
		public byte[] EncodeToPNG()
		{
			byte[] png = new byte[33];
			_PngSignature.CopyTo(png, 0);
			png[11] = 13;
			png[12] = (byte)'I';
			png[13] = (byte)'H';
			png[14] = (byte)'D';
			png[15] = (byte)'R';
			WriteInt(png, 16, _Width);
			WriteInt(png, 20, _Height);
			png[24] = 8;
			png[25] = 6;
			return png;
		}

		/// <summary>Takes the size from PNG data; false (size unchanged) for anything else.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24)
			{
				return false;
			}
			for (int i = 0; i < _PngSignature.Length; i++)
			{
				if (data[i] != _PngSignature[i])
				{
					return false;
				}
			}
			_Width = ReadInt(data, 16);
			_Height = ReadInt(data, 20);
			return true;
		}

		private static void WriteInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		private static int ReadInt(byte[] b, int at)
		{
			return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
		}
	}

	/// <summary>
	/// A texture a camera would render into.
	/// </summary>
	public class RenderTexture : Texture
	{
		/// <summary>The texture that ReadPixels would read from.</summary>
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			_Width = width;
			_Height = height;
		}
	}

	/// <summary>
	/// Pixel formats (Unity's values).
	/// </summary>
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}
}
