using BrivoMex;
using CymeLio.Dialogs;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The app shell as the game starts it: the Splash scene's objects from the host, then frames.
public class AppShellTests : StandInTest
{
	// Loads the first scene as the host does and runs its first frame.
	static void Launch()
	{
		StandIn.Scene("Splash", Scenes.Splash);
		StandIn.Scene("MainMenu", Scenes.MainMenu);
		SceneManager.LoadScene("Splash");
		StandIn.Frame();
	}

	static Dialog Open(string pUid) => GlobalReference.dialogs.GetActiveFromName(pUid);

	[Fact]
	public void SplashWaitsItsTimeThenTheLoadingDialogBringsTheMainMenu()
	{
		Launch();
		Assert.Equal(1, GlobalReference.data.player.launchCount);
		StandIn.Run(1.9f);
		Assert.Null(Open("LOADING"));
		StandIn.Run(0.2f);
		Assert.NotNull(Open("LOADING"));
		Assert.Null(Object.FindObjectOfType<MainMenuUI>());

		StandIn.Run(0.2f);
		Assert.True(SceneManager.GetSceneByName("MainMenu").isLoaded);
		Assert.Null(Object.FindObjectOfType<Splash>());
		Assert.NotNull(Object.FindObjectOfType<MainMenuUI>());
		Assert.Null(Open("LOADING"));
		Assert.Equal(CameraClearFlags.Depth, GlobalReference.dialogs.camera.clearFlags);
	}
}
