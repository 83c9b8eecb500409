using System;
using MTV3D65;

namespace ComponentFramework.Modules
{
    /// <summary>
    /// Base of components and services: holds the core and the engine objects that modules use.
    /// </summary>
    public abstract class Module
    {
        protected Module(ICore core)
        {
            Core = core;
            Globals = new TVGlobals();
            InternalObjects = new TVInternalObjects();
            Scene = new TVScene();
            Screen2DImmediate = new TVScreen2DImmediate();
            Screen2DText = new TVScreen2DText();
            TextureFactory = new TVTextureFactory();
        }

        /// <summary>
        /// Called once, after the services have been injected; overrides call the base last.
        /// </summary>
        public virtual void Initialize()
        {
            Initialized = true;
        }

        /// <summary>
        /// Called every frame with the time since the last update.
        /// </summary>
        public virtual void Update(TimeSpan elapsedTime)
        {
        }

        public bool Initialized { get; private set; }

        protected ICore Core { get; private set; }
        protected TVGlobals Globals { get; private set; }
        protected TVInternalObjects InternalObjects { get; private set; }
        protected TVScene Scene { get; private set; }
        protected TVScreen2DImmediate Screen2DImmediate { get; private set; }
        protected TVScreen2DText Screen2DText { get; private set; }
        protected TVTextureFactory TextureFactory { get; private set; }
    }
}
