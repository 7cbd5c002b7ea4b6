// Stand-in for UnityEngine's QualitySettings (engine not available here): three named levels, the highest by default.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int level = 2;

		public static string[] names => new[] { "Low", "Medium", "High" };

		public static int GetQualityLevel() => level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = System.Math.Clamp(index, 0, 2);
	}
}
