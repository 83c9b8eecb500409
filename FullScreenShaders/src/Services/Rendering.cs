using System;
using MTV3D65;
using ComponentFramework;
using ComponentFramework.Modules;

namespace FullScreenShaders.Services
{
	/// <summary>
	/// Keeps the post-processing surfaces at the viewport size divided by the downscale factor,
	/// making them anew and raising ViewportSizeChanged on the first update and whenever the
	/// viewport size or the factor changes.
	/// </summary>
	class Rendering : Service, IRendering
	{
		int downscaleFactor;

		public Rendering(ICore core)
			: base(core)
		{
		}

		public event Action ViewportSizeChanged;
		public TV_2DVECTOR ViewportSize { get; private set; }
		public TV_2DVECTOR TexelSize { get; private set; }
		public TVRenderSurface PostSurface { get; private set; }
		public TVRenderSurface TempSurface { get; private set; }

		[ServiceDependency]
		public ISampleState SampleState { private get; set; }

		public override void Update(TimeSpan elapsedTime)
		{
			var viewport = Core.Engine.GetViewport();
			var size = new TV_2DVECTOR(viewport.GetWidth(), viewport.GetHeight());
			if (PostSurface != null && size.x == ViewportSize.x && size.y == ViewportSize.y
				&& SampleState.DownscaleFactor == downscaleFactor)
				return;

			ViewportSize = size;
			downscaleFactor = SampleState.DownscaleFactor;
			int width = Math.Max(1, (int)size.x / downscaleFactor), height = Math.Max(1, (int)size.y / downscaleFactor);
			if (PostSurface != null)
			{
				PostSurface.Destroy();
				TempSurface.Destroy();
			}
			PostSurface = Scene.CreateRenderSurface(width, height);
			TempSurface = Scene.CreateRenderSurface(width, height);
			TexelSize = new TV_2DVECTOR(1f / width, 1f / height);

			if (ViewportSizeChanged != null)
				ViewportSizeChanged();
		}
	}
}
