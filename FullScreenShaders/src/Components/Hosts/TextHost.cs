/*
 * Shows a text overlay with a frame rate and texture memory use. Update counts its own calls and,
 * after each full second, moves the count into lastLoops, which PostDraw shows as FPS. The
 * engine's own FPS display is turned off in Initialize in favour of this overlay.
 */
using System;
using ComponentFramework;
using ComponentFramework.Modules;

namespace FullScreenShaders.Components.Hosts
{
    [AutoLoad]
    class TextHost : Component
    {
        int segoe;
        /// <summary>
        /// Time carried into the current one-second window.
        /// </summary>
        TimeSpan totalElapsed;
        int totalLoops, lastLoops;

        public TextHost(ICore core)
            : base(core)
        {
        }

        public override int Order
        {
            get { return 1000; }
        }

        public override void Initialize()
        {
            Core.Engine.DisplayFPS(false);
            segoe = Screen2DText.TextureFont_Create("Segoe UI", "Segoe UI", 10, false, false, false, false, true);
            base.Initialize();
        }

        public override void Update(TimeSpan elapsedTime)
        {
            totalElapsed += elapsedTime;
            // Subtracting one second rather than zeroing keeps the overshoot: 1.02 s of
            // accumulated time leaves 0.02 s in the new window.
            if (totalElapsed.TotalSeconds >= 1)
            {
                totalElapsed -= TimeSpan.FromSeconds(1);
                lastLoops = totalLoops;
                totalLoops = 0;
            }
            // Counted after any rollover, so this call belongs to the new window.
            totalLoops++;
        }

        public override void PostDraw()
        {
            int offsetY = 5;
            var color = Globals.RGBA(1, 1, 1, 1);
            Screen2DText.TextureFont_DrawText(string.Format("Framerate : {0} FPS", lastLoops), 10, offsetY, color, segoe);
            offsetY += 15;
            // Divides the byte count by 1024 twice to get megabytes.
            Screen2DText.TextureFont_DrawText(string.Format("Used texture memory : {0:# ###.##} MB", TextureFactory.GetUsedTextureMemory() / 1024f / 1024f), 10, offsetY, color, segoe);
            offsetY += 15;
        }
    }
}
