/*
 * Speech bubble that tracks a world object on screen. Open sizes the background to the text and
 * starts the open animation, and each frame Update maps the owner's position plus offset from the
 * game camera onto the UI camera. Close plays the close animation. Opened and Closed advance the
 * state, and Closed destroys the bubble.
 */
using UnityEngine;
using TMPro;

namespace BrivoMex
{
	public class PlayUISpeech : MonoBehaviour
	{
		const string ANIMATION_OPEN = "Speech Open";
		const string ANIMATION_CLOSE = "Speech Close";
	
		public enum State
		{
			Closed,
			Opening,
			Open,
			Closing
		}
		public GameObject content;
		public TextMeshPro text;
		public tk2dSlicedSprite background;
		//==============================
		// PRIVATE
		//==============================
		private GameObject owner;
		private State state = State.Closed;
		/// <summary>
		/// World-space offset added to the owner's position before projecting it.
		/// </summary>
		Vector3 offset;
		private Transform _transform;
		private Transform _ownerTransform;
		private Vector3 _position;
		
		private Animation _animation;
		
		/// <summary>
		/// z value the bubble is placed at in Update; it is 0 until Close sets it to 20.
		/// </summary>
		private float depth;
		//==============================
		// MONOBEHAVIOUR
		//==============================
		private void Awake()
		{
			_transform = transform;
			_animation = GetComponent<Animation>();
		}
		
		public void OnDestroy()
		{
			_transform = null;
			_animation = null;
		}
		
		private void Update()
		{
			if(owner!= null)
			{
				// Goes through screen space: the world point becomes screen pixels on the game
				// camera, z is zeroed, and the pixel becomes a world point on the UI camera.
				_position = PlayGlobal.camera.localCamera.WorldToScreenPoint(_ownerTransform.position + offset);
				_position.z = 0f; 
				_position = PlayGlobal.ui.cameraUI.ScreenToWorldPoint(_position);
				_position.z = depth;
				_transform.position = _position;
			}
		}
		//==============================
		// PUBLIC
		//==============================
		public void Open(GameObject pOwner, Vector3 pOffset, string pText)
		{
			PlayGlobal.audio.PlayClip("WHOOSH", "SFX");
			PlayGlobal.game.Input_Key_Move_StopAll();
			owner = pOwner;
			offset = pOffset;
			_ownerTransform = owner.transform;
			text.text = pText;
			
			// Rebuilds the text mesh now so the rendered width, height and line count used below
			// reflect the new text.
			text.ForceMeshUpdate();
			int lLines = text.GetTextInfo(text.text).lineCount;
			
			// The background is 160 wider and 150 taller than the text, or 35 less tall for a
			// single line. Text 200 by 40 on one line gives 360 by 155.
			background.dimensions = new Vector2(text.renderedWidth + 80f + 80f, lLines > 1 ? text.renderedHeight + 75f + 75f : text.renderedHeight + 75f + 75f - 35f);
			_animation.Play(ANIMATION_OPEN);
			// Sample applies the animation's current frame at once, before the next frame renders.
			_animation.Sample();
			
			state = State.Opening;
		}
		
		public void Close()
		{
			depth = 20f;
			_animation.Play(ANIMATION_CLOSE);
			_animation.Sample();
			state = State.Closing;
		}
		
		//==============================
		// PROTECTED
		//==============================
		protected virtual void Opened()
		{
			state = State.Open;
		}
		
		protected virtual void Closed()
		{
			state = State.Closed;
			Destroy(gameObject);
		}
		//==============================
		// EVENTS
		//==============================
		private void Event_Opened()
		{
			Opened();
		}
		
		private void Event_Closed()
		{
			Closed();
		}
	}
}
