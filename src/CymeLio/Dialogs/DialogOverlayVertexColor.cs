/*
 * Fades the overlay by writing a gradient color into the mesh's vertex colors over timeTotal
 * seconds. Both action methods return true, and Update pumps the fade while the state is Opening
 * or Closing. At the end, Pump calls OnOpened or OnClosed, and that state change stops the
 * pumping.
 */
using UnityEngine;
using System;

namespace CymeLio.Dialogs
{
	public class DialogOverlayVertexColor : DialogOverlay
	{
		public Gradient colorOpen;
		public Gradient colorClose;
		
		public   MeshFilter meshFilter;
		public   bool		useSharedMesh;
		
		public 	 float 		timeTotal	= 1.0F;
		
		private Mesh		mesh;
		
		private float 		time;
		private float 		timeInverse;
		private Color		color;
		private Gradient	colorRange;
		
		private Action 		__completed;
		
		protected override void Awake()
		{
			base.Awake();

			// MeshFilter.mesh gives this object its own mesh copy; sharedMesh is edited in place
			// for every object using it.
			mesh = useSharedMesh ? meshFilter.sharedMesh : meshFilter.mesh;
		}
		
		void Update () 
		{
			if( state == VisualState.Closing || state == VisualState.Opening )
			{
				Pump( ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime );
			}
		}
		
		protected override bool Open_Action()
		{
			this.time = 0.0F;
			this.colorRange = this.colorOpen;
			// Turns time into a ratio: timeTotal 0.5 gives 2, so after 0.2 s the gradient is
			// evaluated at 0.4.
			this.timeInverse = 1.0F / this.timeTotal;
			
			this.__completed = this.OnOpened;

			Lerp(0.0F);
			
			return true;
		}
		
		protected override bool Close_Action()
		{
			this.time = 0.0F;
			this.colorRange = this.colorClose;
			this.timeInverse = 1.0F / this.timeTotal;
			
			this.__completed = this.OnClosed;
			
			Lerp(0.0F);
			
			return true;
		}
		
		private void Lerp(float pRatio)
		{			
			this.color = this.colorRange.Evaluate(pRatio);
			
			MeshHelper.SetColor(color, ref mesh);
		}
		
		private void Pump(float pDeltaTime)
		{
			this.time += pDeltaTime;

			// Finishes exactly at the gradient end before running the completion callback.
			if(this.time >= this.timeTotal)
			{
				Lerp(1.0F);
				this.__completed();
			}
			else
			{
				Lerp(this.timeInverse * this.time);
			}
		}
	}
}
