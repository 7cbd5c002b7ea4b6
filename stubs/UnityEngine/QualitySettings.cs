// Stand-in for UnityEngine's QualitySettings (engine not available here): three named levels, the highest by default;
// the names carry a four-character prefix, which the video panel strips.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int level = 2;

		public static string[] names => new[] { "Q01 Low", "Q02 Medium", "Q03 High" };

		public static int GetQualityLevel() => level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = System.Math.Clamp(index, 0, 2);
	}
}
