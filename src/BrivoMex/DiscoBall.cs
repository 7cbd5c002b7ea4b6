/*
 * Aims a child laser emitter at a jelly and switches the emitter between charging and off. Strike
 * stores the jelly, aims and starts charging. Update re-aims every frame while a jelly is held.
 * The JELLY_SAVED event clears the jelly and turns the emitter off. The listener is added in Awake
 * and removed in OnDestroy.
 */
using UnityEngine;

namespace BrivoMex
{
	[RequireComponent(typeof(GridObject))]
	[RequireComponent(typeof(Snappable))]
	public class DiscoBall : MonoBehaviour
	{
		private GridObject grid;
		private LaserEmitter emitter;

		private Jelly jelly;

		private void Awake()
		{
			grid = GetComponent<GridObject>();
			emitter = GetComponentInChildren<LaserEmitter>();

			Events_Set();
		}
		
		private void Start()
		{
			PlayGlobal.level.grid.Add(grid);
		}
		
		private void Update()
		{
			//Controll rotation to face toward target position specified by jelly
			if (jelly)
			{
				emitter.transform.LookAt(jelly.position);
			}
		}
		
		private void OnDestroy()
		{
			Events_Clear();
		}
		
		public void Strike(Jelly oJelly)
		{
			jelly = oJelly;
			emitter.transform.LookAt(jelly.position);
			emitter.Set(LaserEmitter.State.Charging);
		}
		
		private void Events_Set()
		{
			EventManager.AddListener("JELLY_SAVED", Event_Jelly_Saved);
		}
		
		private void Events_Clear()
		{
			EventManager.RemoveListener("JELLY_SAVED", Event_Jelly_Saved);
		}
		
		private void Event_Jelly_Saved(object pData)
		{
			jelly = null;
			
			emitter.Set(LaserEmitter.State.Off);
		}
	}
}
