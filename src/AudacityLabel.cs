/// <summary>
/// Holds a text with the time range it spans, built from two floats.
/// </summary>
[System.Serializable]
public class AudacityLabel
{
	public Range time;
	public string text;

	public AudacityLabel(float pFrom, float pTo, string pText)
	{
		time = new Range(pFrom, pTo);
		text = pText;
	}
}
