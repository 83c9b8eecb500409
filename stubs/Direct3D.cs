// Stand-in for Managed DirectX's Direct3D device, which no package registry serves: it only wraps
// the native device pointer it is given.
using System;

namespace Microsoft.DirectX.Direct3D
{
	public class Device
	{
		public Device(IntPtr unmanagedObject)
		{
		}
	}
}
