using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComponentFramework.Modules;
using MTV3D65;
using Component = ComponentFramework.Modules.Component;

[assembly: CLSCompliant(true)]
namespace ComponentFramework
{
	public interface ICore
	{
		void SwitchWindowed();
		void SwitchFullscreen();

		T GetService<T>() where T : IService;
		void InjectServices(object module);

		T CreateAndLoadComponent<T>() where T : Component;
		void LoadComponent(Component component);
		void UnloadComponent(Component component);

		void ReDraw();
		void Exit();

		TVEngine Engine { get; }
		EngineSettings Settings { get; }
	}

	/// <summary>
	/// A component framework for TrueVision 3D.
	/// Supports component oriented programming, as well as writing the
	/// engine's debug output to a log file.
	/// Windowed/Fullscreen mode can be switched at any time.
	/// The framework also pauses the game while it is out of focus.
	/// </summary>
	public class Core : ICore
	{
		/// <summary>
		/// Every component and service must have a public constructor taking exactly one ICore, or
		/// GetConstructor returns null and the Invoke call throws.
		/// </summary>
		private static readonly Type[] ctorTypes = new Type[] { typeof(ICore) };

		private readonly RunMode runMode;
		private Looping looping;
		private EngineSettings settings;
		private readonly object[] ctorParams;
		private readonly Form fullscreenForm = new Form();
		private readonly Stopwatch stopwatch = new Stopwatch();

		#region child module variables

		/// <summary>
		/// the list that contains all loaded components in correct order.
		/// </summary>
		private readonly List<Component> components = new List<Component>();
		/// <summary>
		/// List of components that have been loaded since the last update.
		/// They will inserted at the correct point in the next update.
		/// </summary>
		private readonly List<Component> componentsToAdd = new List<Component>();
		/// <summary>
		/// List of components that have been unloaded since the last update.
		/// They will removed at the correct point in the next update.
		/// </summary>
		private readonly List<Component> componentsToRemove = new List<Component>();
		/// <summary>
		/// List of all services. It is guaranteed that the list is ordered so
		/// that subservices are always updated before the service that requires
		/// them.
		/// </summary>
		private readonly List<Service> services = new List<Service>();
		/// <summary>
		/// Mapping of interfaces (and all superinterfaces that inherit from
		/// IServices) to their implementation. Only the first implementation
		/// of each IService is mapped.
		/// </summary>
		private readonly Dictionary<Type, IService> serviceMap = new Dictionary<Type, IService>();
		#endregion

		public Core()
		{
			// Shared argument array for every reflective constructor call, so each module receives
			// this Core.
			ctorParams = new object[] { this };
			// Fixed to Debug, so AutoLoad components restricted to Release are never created.
			runMode = RunMode.Debug;

			Atmosphere = new TVAtmosphere();
			CameraFactory = new TVCameraFactory();
			Globals = new TVGlobals();
			InputEngine = new TVInputEngine();
			InternalObjects = new TVInternalObjects();
			LightEngine = new TVLightEngine();
			MathLibrary = new TVMathLibrary();
			Physics = new TVPhysics();
			Scene = new TVScene();
			Screen2DImmediate = new TVScreen2DImmediate();
			Screen2DText = new TVScreen2DText();
			TextureFactory = new TVTextureFactory();
			MaterialFactory = new TVMaterialFactory();
			GameControllers = new TVGameControllers();
			DeviceInfo = new TVDeviceInfo();
		}

		/// <summary>
		/// Starts the engine with the given settings and runs the application.
		/// </summary>
		public void Run(EngineSettings initializationSettings)
		{
			settings = initializationSettings;
			// The engine is started from the first Idle event so a message loop is already
			// running; the handler removes itself at the end so this happens once.
			Application.Idle += InitializeEngine;
			Application.Run();
		}

		private void InitializeEngine(object sender, EventArgs e)
		{
			// Created before the form handlers below, which call into it.
			looping = new Looping(this);

			Engine = new TVEngine();
			Engine.SetDebugFile(settings.DebugFile.FullName);
			Engine.AllowMultithreading(settings.MultiThreading);
			Engine.SetFPUPrecision(true);

			if (settings.MultisampleType != CONST_TV_MULTISAMPLE_TYPE.TV_MULTISAMPLE_NONE)
				Engine.SetAntialiasing(true, settings.MultisampleType);

			//complete the windowed settings from either the handle or the form
			if (settings.WindowedHandle == IntPtr.Zero && settings.WindowedForm != null)
				settings.WindowedHandle = settings.WindowedForm.Handle;

			// If the handle belongs to a child control, its parent form is used, so focus and
			// closing events still work for an embedded render target.
			if (settings.WindowedForm == null && settings.WindowedHandle != IntPtr.Zero)
			{
				Control control = Control.FromHandle(settings.WindowedHandle);
				if (control is Form)
					settings.WindowedForm = control as Form;
				else if (control != null && control.Parent is Form)
					settings.WindowedForm = control.Parent as Form;
			}

			if (settings.Fullscreen)
			{
				// Fullscreen needs an explicit resolution; a zero width or height is rejected
				// before the engine is touched.
				if (settings.FullscreenMode.Width == 0 || settings.FullscreenMode.Height == 0)
					throw new InvalidOperationException("No fullscreen resolution was specified");

				Engine.Init3DFullscreen(settings.FullscreenMode.Width, settings.FullscreenMode.Height,
					settings.FullscreenMode.Format, true, settings.VSync,
					CONST_TV_DEPTHBUFFERFORMAT.TV_DEPTHBUFFER_BESTBUFFER, 1f, fullscreenForm.Handle);
			}
			else
			{
				if (settings.WindowedHandle == IntPtr.Zero && settings.WindowedForm == null)
					throw new InvalidOperationException("Incomplete Settings for windowed mode");

				Engine.SetVSync(settings.VSync);
				Engine.Init3DWindowed(settings.WindowedHandle);
				Engine.GetViewport().SetAutoResize(true);
			}

			if (settings.WindowedForm != null)
			{
				settings.WindowedForm.FormClosing += (s, args) =>
				{
					// In fullscreen the windowed form is hidden, so its events must not stop or
					// pause the loop.
					if (!settings.Fullscreen)
						looping.StopLoop();
				};

				//pause while out of focus
				settings.WindowedForm.Deactivate += (s, args) =>
				{
					if (!settings.Fullscreen)
						looping.PauseLoop();
				};

				settings.WindowedForm.Activated += (s, args) =>
				{
					if (!settings.Fullscreen)
					{
						// Resetting the stopwatch keeps the time spent out of focus from appearing
						// as one huge deltaTime in the next update.
						stopwatch.Reset();
						looping.ResumeLoop();
					}
				};
			}

			// Initialize runs before modules are created, so overrides cannot use services or
			// components yet.
			Initialize();
			InitializeModules();

			if (!settings.Fullscreen && settings.WindowedForm != null)
				settings.WindowedForm.Show();

			// Unsubscribed last; an exception above leaves the handler attached, so initialization
			// is tried again on the next Idle.
			Application.Idle -= InitializeEngine;
		}

		public void SwitchWindowed()
		{
			if (!settings.Fullscreen)
				throw new InvalidOperationException("Already in windowed mode.");

			settings.Fullscreen = false;
			fullscreenForm.Hide();
			// Assumes a WindowedForm exists; with only a handle and no owning form this throws.
			settings.WindowedForm.Show();
			Engine.SwitchWindowed(settings.WindowedHandle);
		}

		public void SwitchFullscreen()
		{
			if (settings.Fullscreen)
				throw new InvalidOperationException("Already in fullscreen mode.");

			settings.Fullscreen = true;
			fullscreenForm.Show();
			settings.WindowedForm.Hide();
			Engine.SwitchFullscreen(settings.FullscreenMode.Width, settings.FullscreenMode.Height,
				settings.FullscreenMode.Format, CONST_TV_DEPTHBUFFERFORMAT.TV_DEPTHBUFFER_BESTBUFFER,
				fullscreenForm.Handle);
		}

		/// <summary>
		/// Called after the engine has been initialized, before the modules are loaded.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		public void Exit()
		{
			looping.StopLoop();
		}

		/// <summary>
		/// runs through all modules and initializes their fields
		/// </summary>
		private void InitializeModules()
		{
			// Only the assembly of the concrete Core subclass is scanned, so modules in other
			// assemblies are never found automatically. Abstract classes cannot be constructed.
			foreach (Type type in GetType().Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))//loop through all types
			{
				bool isComponent = false, isService = false;
				Type curType = type.BaseType;

				// Walks the base type chain; a type counts as a component or service once
				// Component or Service appears among its ancestors. The attribute checks do not
				// depend on curType and only decide whether a match counts.
				while(curType != typeof(Object) && !isComponent && ! isService)
				{
					var autoLoad = type.GetCustomAttributes(
						typeof(AutoLoadAttribute), true).FirstOrDefault() as AutoLoadAttribute;
					if (autoLoad != null
						&& (autoLoad.RunModeRestriction == RunMode.None || autoLoad.RunModeRestriction == runMode))
						isComponent |= curType == typeof(Component);

					if (type.GetCustomAttributes(typeof(DisableAttribute), true).Length == 0)
						isService |= curType == typeof(Service);

					curType = curType.BaseType;
				}

				if (isComponent)//type is subclass of Component and has AutoLoad attribute and the run mode fits
				{
					//create the component by calling its constructor with "this" (the framework) as parameter
					Component component = type.GetConstructor(ctorTypes).Invoke(ctorParams) as Component;
					//store component in list
					components.Add(component);

				}

				// A type can be both a component and a service and is then constructed twice, once
				// for each list.
				if (isService)//type is subclass of Service and has no Disable attribute
				{
					//create the service by calling its constructor with "this" (the framework) as parameter
					Service service = type.GetConstructor(ctorTypes).Invoke(ctorParams) as Service;
					//store service in list
					services.Add(service);
					//map it to its interfaces (including inherited ones)
					
					var serviceInterfaces = new List<Type>();
					foreach(var interf in type.GetInterfaces())
					{
						// An interface's GetInterfaces lists every interface it inherits, at any
						// depth, so IService is found wherever it stands in that list.
						bool derivesService = interf.GetInterfaces().Contains(typeof(IService));

						if(derivesService)
						{
							serviceInterfaces.Add(interf);

							var baseInterfaces = interf.GetInterfaces();
							do
							{
								var curInterface = baseInterfaces[0];
								if(curInterface != typeof(IService))
									serviceInterfaces.Add(interf);

								baseInterfaces = curInterface.GetInterfaces();
							} while (baseInterfaces.Length > 0);
						}
					}

					
					// The first service scanned wins each interface; later implementations are
					// created and updated but never returned by GetService.
					foreach (var serviceInterface in serviceInterfaces)
					{
						if (!serviceMap.ContainsKey(serviceInterface))
							serviceMap.Add(serviceInterface, service);
					}
				}
			}

			//initialize one services after the other
			foreach (Service s in services)
			{
				InjectServices(s);
				s.Initialize();
			}

			//sort all components
			components.Sort();

			//initialize one component after the other
			foreach (Component c in components)
			{
				InjectServices(c);
				c.Initialize();
			}
		}

		public void InjectServices(object module)
		{
			//go through type and all base types until root
			var curType = module.GetType();
			// Properties are checked on each class up to Object; a property visible on several
			// levels is injected again, which only repeats the same assignment.
			do
			{
				//go through all properties
				foreach (var prop in curType.GetProperties(
					BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
				{
					//check if it has a dependency attribute
					var attrs = prop.GetCustomAttributes(typeof(ServiceDependencyAttribute), true);
					if (attrs.Length == 1)
					{
						//check if it fits to a service
						var serviceType = prop.PropertyType;
						IService service;
						bool found = serviceMap.TryGetValue(serviceType, out service);
						var serviceDependencyAttr = attrs[0] as ServiceDependencyAttribute;
						if (!found)
						{
							// A required dependency with no mapped service aborts loading; an
							// optional one is left at its current value.
							if (!serviceDependencyAttr.Optional)
								throw new MissingServiceException(curType, serviceType);
						}
						else
						{
							//inject the dependency
							var setter = prop.GetSetMethod(true);
							// Private setters are accepted, but a getter-only property with the
							// attribute throws.
							if(setter == null)
								throw new MissingSetterException(curType, serviceType);

							setter.Invoke(module, new IService[] { service });
						}
					}
				}

				curType = curType.BaseType;
			} while (curType != typeof(Object));
		}

		/// <summary>
		/// Gets the service of the specified interface.
		/// </summary>
		/// <typeparam name="T">The IService interface or one of its subclasses.</typeparam>
		/// <returns>The loaded service implementing this interface.</returns>
		public T GetService<T>() where T : IService
		{
			// Throws KeyNotFoundException when no service is mapped to T; only the exact interface
			// type is looked up.
			return (T)serviceMap[typeof(T)];
		}

		/// <summary>
		/// Creates a component of the given type and loads it in the next update.
		/// </summary>
		public T CreateAndLoadComponent<T>() where T : Component
		{
			T component = typeof(T).GetConstructor(ctorTypes).Invoke(ctorParams) as T;
			LoadComponent(component);
			return component;
		}

		public void LoadComponent(Component component)
		{
			// Queued rather than added directly so the components list is not changed while the
			// update or draw loops enumerate it.
			componentsToAdd.Add(component);
		}

		public void UnloadComponent(Component component)
		{
			componentsToRemove.Add(component);
		}

		private void SynchronizeLists()
		{
			foreach(Component c in componentsToAdd)
			{
				InjectServices(c);
				c.Initialize();
				components.Add(c);
				// List.Sort is unstable, so components with equal Order may change relative order
				// on every insertion.
				components.Sort();
			}
			componentsToAdd.Clear();

			// Removal runs after additions, so a component loaded and unloaded in the same frame
			// is initialized, then disposed.
			foreach (Component c in componentsToRemove)
			{
				c.Dispose();
				components.Remove(c);
			}
			componentsToRemove.Clear();
		}

		internal void UpdateInternal()
		{
			//determine time since last Update()
			stopwatch.Stop();
			// The first update after a reset measures only from the previous Start; after Reset
			// the stopwatch reads zero.
			TimeSpan deltaTime = stopwatch.Elapsed;
			stopwatch.Reset();
			stopwatch.Start();

			SynchronizeLists();//insert all changes in old lists

			//loop though all services and update them
			foreach (Service s in services)
			{
				s.Update(deltaTime);
			}

            //loop though all childs and update them
            foreach(Component c in components)
            {
                c.Update(deltaTime);
            }

			Update();//call own overridable update function
		}

		/// <summary>
		/// Called after all services and components have been updated.
		/// </summary>
		protected virtual void Update()
		{
		}

		/// <summary>
		/// Draws all components. Can be used to do extra drawing when Framework is paused.
		/// </summary>
		public void ReDraw()
		{
			//just draw all children..
			foreach (Component c in components)
			{
				c.Draw();
			}
		}

		internal void Draw()
		{
			// All PreDraw calls finish before the clear, so they can prepare render targets before
			// the frame starts.
			foreach (Component c in components)
			{
				c.PreDraw();
			}

			//clear everything
			Engine.Clear();

			foreach (Component c in components)
			{
				c.Draw();
			}

			foreach (Component c in components)
			{
				c.PostDraw();
			}

			//render to screen
			Engine.RenderToScreen();
		}

		/// <summary>
		/// A copy of the current engine settings.
		/// </summary>
		public EngineSettings Settings
		{
			// A copy, so callers cannot change the live settings the mode switches depend on.
			get { return new EngineSettings(settings); }
		}

		public TVEngine Engine { get; private set; }
		protected TVAtmosphere Atmosphere { get; private set; }
		protected TVCameraFactory CameraFactory { get; private set; }
		protected TVGlobals Globals { get; private set; }
		protected TVInputEngine InputEngine { get; private set; }
		protected TVInternalObjects InternalObjects { get; private set; }
		protected TVLightEngine LightEngine { get; private set; }
		protected TVMathLibrary MathLibrary { get; private set; }
		protected TVPhysics Physics { get; private set; }
		protected TVScene Scene { get; private set; }
		protected TVScreen2DImmediate Screen2DImmediate { get; private set; }
		protected TVScreen2DText Screen2DText { get; private set; }
		protected TVTextureFactory TextureFactory { get; private set; }
		protected TVMaterialFactory MaterialFactory { get; private set; }
		protected TVGameControllers GameControllers { get; private set; }
		protected TVDeviceInfo DeviceInfo { get; private set; }
	}
}
