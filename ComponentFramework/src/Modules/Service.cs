namespace ComponentFramework.Modules
{
    /// <summary>
    /// Base of services. Every subclass without the Disable attribute is created by the framework,
    /// mapped to its IService interfaces, and initialized and updated before the components.
    /// </summary>
    public abstract class Service : Module, IService
    {
        protected Service(ICore core)
            : base(core)
        {
        }
    }
}
