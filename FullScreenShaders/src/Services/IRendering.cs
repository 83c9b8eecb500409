/*
 * Service contract exposing viewport size, texel size and two render surfaces, plus an event for
 * viewport size changes.
 */
using System;
using MTV3D65;
using ComponentFramework.Modules;

namespace FullScreenShaders.Services
{
	internal interface IRendering : IService
	{
		event Action ViewportSizeChanged;
		TV_2DVECTOR ViewportSize { get; }
		TV_2DVECTOR TexelSize { get; }
		TVRenderSurface PostSurface { get; }
		TVRenderSurface TempSurface { get; }
	}
}
