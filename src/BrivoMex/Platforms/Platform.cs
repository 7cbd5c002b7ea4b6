/*
 * Names the platforms; Steam is the only member.
 */
namespace BrivoMex.Platforms
{
	public enum Platform
	{
		Steam
	}
}
