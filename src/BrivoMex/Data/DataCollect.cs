/*
 * Declares enums for collectible categories and pastry kinds.
 */
namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataCollect
	{
		public enum Type
		{
			Pastry,
			Food
		}

		public enum Pastry
		{
			None = -1,
			Donut,
			CupCake,
			Pie,
		}
	}
}
