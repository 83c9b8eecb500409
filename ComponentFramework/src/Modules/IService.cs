/*
 * Core maps each interface that inherits this to a loaded service.
 */
namespace ComponentFramework.Modules
{
	public interface IService
	{
		bool Initialized { get; }
	}
}
