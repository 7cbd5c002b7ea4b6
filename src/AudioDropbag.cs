using System.Collections.Generic;
using UnityEngine;

// A bag of clips drawn at random, each once, until the bag is refilled.
[System.Serializable]
public class AudioDropbag
{
	public string name;
	public List<AudioPlayerClip> clips;

	private List<int> _bag;

	public AudioPlayerClip Get()
	{
		if (clips.Count == 0)
		{
			return null;
		}

		if (_bag == null || _bag.Count == 0)
		{
			_bag = new List<int>();
			for (int i = 0; i < clips.Count; i++)
			{
				_bag.Add(i);
			}
		}

		int oIndex = Random.Range(0, _bag.Count);
		AudioPlayerClip rClip = clips[_bag[oIndex]];
		_bag.RemoveAt(oIndex);
		return rClip;
	}
}
