using System.Windows.Forms;

namespace ComponentFramework
{
	/// <summary>
	/// Drives the frames: a timer on the message loop that Core.Run started updates and draws the
	/// core about 60 times a second, with no Windows-only message peeking.
	/// </summary>
	internal class Looping
	{
		private readonly Timer timer = new Timer { Interval = 1 };

		public Looping(Core core)
		{
			// Ticks are only handled once the message loop runs again, after the engine is up.
			timer.Tick += (s, e) =>
			{
				core.UpdateInternal();
				core.Draw();
			};
			timer.Start();
		}

		public void PauseLoop()
		{
			timer.Stop();
		}

		public void ResumeLoop()
		{
			timer.Start();
		}

		/// <summary>
		/// Stops the frames and ends the message loop, so Core.Run returns.
		/// </summary>
		public void StopLoop()
		{
			timer.Stop();
			Application.ExitThread();
		}
	}
}
