// The tests reach the stand-in's input hooks (wheel, touches) and PlayerPrefs' reload.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]
