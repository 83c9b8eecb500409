using System;

namespace ComponentFramework.Modules
{
    /// <summary>
    /// Thrown when a required service dependency has no service mapped to its type.
    /// </summary>
    public class MissingServiceException : Exception
    {
        public MissingServiceException(Type module, Type service)
            : base(string.Format("{0} depends on {1}, but no service implements it.", module, service))
        {
        }
    }
}
