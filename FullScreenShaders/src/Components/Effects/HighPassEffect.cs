/*
 * Applies the High-Pass.fx shader to the rendered image as a full-screen pass, in one of two
 * places depending on SampleState. With downscaling on it filters PostSurface in place during
 * PreDraw; with it off it filters a copy of the main buffer during PostDraw. The two conditions
 * exclude each other, so each frame runs at most one pass.
 */
using ComponentFramework;
using ComponentFramework.Modules;

namespace FullScreenShaders.Components.Effects
{
    [AutoLoad]
    class HighPassEffect : Component
    {
        /// <summary>
        /// Built once in Initialize and used by both draw paths.
        /// </summary>
        MTV3D65.TVShader highPassShader;

        public HighPassEffect(ICore core)
            : base(core)
        {
        }

        public override void Initialize()
        {
            highPassShader = Scene.CreateShader();
            highPassShader.CreateFromEffectFile("High-Pass.fx");
            // Pushes Rendering.TexelSize into the shader's texelSize parameter each time the
            // viewport size changes.
            Rendering.ViewportSizeChanged += () => highPassShader.SetEffectParamVector2("texelSize", Rendering.TexelSize);
            base.Initialize();
        }

        public override void PreDraw()
        {
            // Also skipped while TempSurface is null, because the pass needs it as a scratch copy.
            if (SampleState.HighPass && SampleState.Downscaling && Rendering.TempSurface != null)
            {
                Screen2DImmediate.Settings_SetTextureFilter(MTV3D65.CONST_TV_TEXTUREFILTER.TV_TEXF_LINEAR);

                // The shader cannot sample PostSurface while rendering into it, so the image is
                // copied to TempSurface first and read from there.
                Rendering.TempSurface.BltFromRenderSurface(Rendering.PostSurface);
                Rendering.PostSurface.StartRender();
                Screen2DImmediate.Draw_FullscreenQuadWithShader(highPassShader, 0, 0, 1, 1, Rendering.TempSurface.GetTexture());
                Rendering.PostSurface.EndRender();
            }
        }

        public override void PostDraw()
        {
            if (SampleState.HighPass && !SampleState.Downscaling)
            {
                Screen2DImmediate.Settings_SetTextureFilter(MTV3D65.CONST_TV_TEXTUREFILTER.TV_TEXF_LINEAR);

                // Copies the main buffer into PostSurface so the quad drawn next can sample it as
                // a texture.
                Rendering.PostSurface.BltFromMainBuffer();
                Screen2DImmediate.Draw_FullscreenQuadWithShader(highPassShader, 0, 0, 1, 1, Rendering.PostSurface.GetTexture());
            }
        }

        public override int Order
        {
            // The smallest Order of the three components shown (100 and 1000 for the others).
            get { return 20; }
        }

        [ServiceDependency]
        public Services.IRendering Rendering { private get; set; }

        [ServiceDependency]
        public Services.ISampleState SampleState { private get; set; }
    }
}
