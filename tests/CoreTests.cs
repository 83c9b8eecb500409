/*
 * Tests of the framework's Core, read from the engine's debug file. Each test runs a TestCore
 * through Gui.Run, and the modules declared here write their calls into that file. The tests then
 * check call order, service injection, run-mode loading, pausing, loading components at run time
 * and mode switches by finding lines in the log. xUnit builds a new CoreTests for each test, so
 * every test gets its own core, form and temporary debug file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ComponentFramework;
using ComponentFramework.Modules;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Has no members; it sits ahead of IService in ITestService's list, so
	/// GetService&lt;ITestService&gt; must still resolve when the interface also inherits a
	/// non-service one.
	/// </summary>
	interface ITraced
	{
	}

	/// <summary>
	/// Inherits another interface before IService.
	/// </summary>
	interface ITestService : ITraced, IService
	{
	}

	/// <summary>
	/// Only the disabled service and plain test classes implement this, so no service is mapped to
	/// it.
	/// </summary>
	interface IMissingService : IService
	{
	}

	/// <summary>
	/// Traces its own hooks. The first test expects Initialize after Init3DWindowed and before
	/// GetDevice3D, and Update after the components' Initialize.
	/// </summary>
	class TestCore : Core
	{
		protected override void Initialize()
		{
			Gui.Trace("TestCore.Initialize");
		}

		protected override void Update()
		{
			Gui.Trace("TestCore.Update");
		}
	}

	/// <summary>
	/// An abstract service between Service and its implementations, never created itself.
	/// </summary>
	abstract class BaseService : Service
	{
		protected BaseService(ICore core)
			: base(core)
		{
		}
	}

	/// <summary>
	/// Reaches Service through the abstract BaseService, and is what both GetService and injection
	/// hand out for ITestService.
	/// </summary>
	class TestService : BaseService, ITestService
	{
		public TestService(ICore core)
			: base(core)
		{
		}

		/// <summary>
		/// Traces before calling the base, which sets Initialized; Early.Initialize asserts that
		/// flag, so services must be initialized before components.
		/// </summary>
		public override void Initialize()
		{
			Gui.Trace("TestService.Initialize");
			base.Initialize();
		}

		public override void Update(TimeSpan elapsedTime)
		{
			Gui.Trace("TestService.Update");
		}
	}

	/// <summary>
	/// Carries Disable, so it is never created and IMissingService stays unmapped, which
	/// NeedsMissing depends on.
	/// </summary>
	[Disable]
	class DisabledService : Service, IMissingService
	{
		public DisabledService(ICore core)
			: base(core)
		{
		}
	}

	/// <summary>
	/// Traces every call that the core makes on it.
	/// </summary>
	abstract class TestComponent : Component
	{
		protected TestComponent(ICore core)
			: base(core)
		{
		}

		/// <summary>
		/// Prefixes the concrete type's name, so this one base traces as Early, Late or Manual.
		/// </summary>
		void Trace(string call)
		{
			Gui.Trace(GetType().Name + "." + call);
		}

		public override void Initialize()
		{
			Trace("Initialize");
			base.Initialize();
		}

		public override void Update(TimeSpan elapsedTime)
		{
			Trace("Update");
		}

		public override void PreDraw()
		{
			Trace("PreDraw");
		}

		public override void Draw()
		{
			Trace("Draw");
		}

		public override void PostDraw()
		{
			Trace("PostDraw");
		}

		protected override void DisposeInternal()
		{
			Trace("Dispose");
			// Calls the base so the framework's own disposal still runs after the trace.
			base.DisposeInternal();
		}
	}

	/// <summary>
	/// AutoLoad with no run mode loads it in every mode; Order 10 puts it after Early (-5) and
	/// Manual (5) in each phase.
	/// </summary>
	[AutoLoad]
	class Late : TestComponent
	{
		public static TimeSpan Elapsed;

		public Late(ICore core)
			: base(core)
		{
			// Reset here so the sum covers only the core that created this instance.
			Elapsed = TimeSpan.Zero;
		}

		public override int Order
		{
			get { return 10; }
		}

		public override void Update(TimeSpan elapsedTime)
		{
			// Sums the times handed in. The frame test expects the total to lie between 100 ms and
			// the wall time of the whole run.
			Elapsed += elapsedTime;
			base.Update(elapsedTime);
		}
	}

	/// <summary>
	/// Loaded only in debug runs. The first test finds it and not ReleaseOnly, so the tests expect
	/// to run in debug mode.
	/// </summary>
	[AutoLoad(RunMode.Debug)]
	class Early : TestComponent
	{
		public Early(ICore core)
			: base(core)
		{
		}

		public override int Order
		{
			get { return -5; }
		}

		/// <summary>
		/// The getter is private, so injection has to work through the public setter alone.
		/// </summary>
		[ServiceDependency]
		public ITestService Service { private get; set; }

		public override void Initialize()
		{
			Assert.True(Service.Initialized);
			base.Initialize();
		}
	}

	[AutoLoad(RunMode.Release)]
	class ReleaseOnly : TestComponent
	{
		public ReleaseOnly(ICore core)
			: base(core)
		{
		}
	}

	/// <summary>
	/// Has no AutoLoad, so it joins only when a test loads it; Order 5 places it between Early and
	/// Late.
	/// </summary>
	class Manual : TestComponent
	{
		public Manual(ICore core)
			: base(core)
		{
		}

		public override int Order
		{
			get { return 5; }
		}

		[ServiceDependency]
		public ITestService Service { get; set; }
	}

	/// <summary>
	/// Not a module, since InjectServices takes any object. Its private setter must still be set,
	/// and the preset Optional must survive because nothing maps IMissingService.
	/// </summary>
	class Dependent : IMissingService
	{
		public bool Initialized
		{
			get { return false; }
		}

		[ServiceDependency]
		public ITestService Service { get; private set; }

		[ServiceDependency(Optional = true)]
		public IMissingService Optional { get; set; }
	}

	/// <summary>
	/// A required dependency with no mapped service, so injection throws MissingServiceException.
	/// </summary>
	class NeedsMissing
	{
		[ServiceDependency]
		public IMissingService Missing { get; set; }
	}

	/// <summary>
	/// Has a getter and no setter, so injection throws MissingSetterException.
	/// </summary>
	class GetterOnly
	{
		[ServiceDependency]
		public ITestService Service
		{
			get { return null; }
		}
	}

	/// <summary>
	/// Exposes the protected activation handlers so steps can pause and resume the core without a
	/// real focus change.
	/// </summary>
	class TestForm : Form
	{
		public void Deactivated()
		{
			OnDeactivate(EventArgs.Empty);
		}

		public void Reactivated()
		{
			OnActivated(EventArgs.Empty);
		}
	}

	public class CoreTests
	{
		readonly TestCore core = new TestCore();
		readonly TestForm form = new TestForm();
		readonly EngineSettings settings = new EngineSettings { DebugFile = new FileInfo(Path.GetTempFileName()) };

		string[] Run(params Action[] steps)
		{
			return Gui.Run(core, settings, steps);
		}

		[Fact]
		public void RunStartsInTheFormOfAChildControlAndCreatesTheModulesInOrder()
		{
			var viewport = new Panel();
			form.Controls.Add(viewport);
			// The engine gets a child panel's handle, yet the core must still show the panel's
			// parent form.
			var handle = viewport.Handle;
			settings.WindowedHandle = handle;
			bool shown = false;
			var log = Run(() =>
			{
				shown = form.Visible;
				core.Exit();
			});

			Assert.True(shown);
			var calls = new[] { "Init3DWindowed(" + handle + ")", "TestCore.Initialize", "GetDevice3D()",
				"TestService.Initialize", "Early.Initialize", "Late.Initialize", "TestCore.Update" };
			// Finds the first log line holding each call; all of them found, in ascending order,
			// means they began in this order.
			var firstSeen = calls.Select(c => Array.FindIndex(log, l => l.Contains(c))).ToArray();
			Assert.DoesNotContain(-1, firstSeen);
			Assert.Equal(firstSeen.OrderBy(i => i), firstSeen);
			Assert.DoesNotContain(log, l => l.Contains("ReleaseOnly") || l.Contains("Manual"));
		}

		[Fact]
		public void EachFrameUpdatesThenDrawsTheModulesInOrder()
		{
			settings.WindowedForm = form;
			var watch = Stopwatch.StartNew();
			// The empty step gives the frames between marker 0 and the exit step at least 100 ms.
			var log = Run(() => { }, core.Exit);

			Gui.EachFrame(Gui.Between(log, 0), "TestService.Update", "Early.Update", "Late.Update", "TestCore.Update",
				"Early.PreDraw", "Late.PreDraw", "Clear()", "Early.Draw", "Late.Draw", "Early.PostDraw", "Late.PostDraw",
				"RenderToScreen()");
			Assert.InRange(Late.Elapsed, TimeSpan.FromMilliseconds(100), watch.Elapsed);
		}

		[Fact]
		public void DeactivatingPausesActivatingResumesAndClosingEndsRun()
		{
			settings.WindowedForm = form;
			// A frame drawn while paused would log Clear between markers 0 and 1; Clear after
			// marker 1 shows that frames resumed.
			var log = Run(form.Deactivated, form.Reactivated, form.Close);

			Assert.DoesNotContain(Gui.Between(log, 0), l => l.Contains("Clear()"));
			Assert.Contains(Gui.Between(log, 1), l => l.Contains("Clear()"));
		}

		[Fact]
		public void ServicesAreReturnedAndInjectedByInterface()
		{
			settings.WindowedForm = form;
			var dependent = new Dependent();
			// Preset to itself so the later Same check proves optional injection left it alone.
			dependent.Optional = dependent;
			ITestService service = null;
			Exception missing = null, getterOnly = null;
			Run(() =>
			{
				service = core.GetService<ITestService>();
				core.InjectServices(dependent);
				missing = Record.Exception(() => core.InjectServices(new NeedsMissing()));
				getterOnly = Record.Exception(() => core.InjectServices(new GetterOnly()));
				core.Exit();
			});

			Assert.IsType<TestService>(service);
			Assert.Same(service, dependent.Service);
			Assert.Same(dependent, dependent.Optional);
			Assert.IsType<MissingServiceException>(missing);
			Assert.IsType<MissingSetterException>(getterOnly);
		}

		[Fact]
		public void ComponentsLoadedAtRunTimeJoinAtTheNextUpdateAndLeaveDisposed()
		{
			settings.WindowedForm = form;
			Manual manual = null;
			var log = Run(() => manual = core.CreateAndLoadComponent<Manual>(), () => core.UnloadComponent(manual), () =>
			{
				core.ReDraw();
				core.Exit();
			});

			Assert.IsType<TestService>(manual.Service);
			var loaded = Gui.Between(log, 0);
			// Manual's first traced call must be Initialize, before any update or draw.
			Assert.Contains("Manual.Initialize", loaded.First(l => l.Contains("Manual.")));
			Gui.EachFrame(loaded, "Early.Draw", "Manual.Draw", "Late.Draw");
			var unloaded = Gui.Between(log, 1).SkipWhile(l => !l.Contains("Manual.Dispose")).ToArray();
			Assert.NotEmpty(unloaded);
			// After Manual.Dispose, no line may name Manual again.
			Assert.DoesNotContain(unloaded.Skip(1), l => l.Contains("Manual."));
			// Right after the marker, ReDraw's first logged calls are Early.Draw then Late.Draw,
			// with no update between and Manual gone.
			Assert.Contains("Early.Draw", Gui.Between(log, 2)[1]);
			Assert.Contains("Late.Draw", Gui.Between(log, 2)[2]);
		}

		[Fact]
		public void SwitchingModesSwitchesTheEngineAndTheWindowsOnce()
		{
			settings.WindowedForm = form;
			settings.FullscreenMode = new DisplayMode { Width = 640, Height = 480 };
			var handle = form.Handle;
			bool hiddenInFullscreen = false, shownInWindowed = false;
			Exception windowedTwice = null, fullscreenTwice = null;
			var log = Run(() =>
			{
				// The core starts windowed, so switching to windowed again throws; the same goes
				// for a second fullscreen switch.
				windowedTwice = Record.Exception(core.SwitchWindowed);
				core.SwitchFullscreen();
				hiddenInFullscreen = !form.Visible;
				fullscreenTwice = Record.Exception(core.SwitchFullscreen);
			}, () =>
			{
				core.SwitchWindowed();
				shownInWindowed = form.Visible;
				core.Exit();
			});

			Assert.IsType<InvalidOperationException>(windowedTwice);
			Assert.IsType<InvalidOperationException>(fullscreenTwice);
			Assert.True(hiddenInFullscreen && shownInWindowed);
			Assert.Contains(Gui.Between(log, 0), l => l.Contains("SwitchFullscreen(640, 480,"));
			Assert.Contains(Gui.Between(log, 1), l => l.Contains("SwitchWindowed(" + handle + ")"));
			// Writing to the returned Settings does not change the next read, which still reports
			// windowed after switching back.
			core.Settings.Fullscreen = true;
			Assert.False(core.Settings.Fullscreen);
		}

		[Fact]
		public void RunRejectsIncompleteSettings()
		{
			// Fullscreen with a default DisplayMode, and windowed with neither form nor handle:
			// both must be rejected with InvalidOperationException.
			var fullscreen = new EngineSettings { DebugFile = settings.DebugFile, Fullscreen = true };
			var windowed = new EngineSettings { DebugFile = settings.DebugFile };
			foreach (var incomplete in new[] { fullscreen, windowed })
			{
				// A plain Core, so that its private Idle handler is found on its own type below.
				var failed = new Core();
				Exception rejected = null;
				// On a thread of its own: under Mono, a message loop that an exception has left
				// ends the second loop after it on the same thread at once.
				var thread = new Thread(() => rejected = Record.Exception(() => failed.Run(incomplete)));
				thread.Start();
				thread.Join();
				Assert.IsType<InvalidOperationException>(rejected);
				// A failed start stays subscribed to Idle, which Mono raises in every thread's loop.
				Application.Idle -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), failed, "InitializeEngine");
			}
		}
	}
}
