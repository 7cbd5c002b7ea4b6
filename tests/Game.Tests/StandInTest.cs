using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's world is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world: no objects, time at 0, no input, an empty save folder, no events or key
// bindings left by an earlier test.
public abstract class StandInTest : IDisposable
{
	protected StandInTest()
	{
		Environment.SetEnvironmentVariable("STANDIN_DATA", Path.Combine(Path.GetTempPath(), "brivomex-tests", Guid.NewGuid().ToString("N")));
		Clean();
	}

	public void Dispose() => Clean();

	static void Clean()
	{
		StandIn.Reset();
		PlayerPrefs.StandIn_Reset();
		EventManager.Flush(EventManager.EventScope.Global);
		EventManager.Flush(EventManager.EventScope.Scene);
		InputManager.Flush(InputManager.InputScope.Global);
		InputManager.Flush(InputManager.InputScope.Scene);
		InputManager.keyLayerMask = InputKey.InputLayer.All;
		InputManager.fingersSupported = 5;
		Screen.SetResolution(1280, 720, false);
		QualitySettings.SetQualityLevel(2);
	}

	// A key pressed for one frame and released on the next.
	protected static void Tap(KeyCode pKey)
	{
		StandIn.Key(pKey, true);
		StandIn.Frame();
		StandIn.Key(pKey, false);
		StandIn.Frame();
	}
}
