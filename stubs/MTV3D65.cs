// Stand-in for the TrueVision 3D 6.5 engine (namespace MTV3D65), which no package registry serves.
// It renders nothing. It holds only the members the project calls, hands out distinct ids, reports
// the viewport size of the window it renders into, and writes every call it receives, with its
// arguments, as one line to the debug file given to TVEngine.SetDebugFile.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

[assembly: CLSCompliant(true)]
namespace MTV3D65
{
	public enum CONST_TV_MULTISAMPLE_TYPE { TV_MULTISAMPLE_NONE }

	public enum CONST_TV_DEPTHBUFFERFORMAT { TV_DEPTHBUFFER_BESTBUFFER }

	public enum CONST_TV_TEXTUREFILTER { TV_TEXF_LINEAR }

	public enum CONST_TV_BUFFERFORMAT { TV_BUFFERFORMAT_X8R8G8B8 }

	public struct TV_2DVECTOR
	{
		public float x, y;

		public TV_2DVECTOR(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", x, y);
		}
	}

	/// <summary>
	/// Base of the stand-in's classes: gives each object an id and writes the calls it receives,
	/// each line naming the object, the method, the arguments and any result.
	/// </summary>
	public abstract class TVObject
	{
		/// <summary>
		/// The debug file given to the engine that was set up last.
		/// </summary>
		internal static string DebugFile;
		private static int lastId;
		internal readonly int Id = NextId();

		internal static int NextId()
		{
			return ++lastId;
		}

		protected void Log(string method, params object[] args)
		{
			if (DebugFile != null)
				File.AppendAllText(DebugFile, string.Format("{0}.{1}({2}){3}", this, method,
					string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture))),
					Environment.NewLine));
		}

		public override string ToString()
		{
			return GetType().Name + "#" + Id;
		}
	}

	public class TVEngine : TVObject
	{
		private readonly TVViewport viewport = new TVViewport();

		public void SetDebugFile(string file)
		{
			DebugFile = file;
			File.WriteAllText(file, "");
			Log("SetDebugFile", file);
		}

		public void AllowMultithreading(bool enable) { Log("AllowMultithreading", enable); }

		public void SetFPUPrecision(bool enable) { Log("SetFPUPrecision", enable); }

		public void SetAntialiasing(bool enable, CONST_TV_MULTISAMPLE_TYPE type) { Log("SetAntialiasing", enable, type); }

		public void SetVSync(bool enable) { Log("SetVSync", enable); }

		public void DisplayFPS(bool enable) { Log("DisplayFPS", enable); }

		public void Init3DWindowed(IntPtr handle)
		{
			Log("Init3DWindowed", handle);
			viewport.Windowed(handle);
		}

		public void Init3DFullscreen(int width, int height, CONST_TV_BUFFERFORMAT format, bool hardwareVertexProcessing,
			bool vSync, CONST_TV_DEPTHBUFFERFORMAT depthBuffer, float gamma, IntPtr handle)
		{
			Log("Init3DFullscreen", width, height, format, hardwareVertexProcessing, vSync, depthBuffer, gamma, handle);
			viewport.Fullscreen(new Size(width, height));
		}

		public void SwitchWindowed(IntPtr handle)
		{
			Log("SwitchWindowed", handle);
			viewport.Windowed(handle);
		}

		public void SwitchFullscreen(int width, int height, CONST_TV_BUFFERFORMAT format, CONST_TV_DEPTHBUFFERFORMAT depthBuffer, IntPtr handle)
		{
			Log("SwitchFullscreen", width, height, format, depthBuffer, handle);
			viewport.Fullscreen(new Size(width, height));
		}

		public TVViewport GetViewport()
		{
			Log("GetViewport");
			return viewport;
		}

		public void Clear() { Log("Clear"); }

		public void RenderToScreen() { Log("RenderToScreen"); }
	}

	/// <summary>
	/// Reports the fullscreen resolution, or the client size of the window rendered into, which it
	/// follows while auto-resize is on.
	/// </summary>
	public class TVViewport : TVObject
	{
		private Control window;
		private Size size;
		private bool fullscreen, autoResize;

		internal void Windowed(IntPtr handle)
		{
			window = Control.FromHandle(handle);
			fullscreen = false;
			size = window == null ? Size.Empty : window.ClientSize;
		}

		internal void Fullscreen(Size resolution)
		{
			fullscreen = true;
			size = resolution;
		}

		private Size Size
		{
			get { return !fullscreen && autoResize && window != null ? window.ClientSize : size; }
		}

		public void SetAutoResize(bool enable)
		{
			Log("SetAutoResize", enable);
			autoResize = enable;
		}

		public int GetWidth()
		{
			Log("GetWidth");
			return Size.Width;
		}

		public int GetHeight()
		{
			Log("GetHeight");
			return Size.Height;
		}
	}

	public class TVScene : TVObject
	{
		public TVShader CreateShader()
		{
			Log("CreateShader");
			return new TVShader();
		}

		public TVRenderSurface CreateRenderSurface(int width, int height)
		{
			var surface = new TVRenderSurface(width, height);
			Log("CreateRenderSurface", width, height, surface);
			return surface;
		}
	}

	public class TVShader : TVObject
	{
		/// <summary>
		/// Returns whether the effect file exists; the stand-in compiles nothing.
		/// </summary>
		public bool CreateFromEffectFile(string file)
		{
			bool found = File.Exists(file);
			Log("CreateFromEffectFile", file, found);
			return found;
		}

		public void SetEffectParamVector2(string name, TV_2DVECTOR value) { Log("SetEffectParamVector2", name, value); }
	}

	public class TVRenderSurface : TVObject
	{
		private readonly int width, height, texture = NextId();

		internal TVRenderSurface(int width, int height)
		{
			this.width = width;
			this.height = height;
			TVTextureFactory.UsedTextureMemory += width * height * 4;
		}

		public void BltFromRenderSurface(TVRenderSurface source) { Log("BltFromRenderSurface", source); }

		public void BltFromMainBuffer() { Log("BltFromMainBuffer"); }

		public void StartRender() { Log("StartRender"); }

		public void EndRender() { Log("EndRender"); }

		public int GetTexture()
		{
			Log("GetTexture", texture);
			return texture;
		}

		public void Destroy()
		{
			Log("Destroy");
			TVTextureFactory.UsedTextureMemory -= width * height * 4;
		}
	}

	public class TVScreen2DImmediate : TVObject
	{
		public void Settings_SetTextureFilter(CONST_TV_TEXTUREFILTER filter) { Log("Settings_SetTextureFilter", filter); }

		public void Draw_FullscreenQuadWithShader(TVShader shader, float x1, float y1, float x2, float y2, int texture)
		{
			Log("Draw_FullscreenQuadWithShader", shader, x1, y1, x2, y2, texture);
		}

		public void Action_RecordStart() { Log("Action_RecordStart"); }

		public int Action_RecordEnd()
		{
			int record = NextId();
			Log("Action_RecordEnd", record);
			return record;
		}

		public void Draw_Line3D(float x1, float y1, float z1, float x2, float y2, float z2, int color)
		{
			Log("Draw_Line3D", x1, y1, z1, x2, y2, z2, color);
		}

		public void Draw_Recorded(int record) { Log("Draw_Recorded", record); }
	}

	public class TVScreen2DText : TVObject
	{
		public int TextureFont_Create(string name, string font, int size, bool bold, bool underline, bool italic,
			bool international, bool clearType)
		{
			int id = NextId();
			Log("TextureFont_Create", name, font, size, bold, underline, italic, international, clearType, id);
			return id;
		}

		public void TextureFont_DrawText(string text, float x, float y, int color, int font)
		{
			Log("TextureFont_DrawText", text, x, y, color, font);
		}
	}

	public class TVGlobals : TVObject
	{
		/// <summary>
		/// Packs the components, each from 0 to 1, into one ARGB color.
		/// </summary>
		public int RGBA(float r, float g, float b, float a)
		{
			int color = (int)(a * 255) << 24 | (int)(r * 255) << 16 | (int)(g * 255) << 8 | (int)(b * 255);
			Log("RGBA", r, g, b, a, color);
			return color;
		}
	}

	public class TVTextureFactory : TVObject
	{
		/// <summary>
		/// Bytes held by the render surfaces that exist, four a texel.
		/// </summary>
		internal static int UsedTextureMemory;

		public int GetUsedTextureMemory()
		{
			Log("GetUsedTextureMemory");
			return UsedTextureMemory;
		}
	}

	public class TVInternalObjects : TVObject
	{
		/// <summary>
		/// There is no Direct3D device behind the stand-in, so its pointer is zero.
		/// </summary>
		public IntPtr GetDevice3D()
		{
			Log("GetDevice3D");
			return IntPtr.Zero;
		}
	}

	public class TVAtmosphere : TVObject { }

	public class TVCameraFactory : TVObject { }

	public class TVInputEngine : TVObject { }

	public class TVLightEngine : TVObject { }

	public class TVMathLibrary : TVObject { }

	public class TVPhysics : TVObject { }

	public class TVMaterialFactory : TVObject { }

	public class TVGameControllers : TVObject { }

	public class TVDeviceInfo : TVObject { }
}
