// Stand-in for 2D Toolkit (nothing is drawn here): sprites and text meshes keep the values set on them.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;
	// The sprite name last given to SetSprite.
	public string spriteName { get; private set; }

	public bool SetSprite(string name)
	{
		spriteName = name;
		return true;
	}

	public void ForceBuild() { }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions { get; set; } = new Vector2(50f, 50f);
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions { get; set; } = new Vector2(50f, 50f);
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; } = "";

	public void Commit() { }
}

public static class tk2dSystem
{
	public static string CurrentPlatform { get; set; } = "";
}

namespace tk2dRuntime
{
	// Only named by a using line of the scripts.
	public interface ISpriteCollectionForceBuild { }
}
