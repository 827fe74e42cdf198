// Stand-in for Unity's Texture, Texture2D and RenderTexture: keep their size; LoadImage reads a PNG or JPEG's size and
// keeps its bytes (on bad data it leaves Unity's 8x8 "missing image"); no pixels are decoded or drawn.
namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		byte[] imageBytes;

		Texture2D() { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; }

		public bool LoadImage(byte[] data)
		{
			if (data != null && ImageSize(data, out w, out h)) { imageBytes = data; return true; }
			w = h = 8;
			imageBytes = null;
			return false;
		}

		static bool ImageSize(byte[] d, out int width, out int height)
		{
			width = height = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
			{
				width = BigEndian(d, 16, 4); height = BigEndian(d, 20, 4);
				return width > 0 && height > 0;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			for (int i = 2; i + 9 < d.Length;)
			{
				if (d[i] != 0xFF) return false;
				int marker = d[i + 1];
				if (marker == 0xFF) { i++; continue; }
				int length = BigEndian(d, i + 2, 2);
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = BigEndian(d, i + 5, 2); width = BigEndian(d, i + 7, 2);
					return width > 0 && height > 0;
				}
				i += 2 + length;
			}
			return false;
		}

		static int BigEndian(byte[] d, int at, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
			return v;
		}
	}

	public class RenderTexture : Texture { }
}
