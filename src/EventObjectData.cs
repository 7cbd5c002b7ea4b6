/// <summary>
/// A stored event name and text; Call fires the named event, with an empty text sent as null.
/// </summary>
[System.Serializable]
public class EventObjectData
{
	public string name;
	public string data;

	public void Call()
	{
		if (!string.IsNullOrEmpty(name)) EventManager.Call(name, string.IsNullOrEmpty(data) ? null : data);
	}
}
