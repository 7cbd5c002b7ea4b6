/*
 * A dialog that names a food item and offers to go to the kitchen now or later. Set has to be
 * called first to fill in the name. The Cafe button or the select key loads the Kitchen scene, and
 * the Later button or the cancel key closes the dialog. Button handlers are attached in Events_Set
 * and detached in Events_Clear, alongside the base class's own hooks.
 */
using UnityEngine;
using TMPro;
using BrivoMex.Data;

namespace BrivoMex
{
	public class PlayDialog_Food : PlayDialogKeyInput
	{
		public GameUIButtonScale     buttonCafe;
		public GameUIButtonScale     buttonLater;

		public TextMeshPro textName;

		//===========================================
		// Private
		private DataFood data;

		//===========================================
		// Public
		public void Set(DataFood pData)
		{
			data = pData;
			textName.text = data.name;
		}

		public override void Open()
		{
			base.Open();
		}

		public override void Close()
		{
			base.Close();
		}

		public override void Opened()
		{
			base.Opened();
		}

		//===================================================
		// Input
		protected override void   Input_Key_Cancel()
		{
			base.Input_Key_Cancel();
			// The keys reuse the button handlers and pass null, since neither handler reads its
			// argument.
			Event_Later(null);
		}

		protected override void   Input_Key_Select()
		{
			base.Input_Key_Select(); 
			Event_Cafe(null);
		}

		//===========================================
		// Client triggered events
		protected override void Events_Set()
		{
			base.Events_Set();
			buttonCafe.__released += Event_Cafe;
			buttonLater.__released += Event_Later;
		}

		protected override void Events_Clear()
		{
			base.Events_Clear();
			buttonCafe.__released -= Event_Cafe;
			buttonLater.__released -= Event_Later;
		}

		private void Event_Cafe(object pData) 
		{
			GlobalReference.game.Load("Kitchen");
		} 

		private void Event_Later(object pData) 
		{
			Close();
		} 

		//===========================================
		// Animation triggered events
		internal void Event_Animation_PlayLocalAudio(string pSound)
		{
			PlayGlobal.audio.PlayClip(pSound);
		}

		internal void Event_Animation_PlayGlobalAudio(string pSound)
		{
			GlobalReference.audio.PlayClip(pSound);
		}
	}
}
