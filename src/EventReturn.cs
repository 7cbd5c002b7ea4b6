/*
 * Holds an input object together with a callback that receives an object.
 */
using System;
using UnityEngine;

public class EventReturn {
	public System.Object input;

#pragma warning disable 0649
	public System.Action<System.Object> __callback;
#pragma warning restore 0649

	public EventReturn(System.Object pInput, System.Action<System.Object> pReturn) {
		input = pInput;
		__callback = pReturn;
	}
}
