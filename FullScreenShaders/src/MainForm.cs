using System.Drawing;
using System.Windows.Forms;
using ComponentFramework;
using FullScreenShaders.Services;

namespace FullScreenShaders
{
	/// <summary>
	/// The main window: the viewport the engine renders into, above it the controls for the
	/// sample state that the effects read.
	/// </summary>
	class MainForm : Form
	{
		public MainForm(ICore core)
		{
			Text = "Full-Screen Shaders";
			ClientSize = new Size(800, 600);

			Viewport = new Panel { Dock = DockStyle.Fill };
			HighPass = new CheckBox { Text = "High-pass", AutoSize = true };
			DownscaleFactor = new NumericUpDown { Minimum = 1, Maximum = 8, Width = 50 };
			var options = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
			options.Controls.AddRange(new Control[] { HighPass, new Label { Text = "Downscale factor", AutoSize = true }, DownscaleFactor });
			// The viewport is added first, so it fills what the options leave.
			Controls.Add(Viewport);
			Controls.Add(options);

			HighPass.CheckedChanged += (s, e) => core.GetService<ISampleState>().HighPass = HighPass.Checked;
			DownscaleFactor.ValueChanged += (s, e) => core.GetService<ISampleState>().DownscaleFactor = (int)DownscaleFactor.Value;
		}

		internal Panel Viewport { get; private set; }
		internal CheckBox HighPass { get; private set; }
		internal NumericUpDown DownscaleFactor { get; private set; }
	}
}
