using System;

namespace ComponentFramework.Modules
{
    /// <summary>
    /// Marks a property that the framework sets to the service mapped to its type.
    /// Without a mapped service an optional property is left as it is; any other throws.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ServiceDependencyAttribute : Attribute
    {
        public bool Optional { get; set; }
    }
}
