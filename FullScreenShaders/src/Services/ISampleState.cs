/*
 * Service contract for the sample's adjustable settings: filter toggles, Gaussian and Kaiser
 * parameters, interpolation and downsampling modes, downscale factor, and mouse and rotation
 * flags.
 */
using ComponentFramework.Modules;
using FullScreenShaders.Structure;

namespace FullScreenShaders.Services
{
	internal interface ISampleState : IService
	{
		int DownscaleFactor { get; set; }
		/// <summary>
		/// This property has no setter, so callers can only read it, unlike the settable
		/// DownscaleFactor.
		/// </summary>
		bool Downscaling { get; }
		bool GrayScale { get; set; }
		bool HighPass { get; set; }
		bool GaussianBlur { get; set; }
		bool Vignette { get; set; }
		bool FastGaussian { get; set; }
		int GaussianTaps { get; set; }
		double GaussianStandardDeviation { get; set; }
		InterpolationMode InterpolationMode { get; set; }
		DownsamplingMode DownsamplingMode { get; set; }
		int KaiserTaps { get; set; }
		bool MouseInViewport { get; set; }
		bool Rotation { get; set; }
	}
}
