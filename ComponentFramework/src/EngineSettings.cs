using System;
using System.IO;
using System.Windows.Forms;
using MTV3D65;

namespace ComponentFramework
{
	/// <summary>
	/// The settings the engine is started with. Windowed mode needs a WindowedForm or a
	/// WindowedHandle, fullscreen mode a FullscreenMode with a resolution.
	/// </summary>
	public class EngineSettings
	{
		public EngineSettings()
		{
		}

		/// <summary>
		/// Creates a copy of the given settings.
		/// </summary>
		public EngineSettings(EngineSettings settings)
		{
			DebugFile = settings.DebugFile;
			MultiThreading = settings.MultiThreading;
			MultisampleType = settings.MultisampleType;
			WindowedHandle = settings.WindowedHandle;
			WindowedForm = settings.WindowedForm;
			Fullscreen = settings.Fullscreen;
			FullscreenMode = settings.FullscreenMode;
			VSync = settings.VSync;
		}

		/// <summary>
		/// The file the engine writes its debug output to.
		/// </summary>
		public FileInfo DebugFile { get; set; }
		public bool MultiThreading { get; set; }
		public CONST_TV_MULTISAMPLE_TYPE MultisampleType { get; set; }
		public IntPtr WindowedHandle { get; set; }
		public Form WindowedForm { get; set; }
		public bool Fullscreen { get; set; }
		public DisplayMode FullscreenMode { get; set; }
		public bool VSync { get; set; }
	}

	/// <summary>
	/// A fullscreen resolution and its buffer format.
	/// </summary>
	public struct DisplayMode
	{
		public int Width { get; set; }
		public int Height { get; set; }
		public CONST_TV_BUFFERFORMAT Format { get; set; }
	}
}
