/*
 * Draws a debug axis gizmo at the origin, in Debug run mode only. Initialize records six 3D lines
 * into one Screen2DImmediate recording, and PostDraw replays that recording by its handle every
 * frame. The lines run ten units along each positive axis in full-intensity colour and each
 * negative axis in half-intensity colour.
 */
using ComponentFramework;
using ComponentFramework.Modules;

namespace FullScreenShaders.Components.Hosts
{
    [AutoLoad(RunMode.Debug)]
    class DebugAxisHost : Component
    {
        /// <summary>
        /// Recording handle from Action_RecordEnd, replayed in PostDraw.
        /// </summary>
        int axisRecord;

        public DebugAxisHost(ICore core)
            : base(core)
        {
        }

        public override void Initialize()
        {
            Screen2DImmediate.Action_RecordStart();
            Screen2DImmediate.Draw_Line3D(0, 0, 0, 10, 0, 0, Globals.RGBA(1, 0, 0, 1));
            Screen2DImmediate.Draw_Line3D(0, 0, 0, 0, 10, 0, Globals.RGBA(0, 1, 0, 1));
            Screen2DImmediate.Draw_Line3D(0, 0, 0, 0, 0, 10, Globals.RGBA(0, 0, 1, 1));

            // Negative half-axes use half intensity, so direction reads from brightness.
            Screen2DImmediate.Draw_Line3D(0, 0, 0, -10, 0, 0, Globals.RGBA(0.5f, 0, 0, 1));
            Screen2DImmediate.Draw_Line3D(0, 0, 0, 0, -10, 0, Globals.RGBA(0, 0.5f, 0, 1));
            Screen2DImmediate.Draw_Line3D(0, 0, 0, 0, 0, -10, Globals.RGBA(0, 0, 0.5f, 1));
            axisRecord = Screen2DImmediate.Action_RecordEnd();
            base.Initialize();
        }

        public override void PostDraw()
        {
            Screen2DImmediate.Draw_Recorded(axisRecord);
        }

        public override int Order
        {
            get { return 100; }
        }
    }
}
