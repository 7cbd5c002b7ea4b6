/// <summary>
/// Output image formats; PNG is the only one listed.
/// </summary>
public static class TextureHelper
{
	public enum OutputFormat
	{
		PNG
	}
}
