using System;
using System.IO;
using System.Windows.Forms;
using ComponentFramework;

namespace FullScreenShaders
{
	/// <summary>
	/// The program's core: the framework creates the components and services of this assembly.
	/// </summary>
	class Program : Core
	{
		[STAThread]
		static void Main()
		{
			var program = new Program();
			program.Run(CreateSettings(new MainForm(program)));
		}

		/// <summary>
		/// Renders windowed into the form's viewport and writes the debug file beside the program.
		/// </summary>
		internal static EngineSettings CreateSettings(MainForm form)
		{
			return new EngineSettings
			{
				WindowedHandle = form.Viewport.Handle,
				DebugFile = new FileInfo(Path.Combine(Application.StartupPath, "debug.log"))
			};
		}
	}
}
