/*
 * Names the four steps of a show and hide cycle, in order.
 */
namespace CymeLio.Dialogs
{
	public enum VisualState
	{
		Closed,
		Opening,
		Open,
		Closing
	}
}
