/*
 * Names the two directions, horizontal and vertical, in which a convolution pass runs.
 */
namespace FullScreenShaders.Structure
{
	enum ConvolutionPass
	{
		Horizontal,
		Vertical
	}
}
