namespace BrivoMex.Data
{
	// What a key binding serves: play in a level, or the menus and dialogs.
	public enum InputType
	{
		Game,
		General
	}
}
