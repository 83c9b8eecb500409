using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComponentFramework;
using MTV3D65;
using Xunit;

// Every core runs its message loop on the one test thread, one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]

namespace Tests
{
	static class Gui
	{
		/// <summary>
		/// Draws the text, so the engine's debug file shows it among the calls.
		/// </summary>
		public static void Trace(string text)
		{
			new TVScreen2DText().TextureFont_DrawText(text, 0, 0, 0, 0);
		}

		/// <summary>
		/// Runs the core with the settings and, while it runs, one step every 100 ms, each after
		/// a marker "step N" in the debug file; the last step must end the run. Returns the
		/// debug file's lines.
		/// </summary>
		public static string[] Run(Core core, EngineSettings settings, params Action[] steps)
		{
			int next = 0;
			Exception failure = null;
			using (var timer = new Timer { Interval = 100 })
			{
				timer.Tick += (s, e) =>
				{
					if (next == steps.Length)
						return;
					Trace("step " + next);
					try
					{
						steps[next++]();
					}
					catch (Exception ex)
					{
						failure = ex;
						core.Exit();
					}
				};
				timer.Start();
				core.Run(settings);
			}
			if (failure != null)
				throw new Exception("A step failed", failure);
			return File.ReadAllLines(settings.DebugFile.FullName);
		}

		/// <summary>
		/// The lines from the marker of the step up to the next marker.
		/// </summary>
		public static string[] Between(string[] log, int step)
		{
			return log.SkipWhile(l => !l.Contains("(\"step " + step + "\""))
				.TakeWhile((l, i) => i == 0 || !l.Contains("(\"step ")).ToArray();
		}

		/// <summary>
		/// Asserts that the lines holding one of the calls show them in this order, frame after frame.
		/// </summary>
		public static void EachFrame(IEnumerable<string> lines, params string[] calls)
		{
			var seen = lines.Select(l => calls.FirstOrDefault(l.Contains)).Where(c => c != null).ToArray();
			Assert.NotEmpty(seen);
			Assert.Equal(Enumerable.Repeat(calls, seen.Length / calls.Length).SelectMany(c => c), seen);
		}
	}
}
