/*
 * Tests of the full-screen shaders program, checked against the engine's debug log. Each test runs
 * Program with the settings CreateSettings builds from a fresh MainForm and swaps in a temporary
 * debug file, then finds the expected engine calls in that log. StructureTests check the
 * interpolation kernel and the population statistics against hand-worked numbers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FullScreenShaders;
using FullScreenShaders.Services;
using FullScreenShaders.Structure;
using MTV3D65;
using Xunit;

namespace Tests
{
	public class ProgramTests
	{
		readonly Program program = new Program();
		readonly MainForm form;

		public ProgramTests()
		{
			// Built here rather than in a field initializer because the form needs the program
			// instance.
			form = new MainForm(program);
		}

		string[] Run(params Action[] steps)
		{
			var settings = Program.CreateSettings(form);
			// Replaces the file beside the program with a temporary one, so each run reads its own
			// log.
			settings.DebugFile = new FileInfo(Path.GetTempFileName());
			return Gui.Run(program, settings, steps);
		}

		IRendering Rendering
		{
			get { return program.GetService<IRendering>(); }
		}

		[Fact]
		public void StartOpensTheWindowAndInitializesTheEngineAndTheComponents()
		{
			var viewport = form.Viewport.Handle;
			bool shown = false;
			var log = Run(() =>
			{
				shown = form.Visible && form.Viewport.Parent == form;
				program.Exit();
			});

			Assert.True(shown);
			// True on the effect line means High-Pass.fx was found beside the tests.
			foreach (var call in new[] { ".Init3DWindowed(" + viewport + ")", ".CreateFromEffectFile(\"High-Pass.fx\", True)",
				".Action_RecordEnd(", ".TextureFont_Create(\"Segoe UI\"" })
				Assert.Contains(log, l => l.Contains(call));
		}

		[Fact]
		public void TextHostDrawsTheUpdatesOfTheLastFullSecondAndTheTextureMemory()
		{
			// Twelve empty steps, 100 ms apart, keep the program running past a full second before
			// it exits.
			var log = Run(Enumerable.Repeat<Action>(() => { }, 12).Concat(new Action[] { program.Exit }).ToArray());

			var rates = log.Where(l => l.Contains("(\"Framerate : ")).ToList();
			int second = rates.FindIndex(l => !l.Contains("\"Framerate : 0 FPS\""));
			Assert.Contains("(\"Framerate : " + second + " FPS\", 10, 5,", rates[second]);
			Gui.EachFrame(log, "(\"Framerate : ", "(\"Used texture memory : ", ".RenderToScreen()");
		}

		[Fact]
		public void DebugAxisHostRecordsTheAxesOnceAndReplaysThemEveryFrame()
		{
			var log = Run(program.Exit);

			int start = Array.FindIndex(log, l => l.EndsWith(".Action_RecordStart()"));
			int end = Array.FindIndex(log, l => l.Contains(".Action_RecordEnd("));
			// Six lines between record start and end, and six in the whole log, so the axes are
			// drawn once and then replayed by the record id.
			Assert.Equal(6, log.Skip(start).Take(end - start).Count(l => l.Contains(".Draw_Line3D(")));
			Assert.Equal(6, log.Count(l => l.Contains(".Draw_Line3D(")));
			var record = Regex.Match(log[end], @"\((\d+)\)").Groups[1].Value;
			Gui.EachFrame(log.Skip(end), ".Draw_Recorded(" + record + ")", ".RenderToScreen()");
		}

		[Fact]
		public void HighPassWithoutDownscalingFiltersTheMainBufferWhileChecked()
		{
			string post = null;
			int texture = 0;
			var log = Run(() => form.HighPass.Checked = true, () =>
			{
				post = Rendering.PostSurface.ToString();
				texture = Rendering.PostSurface.GetTexture();
				form.HighPass.Checked = false;
			}, program.Exit);

			// The shader's name is whatever precedes the first dot of its effect-loading line.
			var shader = log.First(l => l.Contains(".CreateFromEffectFile(")).Split('.')[0];
			// Without downscaling, each frame copies the main buffer into PostSurface and draws
			// its texture through the shader over UV 0 to 1.
			Gui.EachFrame(Gui.Between(log, 0), post + ".BltFromMainBuffer()",
				".Draw_FullscreenQuadWithShader(" + shader + ", 0, 0, 1, 1, " + texture + ")", ".RenderToScreen()");
			Assert.Contains(Gui.Between(log, 1), l => l.Contains(".RenderToScreen()"));
			Assert.DoesNotContain(Gui.Between(log, 1), l => l.Contains(".BltFromMainBuffer()") || l.Contains(".Draw_FullscreenQuadWithShader("));
		}

		[Fact]
		public void HighPassWithDownscalingFiltersThePostSurfaceAtItsTexelSize()
		{
			string post = null, temp = null;
			int texture = 0;
			Size viewport = Size.Empty;
			var log = Run(() =>
			{
				form.DownscaleFactor.Value = 2;
				form.HighPass.Checked = true;
			}, () =>
			{
				post = Rendering.PostSurface.ToString();
				temp = Rendering.TempSurface.ToString();
				texture = Rendering.TempSurface.GetTexture();
				viewport = form.Viewport.ClientSize;
			}, program.Exit);

			// With downscaling, each frame copies PostSurface into TempSurface and renders
			// TempSurface's texture back into PostSurface.
			Gui.EachFrame(Gui.Between(log, 1), temp + ".BltFromRenderSurface(" + post + ")", post + ".StartRender()",
				", 0, 0, 1, 1, " + texture + ")", post + ".EndRender()", ".RenderToScreen()");
			Assert.DoesNotContain(log, l => l.Contains(".BltFromMainBuffer()"));
			// Integer division as in Rendering: an 800 by 570 viewport at factor 2 gives 400 by
			// 285 surfaces and a texel size of (1/400, 1/285).
			var texelSize = new TV_2DVECTOR(1f / (viewport.Width / 2), 1f / (viewport.Height / 2));
			Assert.EndsWith("(\"texelSize\", " + texelSize + ")", log.Last(l => l.Contains(".SetEffectParamVector2(")));
		}

		[Fact]
		public void ResizingTheWindowMakesTheTexelSizeFollow()
		{
			Size before = Size.Empty, after = Size.Empty;
			var log = Run(() =>
			{
				before = form.Viewport.ClientSize;
				form.ClientSize = new Size(500, 400);
			}, () =>
			{
				after = form.Viewport.ClientSize;
				program.Exit();
			});

			Assert.NotEqual(before, after);
			// The factor is still 1 here, so the texel size is one over the new viewport size.
			var texelSize = new TV_2DVECTOR(1f / after.Width, 1f / after.Height);
			Assert.EndsWith("(\"texelSize\", " + texelSize + ")", log.Last(l => l.Contains(".SetEffectParamVector2(")));
		}

		[Fact]
		public void ClosingTheWindowEndsTheProgram()
		{
			Run(form.Close);

			Assert.True(form.IsDisposed);
		}
	}

	public class StructureTests
	{
		[Fact]
		public void BicubicWeightsFollowTheKeysKernel()
		{
			// These equal the Keys cubic with a = -0.5 at distances 0.5 and 1.5: 0.1875 - 0.625 +
			// 1 = 0.5625, and -1.6875 + 5.625 - 6 + 2 = -0.0625.
			Assert.Equal(new[] { 0.5625f, -0.0625f }, BicubicKernel.GetWeights(2));
		}

		[Fact]
		public void StatisticsAreThoseOfTheWholePopulation()
		{
			var x = new double[] { 1, 2, 3, 4 };
			var y = new double[] { 2, 4, 6, 8 };
			// The mean is 2.5 and the squared deviations sum to 5; dividing by n = 4 gives 1.25,
			// where n - 1 would give 1.667. The products for covariance sum to 10, so 10 / 4 =
			// 2.5, and 2.5 / (√1.25 · √5) = 1.
			Assert.Equal(1.25, x.Variance(), 10);
			Assert.Equal(Math.Sqrt(1.25), x.StandardDeviation(), 10);
			Assert.Equal(2.5, x.Covariance(y), 10);
			Assert.Equal(1, x.Correlation(y), 10);
		}
	}
}
