/*
 * Teleport trigger: on entry it moves the affector to a marker, but only when the grid cell at the
 * marker is empty. Jellies and interactables are moved through their DoWhenDone callbacks, and a
 * jelly is also made to fall afterwards; other Base3D objects move at once. Awake tints the ray
 * mesh and the marker particles with the portal colour.
 */
using UnityEngine;

namespace BrivoMex
{
	public class TriggerPortal : Trigger
	{
		private const string PORTAL_SOUND = "PORTAL";
		public GameObject marker;
		public ParticleSystem particlesAction;
		public Color color;
		public GameObject rays;

		public override void Awake()
		{
			base.Awake();
			
			// Setup 
			MeshFilter v_mf = rays.GetComponent<MeshFilter>();
			// Both colour arrays are filled per vertex; reading MeshFilter.mesh gives this
			// renderer its own mesh instance, so other portals keep their own tint.
			Color[] v_colors = new Color[v_mf.mesh.vertexCount];
			Color32[] v_colors32 = new Color32[v_mf.mesh.vertexCount];
			
			for(int v_i = 0; v_i < v_colors.Length; v_i++)
			{
				v_colors[v_i] = color;
				v_colors32[v_i] = color;
			}
			
			v_mf.mesh.colors = v_colors;
			v_mf.mesh.colors32 = v_colors32;
			
			if (marker.GetComponent<ParticleSystem>()) 
			{
				marker.GetComponent<ParticleSystem>().startColor = color;
			}
		}

		protected override void Enter(TriggerAffector pObject)
		{
			base.Enter(pObject);
			
			Base3D v_object = pObject.GetComponent<Base3D>();
			PlayGlobal.game.Input_Flush();
			
			// A null result from At, asked with null as the last argument, is read as a free cell
			// at the marker.
			if(v_object != null && PlayGlobal.level.grid.At(
				this.marker.transform.position.x,
				this.marker.transform.position.y,
				this.marker.transform.position.z, null) == null)
			{
				particlesAction.Play();
				
				PlayGlobal.audio.PlayClip(PORTAL_SOUND, "SFX");
				
				Jelly oJelly = pObject.GetComponent<Jelly>();
				Interactable oInteractable = pObject.GetComponent<Interactable>();
				
				if(oJelly)
				{
					
					// Deferred through DoWhenDone; the particles move to the marker with the
					// jelly.
					oJelly.DoWhenDone(delegate 
					{ 
						particlesAction.transform.position = marker.transform.position;
						oJelly.SetPosition(marker.transform.position); 
						oJelly.Fall();
					
					}, false);

				}else if(oInteractable)
				{
					oInteractable.DoWhenDone(delegate
					{
						// For interactables the particles go to the portal itself, not the marker.
						particlesAction.transform.position = this.transform.position;
						oInteractable.SetPosition(marker.transform.position);
					}, false);
				}
				else
				{
					Debug.Log(">>> SOMETHING ELES");
					
					particlesAction.transform.position = this.transform.position;
					v_object.SetPosition(marker.transform.position);
				}
			}
			
			// The action particles play on every entry, even when no teleport happened.
			particlesAction.Play();
			
			
			
		}
	}
}
