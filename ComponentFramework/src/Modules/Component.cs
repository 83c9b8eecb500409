using System;
using Microsoft.DirectX.Direct3D;

namespace ComponentFramework.Modules
{
    public abstract class Component : Module, IComparable<Component>, IDisposable
    {
        private Device graphicsDevice;

        protected Device GraphicsDevice
        {
            get { return graphicsDevice; }
            private set { graphicsDevice = value; } //private set, because it's not a good idea to mess with
        } // the inner workings of TV3D 

        protected Component(ICore core)
            : base(core)
        {
            // Wraps the engine's native Direct3D device pointer; calls through it affect the
            // device TV3D renders with.
            GraphicsDevice = new Device(InternalObjects.GetDevice3D());
        }

        /// <summary>
        /// Called after any update but before all drawings.
        /// </summary>
        public virtual void PreDraw()
        {
        }


        /// <summary>
        /// Called after all update and drawing preparations have been completed.
        /// This draws stuff on the screen, on top of the previously drawn objects.
        /// </summary>
        public virtual void Draw()
        {
        }

        /// <summary>
        /// Called after drawing.
        /// </summary>
        public virtual void PostDraw()
        {
        }

        /// <summary>
        /// The drawing order.
        /// Components will be drawn in order of this number (with i=0 being the first).
        /// This means components with higher numbers are drawn on top of those with lower numbers.
        /// </summary>
        public virtual int Order { get { return 0; } }

        /// <see cref="Order"/>
        public int CompareTo(Component other)
        {
            // Subtraction can overflow for Order values of opposite sign near the int limits,
            // reversing the result.
            return Order - other.Order;
        }

        protected bool Disposed { get; private set; }

        /// <summary>
        /// Disposes all unmanaged objects.
        /// </summary>
        protected virtual void DisposeInternal()
        {
            Disposed = true;
        }

        /// <summary>
        /// Only marks the component disposed; subclasses release resources by overriding
        /// DisposeInternal and calling the base.
        /// </summary>
        public void Dispose()
        {
            DisposeInternal();
            GC.SuppressFinalize(this);
        }
    }
}
