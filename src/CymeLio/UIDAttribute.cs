using UnityEngine;

namespace CymeLio
{
	// Marks a string field that holds a unique id (an editor drawer shows it).
	public class UIDAttribute : PropertyAttribute
	{
	}
}
