// Stand-in for UnityEngine's Screen and Resolution (engine not available here): a 1280x720 window that SetResolution resizes.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		static readonly Resolution[] desktop = { Mode(800, 600), Mode(1024, 768), Mode(1280, 720), Mode(1366, 768), Mode(1600, 900), Mode(1920, 1080) };

		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; } = true;
		public static float dpi => 96f;
		public static Resolution[] resolutions => (Resolution[])desktop.Clone();
		/// <summary>
		/// Gives the window size, whereas in windowed mode Unity gives the desktop's.
		/// </summary>
		public static Resolution currentResolution => Mode(width, height);

		/// <summary>
		/// Applied at once, whereas Unity waits for the end of the frame.
		/// </summary>
		public static void SetResolution(int pWidth, int pHeight, bool pFullScreen)
		{
			width = pWidth;
			height = pHeight;
			fullScreen = pFullScreen;
		}

		static Resolution Mode(int w, int h) => new Resolution { width = w, height = h, refreshRate = 60 };
	}

	[Serializable]
	public struct Resolution
	{
		[SerializeField] int m_Width, m_Height, m_RefreshRate;

		public int width { get => m_Width; set => m_Width = value; }
		public int height { get => m_Height; set => m_Height = value; }
		public int refreshRate { get => m_RefreshRate; set => m_RefreshRate = value; }

		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}
}
