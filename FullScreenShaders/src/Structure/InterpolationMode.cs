/*
 * Lists the interpolation choices, each tagged with a Display description string.
 */
using ComponentFramework;

namespace FullScreenShaders.Structure
{
	enum InterpolationMode
	{
		[Display(Description="Nearest")]
		Nearest,
		
		[Display(Description="Bilinear")]
		Bilinear,
		
		[Display(Description="Bicubic")]
		Bicubic
	}
}
