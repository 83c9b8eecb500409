/*
 * Holds the sample's switches and numbers as plain properties: the main form writes them through
 * the core's ISampleState service, and Rendering and the effects read them each update.
 */
using ComponentFramework;
using ComponentFramework.Modules;
using FullScreenShaders.Structure;

namespace FullScreenShaders.Services
{
	/// <summary>
	/// Holds the state that the main form sets and the effects read.
	/// </summary>
	class SampleState : Service, ISampleState
	{
		public SampleState(ICore core)
			: base(core)
		{
			// Starts at 1 because Rendering divides the viewport size by this factor; the form's
			// control keeps it between 1 and 8.
			DownscaleFactor = 1;
		}

		/// <summary>
		/// 1 means no downscaling.
		/// </summary>
		public int DownscaleFactor { get; set; }

		/// <summary>
		/// True from 2 upward, so a factor of 4 reports downscaling and 1 does not.
		/// </summary>
		public bool Downscaling
		{
			get { return DownscaleFactor > 1; }
		}

		public bool GrayScale { get; set; }
		public bool HighPass { get; set; }
		public bool GaussianBlur { get; set; }
		public bool Vignette { get; set; }
		public bool FastGaussian { get; set; }
		public int GaussianTaps { get; set; }
		public double GaussianStandardDeviation { get; set; }
		public InterpolationMode InterpolationMode { get; set; }
		public DownsamplingMode DownsamplingMode { get; set; }
		public int KaiserTaps { get; set; }
		public bool MouseInViewport { get; set; }
		public bool Rotation { get; set; }
	}
}
