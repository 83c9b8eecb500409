/*
 * Lists the downsampling choices, each tagged with a Display attribute whose Description holds its
 * label text.
 */
using ComponentFramework;

namespace FullScreenShaders.Structure
{
	internal enum DownsamplingMode
	{
		[Display(Description="Blit")]
		Blit,

		[Display(Description="Two-step blit")]
		DoubleBlit,

		[Display(Description="Tent filter")]
		Tent,

		[Display(Description="Kaiser filter")]
		Kaiser,

		[Display(Description="Bicubic filter")]
		Bicubic
	}
}
