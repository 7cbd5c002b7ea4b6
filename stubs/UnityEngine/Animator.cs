// Stand-in for UnityEngine's Animator (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, int> _integers = new Dictionary<string, int>();

		public void SetInteger(string name, int value) => _integers[name] = value;
		public int GetInteger(string name) => _integers.TryGetValue(name, out var r) ? r : 0;
	}
}
