using System;

namespace ComponentFramework.Modules
{
    /// <summary>
    /// Thrown when a service dependency property has no setter to inject the service with.
    /// </summary>
    public class MissingSetterException : Exception
    {
        public MissingSetterException(Type module, Type service)
            : base(string.Format("{0} has no setter for its dependency on {1}.", module, service))
        {
        }
    }
}
