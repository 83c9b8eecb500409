using System;

namespace ComponentFramework.Modules
{
    /// <summary>
    /// Marks a Component subclass so the framework creates it at start, in every run mode or only
    /// in the given one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoLoadAttribute : Attribute
    {
        public AutoLoadAttribute()
            : this(RunMode.None)
        {
        }

        public AutoLoadAttribute(RunMode runModeRestriction)
        {
            RunModeRestriction = runModeRestriction;
        }

        public RunMode RunModeRestriction { get; private set; }
    }
}
