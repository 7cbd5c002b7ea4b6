/*
 * Cycles a grid tile through a list of jelly types and tints its planes mesh with each type's
 * colour. When a jelly of a different type sits directly above, it strikes the linked disco ball.
 * Set applies a state's colour, resets the timer, chooses Waiting or Idle and checks the cell
 * above. While Waiting, Update advances the index after each interval and pulses the colour's
 * alpha. Jelly move and fall events re-run the check, and History_Get and History_Set save and
 * restore the index, timer and state for undo.
 */
using UnityEngine;

namespace BrivoMex
{
	[RequireComponent(typeof(GridObject))]
	[RequireComponent(typeof(Snappable))]
	public class Filter : MonoBehaviour
	{
		public enum State
		{
			Idle,
			Waiting
		}
		
		public bool automatic = true;
		public GameObject planes;
		public DiscoBall discoball;
		public FilterState[] states;
		public TweenHelper.EaseType colorEase;
		private GridObject grid;
		private Mesh mesh;
		private Color[] vertexColors;
		private Color32[] vertexColors32;

		private float time;
		
		private State state;
		private int stateIndex;
		private int stateIndexNext;
		
		private Transform _transform;

		private Vector3 _above;
		private Color _color;

		private void Awake()
		{
			gameObject.AddComponent<HistoryTarget_Filter>();
			
			grid = GetComponent<GridObject>();
			_transform = transform;
			mesh = planes.GetComponent<MeshFilter>().mesh;
			
			Events_Set();
		}
		
		private void Start()
		{
			PlayGlobal.level.grid.Add(grid);
			
			// Index 0 is applied first, so states must hold at least one entry.
			Set(states[stateIndex]);
		}
		
		private void Update()
		{
			if (state == State.Waiting)
			{
				time += Time.deltaTime;
				
				// When the interval runs out, the index wraps through CalculateNext (with three
				// states, 2 goes to 0), and Set resets the timer.
				if (time >= states[stateIndex].interval)
				{
					stateIndex = CalculateNext(stateIndex);
					stateIndexNext = CalculateNext(stateIndexNext);
					
					Set(states[stateIndex]);
				}
				
				// The colour is fetched again each frame for the current type, and then only its
				// alpha is replaced.
				_color = GlobalReference.data.jellies.FromType(states[stateIndex].type).color;
				
				float ratio = time / states[stateIndex].interval;
				// Example: 1 s into a 2 s interval the ratio is 0.5 and sin gives 1. Alpha
				// therefore peaks mid-interval and is 0 at both ends before easing.
				ratio = Mathf.Sin(ratio * Mathf.PI);
				ratio = TweenHelper.Ease(0f, 1f, ratio, colorEase); 
				
				_color.a = ratio;
				
				SetColor(_color);
			}
		}
		
		private void OnDestroy()
		{
			Events_Clear();
		}
		
		private int CalculateNext(int pIndex)
		{
			return (pIndex + 1) % states.Length;
		}
		
		private void Set(FilterState pState)
		{
			SetColor(GlobalReference.data.jellies.FromType(pState.type).color);
			
			time = 0f;
			// Cycling runs only when automatic is set and there is more than one state; a single
			// state stays Idle.
			state = (automatic && states.Length > 1 ? State.Waiting : State.Idle);
			
			CheckAbove();
		}
		
		private void SetColor(Color pColor)
		{
			// Every vertex gets the same colour in both arrays. MeshFilter.mesh is the instance
			// copy, so the shared mesh asset is not tinted.
			vertexColors = new Color[mesh.vertexCount];
			vertexColors32 = new Color32[mesh.vertexCount];
			
			for (int i = 0; i < vertexColors.Length; i++)
			{
				vertexColors[i] = pColor;
				vertexColors32[i] = pColor;
			}
			
			mesh.colors = vertexColors;
			mesh.colors32 = vertexColors32;
		}
		
		private void CheckAbove()
		{
			// The cell above is one step opposite the level's down direction, so it follows the
			// level's rotation.
			_above = _transform.position + (PlayGlobal.level.orientation.down * -1);
			GridObject gridObject = PlayGlobal.level.grid.Dynamic_At(_above.x, _above.y, _above.z, null);

			if (gridObject != null)
			{
				//Check and make sure to only play anim if colided object is a jelly, and not the same type as filter,
				//as it won't make sense to activate discoball if it's the same anyways
				Jelly jelly = gridObject.GetComponent<Jelly>();
				if (jelly != null && jelly.type != states[stateIndex].type)
				{
					discoball.Strike(jelly);
				}
			}
		}
		
		public void History_Get(ref HistoryItem_Filter oItem)
		{
			oItem.stateIndex = stateIndex;
			oItem.time = time;
			oItem.state = state;
		}
		
		public void History_Set(HistoryItem_Filter oItem)
		{
			stateIndex = oItem.stateIndex;
			stateIndexNext = CalculateNext(stateIndex);
			
			// Set runs first because it resets time and recomputes state. The saved state and time
			// are then written over those values. Set also re-runs the above check, which can
			// strike the disco ball during a restore.
			Set(states[stateIndex]);
			
			state = oItem.state;
			
			time = oItem.time;
		}

		private void Events_Set()
		{
			EventManager.AddListener("JELLY_MOVE_COMPLETE", Event_Jelly);
			EventManager.AddListener("JELLY_FALL_COMPLETE", Event_Jelly);
		}

		private void Events_Clear()
		{
			EventManager.RemoveListener("JELLY_MOVE_COMPLETE", Event_Jelly);
			EventManager.RemoveListener("JELLY_FALL_COMPLETE", Event_Jelly);
		}

		private void Event_Jelly(object pData)
		{
			CheckAbove();
		}
	}
}
