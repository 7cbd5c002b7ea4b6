// Stand-in for UnityEngine's Texture, Texture2D, Cubemap and Sprite (engine not available here).
namespace UnityEngine
{
	// Holds no pixels.
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Cubemap : Texture { }

	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
	}
}
