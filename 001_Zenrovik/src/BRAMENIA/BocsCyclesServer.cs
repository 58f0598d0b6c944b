/*
 * Runs an external renderer process from Unity and keeps it in step with the scene. It launches an
 * executable from the data folder and finds its window by class and title. Scene, camera, option
 * and object changes go to that window as XML strings over WM_COPYDATA, and pause, resume, reset
 * and device commands go as bare window messages. Frames come back through a named shared-memory
 * section: CyclesGetRender reads a four-int header and copies the pixels into a cached Texture2D.
 * All state is static, and _resetRender invalidates that cache whenever something that changes the
 * image is sent. CyclesStart must succeed first, because the send paths do nothing while
 * CyclesIsRunning reports false.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;

using UnityEngine;

namespace BRAMENIA
{
	public static class BocsCyclesServer
    {
        /// <summary>
        /// Progress callback type. _addScene calls it with the loop index and the count, first over
        /// materials and then again over lights, so current starts again at 0 for the second pass
        /// and reaches at most total - 1.
        /// </summary>
        public delegate void OnCyclesEvent(int current, int total);

        /* ////////////////////////////////////////////////////////////////////////// */
        /* cycles control */

        private const uint WM_DESTROY = 0x0002;
        /// <summary>
        /// Standard Win32 message ids. WM_COPYDATA carries the XML payload, and WM_DESTROY is what
        /// _killProcess sends to the renderer window.
        /// </summary>
        private const uint WM_COPYDATA = 0x004A;
        private const uint WM_CLOSE = 0x0010;
        /// <summary>
        /// 0x0400 is WM_USER, the start of the range for application-defined messages. This id and
        /// the ones below mean something only to the renderer's own window procedure.
        /// </summary>
        private const uint WM_RESET = 0x0400;

        /// <summary>
        /// Private commands. They are sent with zero wParam and lParam, so the renderer gets no
        /// arguments beyond the message id itself.
        /// </summary>
        private const uint WM_RESETSESSION = 0x0401;
        private const uint WM_UPDATEDEVICE = 0x0402;
        private const uint WM_RENDERPAUSE = 0x0404;
        private const uint WM_RENDERRESUME = 0x0405;
        private const uint WM_RENDERCPU = 0x0406;
        private const uint WM_RENDERCUDA = 0x0407;
        private const uint WM_RENDERMULTI = 0x0408;

        /// <summary>
        /// Win32 section access rights. Their union is used as FILE_MAP_ALL_ACCESS, both to open
        /// the named mapping and to map a view of it.
        /// </summary>
        private const uint STANDARD_RIGHTS_REQUIRED = 0x000F0000;
        private const uint SECTION_QUERY = 0x0001;
        private const uint SECTION_MAP_WRITE = 0x0002;
        private const uint SECTION_MAP_READ = 0x0004;
        private const uint SECTION_MAP_EXECUTE = 0x0008;
        private const uint SECTION_EXTEND_SIZE = 0x0010;
        private const uint SECTION_ALL_ACCESS = (
            STANDARD_RIGHTS_REQUIRED |
            SECTION_QUERY |
            SECTION_MAP_WRITE |
            SECTION_MAP_READ |
            SECTION_MAP_EXECUTE |
            SECTION_EXTEND_SIZE);
        /// <summary>
        /// The same access mask goes to OpenFileMappingA and to MapViewOfFile, so the view is
        /// opened with the rights the handle was opened with.
        /// </summary>
        private const UInt32 FILE_MAP_ALL_ACCESS = SECTION_ALL_ACCESS;

        /// <summary>
        /// _addScene polls this after each object. Setting it true from cyclesCallback stops the
        /// scene walk early, and UpdateScene then still sends the partial XML. UpdateScene clears
        /// it before each walk, so an earlier cancel does not abort the next one.
        /// </summary>
        public static bool callbackCancel = false;
        /// <summary>
        /// Holds Time.realtimeSinceStartup from the moment of launch, and -1 after shutdown.
        /// </summary>
        public static float _cyclesID = -1;
        /// <summary>
        /// Gates CyclesIsRunning. It becomes true only after CyclesStart has spawned the process,
        /// so a renderer window that is already open is ignored until then.
        /// </summary>
        private static bool _wasStarted = false;

        /// <summary>
        /// Set through CyclesSetRenderCamera, which also resends the camera XML. _addCamera and
        /// _addCameraOptions write nothing while these are null.
        /// </summary>
        public static Camera _camera = null;
        public static BocsCyclesCamera _cameraSettings = null;

        /// <summary>
        /// Render size and sample count that the XML builders send. The setters compare new values
        /// with these so that repeated calls send nothing.
        /// </summary>
        public static int _width = 256;
        public static int _height = 256;
        /// <summary>
        /// Sample count read from the first header int of the shared memory. _resetRender sets it
        /// back to 0.
        /// </summary>
        public static int _sample = 0;
        public static int _samples = 2;
        /// <summary>
        /// Cache keys for CyclesGetRender. The texture is rebuilt only when the sample count or the
        /// size read from the header differs from these.
        /// </summary>
        public static int _lastSample = -1;
        public static int _lastW = -1;
        public static int _lastH = -1;
        /// <summary>
        /// Fourth header int, written by the renderer.
        /// </summary>
        public static int _device = 0;
        /// <summary>
        /// Counts emitted submeshes and lights. Only UpdateScene resets it, so ObjectAdd and
        /// UpdateObject calls made after a scene upload keep adding to it.
        /// </summary>
        public static int _totalObjects = 0;
        /// <summary>
        /// _resetRender sets this; CyclesReset and CyclesResetSession clear it once the renderer
        /// has been told.
        /// </summary>
        public static bool _sessionResetRequired = false;

        /// <summary>
        /// Handles for the shared section and its mapped view. They stay zero until _filemap
        /// succeeds, and CyclesShutdown sets them back to zero.
        /// </summary>
        private static IntPtr _FileMap;
        private static IntPtr _Memory;
        /// <summary>
        /// Refreshed by each CyclesIsRunning call; the XML senders use it directly.
        /// </summary>
        private static IntPtr _HWND;

        /// <summary>
        /// Owned here. It is destroyed and rebuilt whenever the header's sample count or size
        /// changes, and the filters rewrite it in place.
        /// </summary>
        private static Texture2D _frameBuffer;

        public static OnCyclesEvent cyclesCallback;

        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT layout. lpData is marshalled as a null-terminated ANSI
        /// string, so cbData must count the terminator too.
        /// </summary>
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// Overload used only for WM_COPYDATA. SendMessage blocks until the target window has
        /// handled the message, so the marshalled string stays valid for the whole exchange.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern long SendMessage(IntPtr hWnd, uint Msg, uint wParam, ref COPYDATASTRUCT cd);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns zero when no top-level window has this class and title.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string className, string windowName);

        /// <summary>
        /// Opens a mapping that the renderer has already created by name. It returns zero if the
        /// renderer has not created it yet.
        /// </summary>
        [DllImport("Kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr OpenFileMappingA(UInt32 dwDesiredAccess, bool bInheritHandle, [MarshalAs(UnmanagedType.LPStr)] string lpName);

        /// <summary>
        /// A byte count of zero would map the whole section; here a fixed size is passed instead
        /// (see _filemap).
        /// </summary>
        [DllImport("Kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr MapViewOfFile(IntPtr hFileMapping, UInt32 dwDesiredAccess, Int32 dwFileOffsetHigh, Int32 dwFileOffsetLow, Int32 dwNumberOfBytesToMap);

        [DllImport("Kernel32.dll")]
        private static extern bool UnmapViewOfFile(IntPtr map);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);

        /* ////////////////////////////////////////////////////////////////////////// */
        /* control */

        public static bool CyclesStart(bool force_restart = true)
        {
            // Tears down any running renderer and the mapped view first, so the new process starts
            // from a clean state.
            if (force_restart)
            {
                CyclesShutdown();
            }

            // Invalidates the texture cache so the first frame of a new session is always copied
            // in.
            _resetRender();

            // CyclesIsRunning is false until _wasStarted is set, so the first call always
            // launches. With force_restart false and a live window, the launch is skipped.
            if (!CyclesIsRunning())
            {
                // Application.dataPath is the Assets folder in the editor and the Data folder in a
                // player build; the executable is expected there.
                string path = Application.dataPath;
                path += "/sj.exe";

                // Process.Start throws if the file is missing or cannot be run. The catch turns
                // that into a false return and leaves _wasStarted unchanged.
                try
                {
                    Process.Start(path);
                    _cyclesID = Time.realtimeSinceStartup;
                    _wasStarted = true;
                }
                catch
                {
                    return false;
                }
            }

            // Polls for the renderer's window for up to 50 × 100 ms, which is 5 seconds, and
            // blocks the calling thread meanwhile. If the window was already present, the loop
            // exits at once.
            int count = 0;
            while (!CyclesIsRunning())
            {
                System.Threading.Thread.Sleep(100);
                count++;
                if (count == 50)
                {
                    // Clearing the flag makes later calls treat the renderer as absent and try a
                    // new launch.
                    _wasStarted = false;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// _SendMessage does its own window lookup, so pause and resume reach a matching window
        /// even when _wasStarted is false.
        /// </summary>
        public static void CyclesPause()
        {
            _SendMessage(WM_RENDERPAUSE);
        }

        public static void CyclesResume()
        {
            _SendMessage(WM_RENDERRESUME);
        }

        /// <summary>
        /// Reset and ResetSession differ only in the message sent. Both invalidate the local frame
        /// cache and clear the pending-reset flag.
        /// </summary>
        public static void CyclesReset()
        {
            _SendMessage(WM_RESET);
            _resetRender();
            _sessionResetRequired = false;
        }

        public static void CyclesResetSession()
        {
            _SendMessage(WM_RESETSESSION);
            _resetRender();
            _sessionResetRequired = false;
        }

        /// <summary>
        /// The process is ended before the view is unmapped. The unmap and close calls are made
        /// even when nothing is mapped, and their results are ignored.
        /// </summary>
        public static void CyclesShutdown()
        {
            _cyclesID = -1;
            _killProcess();

            UnmapViewOfFile(_Memory);
            CloseHandle(_FileMap);

            // Zeroing the handles makes the next CyclesGetRender open the mapping again through
            // _filemap.
            _Memory = IntPtr.Zero;
            _FileMap = IntPtr.Zero;
            _resetRender();
            _wasStarted = false;
        }

        /* ////////////////////////////////////////////////////////////////////////// */
        /* render								   	  							  */

        public static Texture2D CyclesGetRender()
        {
            // Maps lazily. If the renderer has not created the section, _Memory stays zero and the
            // previous texture, possibly null, is returned.
            if (_Memory == IntPtr.Zero)
            {
                _filemap();
            }

            if (_Memory != IntPtr.Zero)
            {
                // Header layout: sample count, width, height, device, as 32-bit ints at the start
                // of the view.
                int[] intArray = new int[4];
                Marshal.Copy(_Memory, intArray, 0, 4);
                _sample = intArray[0];
                int w = intArray[1];
                int h = intArray[2];
                _device = intArray[3];
                // Keeps the size in 1..8192. A header width of 0 becomes 1, and 10000 becomes
                // 8192, so the byte count below is never zero and never exceeds the mapped size.
                w = Mathf.Clamp(w, 1, 8192);
                h = Mathf.Clamp(h, 1, 8192);

                // Cache hit: the same sample and size as last time return the existing texture
                // without copying. Filter results stay in place until the renderer reports a new
                // sample.
                if (_sample == _lastSample && _lastW == w && _lastH == h && _frameBuffer != null)
                {
                    return _frameBuffer;
                }

                _lastSample = _sample;
                _lastW = w;
                _lastH = h;

                // Unity's Object bool test is false for destroyed objects. DestroyImmediate frees
                // the old texture at once instead of waiting for the end of the frame.
                if (_frameBuffer)
                {
                    UnityEngine.Object.DestroyImmediate(_frameBuffer, true);
                    _frameBuffer = null;
                }
                // RGBA32 with no mip chain and linear=true, so the bytes are loaded without sRGB
                // conversion.
                _frameBuffer = new Texture2D(w, h, TextureFormat.RGBA32, false, true);

                // Four bytes per pixel, copied from the start of the view. At the 8192×8192 limit
                // this is 268,435,456 bytes, exactly the 0x10000000 bytes that _filemap maps, and
                // LoadRawTextureData needs that exact size for RGBA32.
                byte[] rawData = new byte[w * h * 4];
                Marshal.Copy(_Memory, rawData, 0, w * h * 4);
                _frameBuffer.LoadRawTextureData(rawData);
                _frameBuffer.Apply();
            }
            return _frameBuffer;
        }

        /* ////////////////////////////////////////////////////////////////////////// */
        /* communication								   	  						  */

        public static bool CyclesIsRunning()
        {
            if(!_wasStarted)
            {
                return false;
            }

            _HWND = FindWindow("CYCLESUNITY", "CYCLESUNITY");
            if (_HWND != IntPtr.Zero)
            {
                return true;
            }
            return false;
        }

        public static void CyclesSendXML(string xml)
        {
            if (!CyclesIsRunning())
            {
                return;
            }

            // dwData is set to 1 to tag the payload type for the receiver. For ASCII text, Length
            // + 1 covers every character plus the terminator that the LPStr marshalling appends.
            COPYDATASTRUCT copyData;
            copyData = new COPYDATASTRUCT();
            copyData.dwData = (IntPtr)1;
            copyData.lpData = xml;
            copyData.cbData = xml.Length + 1;

            SendMessage(_HWND, WM_COPYDATA, 0, ref copyData);
            // Any XML change makes the renderer's image out of date, so the local frame cache is
            // invalidated after every send.
            _resetRender();
        }

        public static void CyclesSetDevice(string device)
        {
            if (!CyclesIsRunning())
            {
                return;
            }

            // The comparisons are exact and case-sensitive. An unrecognised string sends nothing
            // but still invalidates the cache.
            if (device == "cpu")
            {
                SendMessage(_HWND, WM_RENDERCPU, IntPtr.Zero, IntPtr.Zero);
            }
            if (device == "cuda")
            {
                SendMessage(_HWND, WM_RENDERCUDA, IntPtr.Zero, IntPtr.Zero);
            }
            if (device == "multi")
            {
                SendMessage(_HWND, WM_RENDERMULTI, IntPtr.Zero, IntPtr.Zero);
            }
            _resetRender();
        }

        public static void CyclesSetRenderSize(int w, int h)
        {
            // The new values are stored even when the renderer is not running, because
            // UpdateCamera's send returns early then; they go out with the next camera or scene
            // upload.
            if((_width == w) && (_height == h))
            {
                return;
            }
            _width = w;
            _height = h;
            // Resends the samples and camera options, and also the camera transform when _camera
            // is set, so the renderer's film size follows the new width and height.
            UpdateCamera();
            _resetRender();
        }

        public static void CyclesSetRenderCamera(Camera cam, BocsCyclesCamera settings)
        {
            // Unity's == is used here, so a destroyed camera compares equal to null.
            if((cam == _camera) && (_cameraSettings == settings))
            {
                return;
            }

            _camera = cam;
            _cameraSettings = settings;
            UpdateCamera();
            _resetRender();
        }

        public static void CyclesSetRenderSamples(int samples)
        {
            if(_samples == samples)
            {
                return;
            }
            _samples = samples;
            UpdateCamera();
            _resetRender();
        }

        /// <summary>
        /// The reset message goes out before the null checks, so a missing camera or settings still
        /// clears the renderer but uploads nothing.
        /// </summary>
        public static void UpdateScene()
        {
            CyclesReset();
            _totalObjects = 0;

            if (_camera == null)
            {
                return;
            }

            if (_cameraSettings == null)
			{
				return;
			}

			// Element order inside the root: samples, camera transform, camera options, film,
			// integrator, background, then every mesh and light.
			MemoryStream ms = new MemoryStream();
            XmlTextWriter xml = _xmlStart(ms);
            _addSamples(xml);
            _addCamera(xml);
            _addCameraOptions(xml);
            _addFilm(xml);
            _addIntegrator(xml);
            _addBackground(xml);

            // Clears the cancel flag before the walk so that a cancel left from an earlier walk
            // does not stop this one at the first object.
            callbackCancel = false;
            _addScene(xml);

            CyclesSendXML(_xmlEnd(xml, ms));
        }

        /// <summary>
        /// A lighter upload than UpdateScene: only samples, the camera transform and camera
        /// options, with no scene reset and no object data.
        /// </summary>
        public static void UpdateCamera()
        {
            MemoryStream ms = new MemoryStream();
            XmlTextWriter xml = _xmlStart(ms);
            _addSamples(xml);
            _addCamera(xml);
            _addCameraOptions(xml);
            CyclesSendXML(_xmlEnd(xml, ms));
        }

        /// <summary>
        /// Resends every render setting except the camera transform and the scene objects.
        /// </summary>
        public static void UpdateOptions()
        {
            MemoryStream ms = new MemoryStream();
			XmlTextWriter xml = _xmlStart(ms);
            _addSamples(xml);
            _addCameraOptions(xml);
            _addFilm(xml);
            _addIntegrator(xml);
            _addBackground(xml);
            CyclesSendXML(_xmlEnd(xml, ms));
        }

        /// <summary>
        /// Updates an object already in the renderer without resending mesh data. A light is
        /// written again in full; a mesh gets only a new transform and visibility for its named
        /// objects.
        /// </summary>
        public static void UpdateObject(GameObject o)
        {
            BocsCyclesLight bcl = o.GetComponent<BocsCyclesLight>();
            BocsCyclesMaterial bcm = o.GetComponent<BocsCyclesMaterial>();

            if ((bcl == null) && (bcm == null))
            {
                return;
            }

            MemoryStream ms = new MemoryStream();
            XmlTextWriter xml = _xmlStart(ms);

            if (bcl)
            {
                _addLightToScene(xml, o);
            }

            if (bcm)
            {
                // Uses the same "mesh_<instanceID><index>" naming as _addMeshToScene, so these
                // entries refer to the submeshes uploaded earlier.
                String name = "mesh_" + o.GetInstanceID().ToString();
                // _transform leaves its transform element open; the second WriteEndElement below
                // closes it after the state element.
                _transform(xml, o);
                xml.WriteStartElement("state");
                xml.WriteAttributeString("visibility", ((int)(bcm._visibility)).ToString());
                for (int i = 0; i < bcm.GetGraphCount(); i++)
                {
                    xml.WriteStartElement("object");
                    xml.WriteAttributeString("name", name + i.ToString());
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
                xml.WriteEndElement();
            }

            CyclesSendXML(_xmlEnd(xml, ms));
        }

        /// <summary>
        /// Resends only the shader graphs, under the names mesh_&lt;id&gt;0, mesh_&lt;id&gt;1 and
        /// so on, which the submesh state elements refer to.
        /// </summary>
        public static void UpdateMaterial(GameObject o)
        {
            BocsCyclesMaterial bcm = o.GetComponent<BocsCyclesMaterial>();
            if (bcm == null)
            {
                return;
            }

            MemoryStream ms = new MemoryStream();
            XmlTextWriter xml = _xmlStart(ms);
            String name = "mesh_" + o.GetInstanceID().ToString();
            _addShaderGraph(xml, bcm, name);
            CyclesSendXML(_xmlEnd(xml, ms));
        }

        /// <summary>
        /// Blends each pixel halfway toward the brightness median of its 3×3 neighbourhood. Reading
        /// from col while writing to res keeps already filtered pixels from feeding their
        /// neighbours. The one-pixel border is left unchanged, and a texture narrower or shorter
        /// than 3 pixels is not changed at all.
        /// </summary>
        public static void FilterMedian()
        {
            if (_frameBuffer == null)
            {
                return;
            }

            Color32[] col = _frameBuffer.GetPixels32();
            Color32[] res = _frameBuffer.GetPixels32();
            int width = _frameBuffer.width;
            int height = _frameBuffer.height;
            Color32[] buffer = new Color32[9];

            for (int x = 1; x < width - 1; x++)
            {
                for (int y = 1; y < height - 1; y++)
                {
                    buffer[0] = getPixel(col, x - 1, y - 1, width);
                    buffer[1] = getPixel(col, x, y - 1, width);
                    buffer[2] = getPixel(col, x + 1, y - 1, width);
                    buffer[3] = getPixel(col, x - 1, y, width);
                    buffer[4] = getPixel(col, x, y, width);
                    buffer[5] = getPixel(col, x + 1, y, width);
                    buffer[6] = getPixel(col, x - 1, y + 1, width);
                    buffer[7] = getPixel(col, x, y + 1, width);
                    buffer[8] = getPixel(col, x + 1, y + 1, width);

                    Color32 basePixel = buffer[4];
                    // After the sort, index 4 holds the neighbourhood's median by luma; the sort
                    // direction does not affect the middle element.
                    Array.Sort(buffer, SortColors);
                    // Example: a red channel of 200 with a median of 100 gives Lerp(200, 100, 0.5)
                    // = 150, and the same happens for each channel.
                    res[(x) + (y) * width] = Color32.Lerp(basePixel, buffer[4], 0.5F);
                }
            }

            _frameBuffer.SetPixels32(res);
            _frameBuffer.Apply();
        }

        /// <summary>
        /// Grey is taken as the largest RGB channel, not a weighted luma. For example, (10, 200,
        /// 50, 255) becomes (200, 200, 200, 255); alpha is kept.
        /// </summary>
        public static void FilterGrayScale()
        {
            if (_frameBuffer == null)
            {
                return;
            }

            Color32[] col = _frameBuffer.GetPixels32();
            int width = _frameBuffer.width;
            int height = _frameBuffer.height;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    byte red = col[x + y * width].r;
                    byte green = col[x + y * width].g;
                    byte blue = col[x + y * width].b;
                    byte alpha = col[x + y * width].a;
                    byte max = Math.Max(Math.Max(red, green), blue);
                    red = max;
                    green = max;
                    blue = max;
                    col[x + y * width] = new Color32(red, green, blue, alpha);
                }
            }

            _frameBuffer.SetPixels32(col);
            _frameBuffer.Apply();
        }

        /// <summary>
        /// Deletes first so that adding the object again replaces its earlier entries instead of
        /// duplicating them. ObjectDelete sends its own message, so this costs two sends.
        /// </summary>
        public static void ObjectAdd(GameObject o)
        {
            if (!CyclesIsRunning())
            {
                return;
            }

            ObjectDelete(o);

            BocsCyclesMaterial bcm = o.GetComponent<BocsCyclesMaterial>();
            BocsCyclesLight bcl = o.GetComponent<BocsCyclesLight>();

            if ((bcm == null) && (bcl == null))
            {
                return;
            }

            MemoryStream ms = new MemoryStream();
            XmlTextWriter xml = _xmlStart(ms);

            if (bcl)
            {
                _addLightToScene(xml, o);
            }

            if (bcm)
            {
                _addMeshToScene(xml, o);
            }

            CyclesSendXML(_xmlEnd(xml, ms));
        }

        /// <summary>
        /// Deletes one mesh name per shader graph, and a single light name with no index suffix. An
        /// object with both components gets both kinds of delete in one message.
        /// </summary>
        public static void ObjectDelete(GameObject o)
        {
            if (!CyclesIsRunning())
            {
                return;
            }

            BocsCyclesMaterial bcm = o.GetComponent<BocsCyclesMaterial>();
            BocsCyclesLight bcl = o.GetComponent<BocsCyclesLight>();

            if ((bcm == null) && (bcl == null))
            {
                return;
            }

            MemoryStream ms = new MemoryStream();
            XmlTextWriter xml = _xmlStart(ms);

            String name;
            if (bcm)
            {
                name = "mesh_" + o.GetInstanceID().ToString();

                for (int i = 0; i < bcm.GetGraphCount(); i++)
                {
                    xml.WriteStartElement("delete");
                    xml.WriteAttributeString("name", name + i.ToString());
                    xml.WriteEndElement();
                }
            }

            if (bcl)
            {
                name = "light_" + o.GetInstanceID().ToString();
                xml.WriteStartElement("delete");
                xml.WriteAttributeString("name", name);
                xml.WriteEndElement();
            }
            CyclesSendXML(_xmlEnd(xml, ms));
        }

        /* ////////////////////////////////////////////////////////////////////////// */
        /* xml									   	  								  */

        public static XmlTextWriter _xmlStart(MemoryStream ms)
        {
            XmlTextWriter xml = new XmlTextWriter(ms, Encoding.ASCII);
            xml.Formatting = Formatting.Indented;
            xml.WriteStartElement("cycles");
            return xml;
        }

        /// <summary>
        /// Closing the writer flushes it into ms. MemoryStream.ToArray still works after the stream
        /// is closed, and UTF-8 decodes ASCII bytes unchanged.
        /// </summary>
        public static string _xmlEnd(XmlTextWriter xml, MemoryStream ms)
        {
            xml.WriteEndElement();
            xml.Close();

            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Writes shader graphs, one meshdata element and then a transform/state/submesh group for
        /// each submesh. Submesh i refers to shader name+i, which is the i-th graph written by
        /// _addShaderGraph.
        /// </summary>
        public static void _addMeshToScene(XmlTextWriter xml, GameObject o)
        {
            BocsCyclesMaterial mat = o.GetComponent<BocsCyclesMaterial>();
            if (mat == null)
            {
                return;
            }

            // Rebuilds the mesh strings when none are cached, when there is no mesh, or when
            // caching is off. After the rebuild the mesh can still be null, in which case nothing
            // is written.
            if ((mat._P == "") || (mat.mesh == null) || (!mat._cacheMesh))
            {
                mat.UpdateMesh();
            }

            Mesh mesh = mat.mesh;

            if (mesh == null)
            {
                return;
            }

            String name = "mesh_" + o.GetInstanceID().ToString();
            _addShaderGraph(xml, mat, name);

            xml.WriteStartElement("meshdata");
            xml.WriteAttributeString("P", mat._P);
            xml.WriteAttributeString("N", mat._N);
            xml.WriteAttributeString("UV", mat._UV);
            xml.WriteEndElement();

			// The counter goes up once per submesh, so a mesh with 3 submeshes adds 3 to
			// _totalObjects.
			for (int i = 0; i < mesh.subMeshCount; i++)
            {
				_transform(xml, o);
				xml.WriteStartElement("state");
                xml.WriteAttributeString("interpolation", "smooth");
                xml.WriteAttributeString("shader", name + i);
				xml.WriteAttributeString("visibility", ((int)(mat._visibility)).ToString());
				xml.WriteStartElement("submesh");
				xml.WriteAttributeString("name", name + i);
				// _nverts and _verts are indexed by submesh and must hold at least subMeshCount
				// entries.
				xml.WriteAttributeString("nverts", mat._nverts[i]);
				xml.WriteAttributeString("verts", mat._verts[i]);
				xml.WriteEndElement();
                xml.WriteEndElement();
                // Closes the transform element that _transform left open.
                xml.WriteEndElement();

                _totalObjects++;
            }
        }

        /// <summary>
        /// The light's state refers to shader name + "0", which is its first graph. Position and
        /// direction pass through the same axis remap as meshes.
        /// </summary>
        public static void _addLightToScene(XmlTextWriter xml, GameObject o)
        {
            BocsCyclesLight lgt = o.GetComponent<BocsCyclesLight>();
            if (lgt == null)
            {
                return;
            }

            String name = "light_" + o.GetInstanceID().ToString();
            _addShaderGraph(xml, lgt, name);

            xml.WriteStartElement("state");
            xml.WriteAttributeString("shader", name + "0");
            xml.WriteStartElement("light");
            xml.WriteAttributeString("name", name);
            // _typeSelected indexes the _type name table, so it must be inside its bounds.
            xml.WriteAttributeString("type", lgt._type[lgt._typeSelected]);
            xml.WriteAttributeString("size", lgt._size.ToString());
            xml.WriteAttributeString("dir", _positionToString(o.transform.forward));
            xml.WriteAttributeString("co", _positionToString(o.transform.position));
            // bool.ToString gives "True" or "False", and the receiver gets those words as they
            // are.
            xml.WriteAttributeString("use_mis", lgt._useMis.ToString());
            xml.WriteAttributeString("use_diffuse", lgt._diffuse.ToString());
            xml.WriteAttributeString("use_glossy", lgt._glossy.ToString());
            xml.WriteAttributeString("use_transmission", lgt._transmission.ToString());
            xml.WriteAttributeString("use_scatter", lgt._scatter.ToString());
            xml.WriteAttributeString("cast_shadow", lgt._shadow.ToString());
            // Degrees to radians (π/180); for example, 45 becomes about 0.785.
            xml.WriteAttributeString("spot_angle", (lgt._spotAngle* 0.017453292f).ToString());
            xml.WriteEndElement();
            xml.WriteEndElement();

            _totalObjects++;
        }

        public static void _addSamples(XmlTextWriter xml)
        {
            xml.WriteStartElement("state");
            xml.WriteAttributeString("samples", _samples.ToString());
            xml.WriteEndElement();
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects. Progress is reported after each object,
        /// and a cancel stops the walk, skipping the lights entirely if it happens during the mesh
        /// pass.
        /// </summary>
        public static void _addScene(XmlTextWriter xml)
        {
            BocsCyclesMaterial[] allMat = UnityEngine.Object.FindObjectsOfType<BocsCyclesMaterial>();
            for (int i=0;i< allMat.Length;i++)
            {
                _addMeshToScene(xml, allMat[i].gameObject);

                if (cyclesCallback != null)
                {
                    cyclesCallback(i, allMat.Length);
                }
                if (callbackCancel)
                {
                    return;
                }
            }

            BocsCyclesLight[] allLights = UnityEngine.Object.FindObjectsOfType<BocsCyclesLight>();
            for(int i=0;i< allLights.Length;i++)
            {
                _addLightToScene(xml, allLights[i].gameObject);

                if (cyclesCallback != null)
                {
                    cyclesCallback(i, allLights.Length);
                }
                if (callbackCancel)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Nothing is written without settings. Filter type is sent as a name looked up by index in
        /// _filter_types.
        /// </summary>
        public static void _addFilm(XmlTextWriter xml)
        {
            if (_cameraSettings == null)
            {
                return;
            }

            xml.WriteStartElement("film");
            xml.WriteAttributeString("exposure", (_cameraSettings._exposure).ToString());
            xml.WriteAttributeString("filter_type", _cameraSettings._filter_types[_cameraSettings._filter_type]);
            xml.WriteAttributeString("filter_width", (_cameraSettings._filter_width).ToString());
            xml.WriteAttributeString("mist_start", (_cameraSettings._mist_start).ToString());
            xml.WriteAttributeString("mist_depth", (_cameraSettings._mist_depth).ToString());
            xml.WriteAttributeString("mist_falloff", (_cameraSettings._mist_falloff).ToString());
            xml.WriteAttributeString("use_sample_clamp", (_cameraSettings._use_sample_clamp).ToString());
            xml.WriteEndElement();
        }

        /// <summary>
        /// Every enum-like setting (method, sampling pattern) is sent as a name looked up by index
        /// in its table; the rest are sent through ToString.
        /// </summary>
        public static void _addIntegrator(XmlTextWriter xml)
        {
            if (_cameraSettings == null)
            {
                return;
            }

            xml.WriteStartElement("integrator");
            xml.WriteAttributeString("min_bounce", _cameraSettings._min_bounce.ToString());
            xml.WriteAttributeString("max_bounce", _cameraSettings._max_bounce.ToString());
            xml.WriteAttributeString("max_diffuse_bounce", _cameraSettings._max_diffuse_bounce.ToString());
            xml.WriteAttributeString("max_glossy_bounce", _cameraSettings._max_diffuse_bounce.ToString());
            xml.WriteAttributeString("max_transmission_bounce", _cameraSettings._max_transmission_bounce.ToString());
            xml.WriteAttributeString("max_volume_bounce", _cameraSettings._max_volume_bounce.ToString());
            xml.WriteAttributeString("transparent_min_bounce", _cameraSettings._transparent_min_bounce.ToString());
            xml.WriteAttributeString("transparent_max_bounce", _cameraSettings._transparent_max_bounce.ToString());
            xml.WriteAttributeString("transparent_shadows", _cameraSettings._transparent_shadows.ToString());
            xml.WriteAttributeString("volume_max_steps", _cameraSettings._volume_max_steps.ToString());
            xml.WriteAttributeString("volume_step_size", _cameraSettings._volume_step_size.ToString());
            xml.WriteAttributeString("caustics_reflective", _cameraSettings._caustics_reflective.ToString());
            xml.WriteAttributeString("caustics_refractive", _cameraSettings._caustics_refractive.ToString());
            xml.WriteAttributeString("filter_glossy", _cameraSettings._filter_glossy.ToString());
            xml.WriteAttributeString("sample_clamp_direct", _cameraSettings._sample_clamp_direct.ToString());
            xml.WriteAttributeString("sample_clamp_indirect", _cameraSettings._sample_clamp_indirect.ToString());
            xml.WriteAttributeString("motion_blur", _cameraSettings._motion_blur.ToString());
            xml.WriteAttributeString("aa_samples", _cameraSettings._aa_samples.ToString());
            xml.WriteAttributeString("diffuse_samples", _cameraSettings._diffuse_samples.ToString());
            xml.WriteAttributeString("glossy_samples", _cameraSettings._glossy_samples.ToString());
            xml.WriteAttributeString("transmission_samples", _cameraSettings._transmission_samples.ToString());
            xml.WriteAttributeString("ao_samples", _cameraSettings._ao_samples.ToString());
            xml.WriteAttributeString("mesh_light_samples", _cameraSettings._mesh_light_samples.ToString());
            xml.WriteAttributeString("subsurface_samples", _cameraSettings._subsurface_samples.ToString());
            xml.WriteAttributeString("volume_samples", _cameraSettings._volume_samples.ToString());
            xml.WriteAttributeString("sample_all_lights_direct", _cameraSettings._sample_all_lights_direct.ToString());
            xml.WriteAttributeString("sample_all_lights_indirect", _cameraSettings._sample_all_lights_indirect.ToString());
            xml.WriteAttributeString("method", _cameraSettings._methods[_cameraSettings._method]);
            xml.WriteAttributeString("sampling_pattern", _cameraSettings._sampling_patterns[_cameraSettings._sampling_pattern]);
            xml.WriteAttributeString("ao_bounces", _cameraSettings._ao_bounces.ToString());
            xml.WriteAttributeString("light_sampling_threshold", _cameraSettings._light_sampling_threshold.ToString());
            xml.WriteAttributeString("scrambling_distance", _cameraSettings._scrambling_distance.ToString());
            xml.WriteEndElement();
        }

        /// <summary>
        /// The shader graph is written with an empty name, so its nodes and connections sit
        /// directly inside background with no shader element around them.
        /// </summary>
        public static void _addBackground(XmlTextWriter xml)
        {
            if (_cameraSettings == null)
            {
                return;
            }

            xml.WriteStartElement("background");
            xml.WriteAttributeString("use_ao", _cameraSettings._use_ao.ToString());
            xml.WriteAttributeString("ao_factor", _cameraSettings._ao_factor.ToString());
            xml.WriteAttributeString("ao_distance", _cameraSettings._ao_distance.ToString());
            xml.WriteAttributeString("use_shader", _cameraSettings._use_shader.ToString());
            xml.WriteAttributeString("transparent", _cameraSettings._transparent.ToString());
            xml.WriteAttributeString("visibility", ((int)_cameraSettings._visibility).ToString());
            _addShaderGraph(xml, _cameraSettings, "");
            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes the camera element inside its transform. Pitch gets +90° before the axis swap:
        /// eulerAngles (10, 30, 0) gives e = (100, 30, 0) and is sent as "100 0 30". localScale is
        /// used here, not lossyScale.
        /// </summary>
        public static void _addCamera(XmlTextWriter xml)
        {
            if (_camera == null)
            {
                return;
            }

            xml.WriteStartElement("transform");
            Vector3 e = _camera.transform.eulerAngles;
            e.x = e.x + 90;

            xml.WriteAttributeString("translate", _positionToString(_camera.transform.position));
            xml.WriteAttributeString("scale", _scaleToString(_camera.transform.localScale));
            xml.WriteAttributeString("euler", _eulerToString(e));

            xml.WriteStartElement("camera");
            xml.WriteAttributeString("width", _width.ToString());
            xml.WriteAttributeString("height", _height.ToString());
            xml.WriteEndElement();

            xml.WriteEndElement();
        }

        public static void _addCameraOptions(XmlTextWriter xml)
        {
            if (_cameraSettings == null)
            {
                return;
            }

            xml.WriteStartElement("camera_options");

            xml.WriteAttributeString("width", _width.ToString());
            xml.WriteAttributeString("height", _height.ToString());

            xml.WriteAttributeString("shuttertime", _cameraSettings._shuttertime.ToString());
            xml.WriteAttributeString("motion_position", _cameraSettings._motion_positions[_cameraSettings._motion_position]);
            xml.WriteAttributeString("rolling_shutter_type", _cameraSettings._rolling_shutter_types[_cameraSettings._rolling_shutter_type]);
            xml.WriteAttributeString("rolling_shutter_duration", _cameraSettings._rolling_shutter_duration.ToString());

            xml.WriteAttributeString("aperturesize", _cameraSettings._aperturesize.ToString());
            // With a focal target set, the focus distance is the world distance from the camera to
            // it. Otherwise the fixed value is sent.
            if (_cameraSettings._focalTarget == null)
            {
                xml.WriteAttributeString("focaldistance", _cameraSettings._focaldistance.ToString());
            }
            else
            {
                float dis = Vector3.Distance(_camera.transform.position, _cameraSettings._focalTarget.position);
                xml.WriteAttributeString("focaldistance", dis.ToString());
            }

            xml.WriteAttributeString("blades", _cameraSettings._blades.ToString());
            xml.WriteAttributeString("bladesrotation", _cameraSettings._bladesrotation.ToString());
            xml.WriteAttributeString("aperture_ratio", _cameraSettings._aperture_ratio.ToString());

            xml.WriteAttributeString("type", _cameraSettings._types[_cameraSettings._type]);
            xml.WriteAttributeString("panorama_type", _cameraSettings._panorama_types[_cameraSettings._panorama_type]);
            xml.WriteAttributeString("fisheye_fov", _cameraSettings._fisheye_fov.ToString());
            xml.WriteAttributeString("fisheye_lens", _cameraSettings._fisheye_lens.ToString());
            // Degrees to radians; a 60° field of view is sent as about 1.047.
            xml.WriteAttributeString("fov", (_cameraSettings._fov*0.017453292f).ToString());
            xml.WriteAttributeString("stereo_eye", _cameraSettings._stereo_eyes[_cameraSettings._stereo_eye]);
            xml.WriteAttributeString("interocular_distance", _cameraSettings._interocular_distance.ToString());
            xml.WriteAttributeString("convergence_distance", _cameraSettings._convergence_distance.ToString());
            xml.WriteAttributeString("nearclip", _cameraSettings._nearclip.ToString());
            xml.WriteAttributeString("farclip", _cameraSettings._farclip.ToString());

            xml.WriteEndElement();
        }

        /// <summary>
        /// Uses the global node manager as scratch space. It saves the current graph, loads each of
        /// the object's graphs in turn to write them, and restores the saved graph at the end. With
        /// a non-empty name each graph goes inside a shader element named name+g.
        /// </summary>
        public static void _addShaderGraph(XmlTextWriter xml, BocsCyclesGraphBase graph, String name)
        {
            String org = BocsCyclesNodeManager.SaveGraph();

            for (int g=0;g<graph.GetGraphCount();g++)
            {
                BocsCyclesNodeManager.LoadGraph(graph.GetGraph(g));

                if (name != "")
                {
                    xml.WriteStartElement("shader");
                    xml.WriteAttributeString("name", name + g);
                }

                for (int i = 0; i < BocsCyclesNodeManager._nodes.Count; i++)
                {
                    BocsNodeBase node = BocsCyclesNodeManager._nodes[i];
                    // The output node gets no element of its own; connections refer to it by the
                    // literal name "output".
                    if (node._nodeName == "output")
                    {
                        continue;
                    }

                    xml.WriteStartElement(node._nodeName);
                    // A node's name is its _nodeName plus its index in _nodes, and the connections
                    // below build names the same way so they match.
                    xml.WriteAttributeString("name", node._nodeName + i);
                    for (int j = 0; j < node._slots.Count; j++)
                    {
                        BocsSlotBase slot = node._slots[j];
                        string value = slot.GetXML();
                        // Slots whose XML value is an empty string are left out, so the receiver's
                        // defaults apply to them.
                        if (value != "")
                        {
                            xml.WriteAttributeString(slot._slotName, value);
                        }
                    }
                    xml.WriteEndElement();
                }

                for (int i = 0; i < BocsCyclesNodeManager._nodes.Count; i++)
                {
                    BocsNodeBase node = BocsCyclesNodeManager._nodes[i];
                    for (int j = 0; j < node._slots.Count; j++)
                    {
                        BocsSlotBase slot = node._slots[j];
                        foreach (BocsSlotBase outslot in slot._outputSlots)
                        {
                            // For example, a slot on node 2 linked to a slot on the output node
                            // gives from "<_nodeName>2 <slot>" and to "output <slot>".
                            int nodeID = BocsCyclesNodeManager.FindNodeFromSlot(outslot);
                            BocsNodeBase outnode = BocsCyclesNodeManager._nodes[nodeID];

                            string outnodeName = "output";
                            if (outnode._nodeName != "output")
                            {
                                outnodeName = outnode._nodeName + nodeID;
                            }

                            xml.WriteStartElement("connect");
                            xml.WriteAttributeString("from", node._nodeName + i + " " + slot._slotName);
                            xml.WriteAttributeString("to", outnodeName + " " + outslot._slotName);
                            xml.WriteEndElement();
                        }
                    }
                }

                if (name != "")
                {
                    xml.WriteEndElement();
                }
            }
            BocsCyclesNodeManager.LoadGraph(org);
        }

        /// <summary>
        /// Leaves the transform element open so the caller can nest state and object elements
        /// inside it; the caller must close it. lossyScale gives the world scale.
        /// </summary>
        public static void _transform(XmlTextWriter xml, GameObject o)
        {
            xml.WriteStartElement("transform");
            xml.WriteAttributeString("translate", _positionToString(o.transform.position));
            xml.WriteAttributeString("scale", _scaleToString(o.transform.lossyScale));
            Vector3 e = o.transform.eulerAngles;
            // Negates roll before the x, z, y reorder in _eulerToString.
            e.z = -e.z;

            xml.WriteAttributeString("euler", _eulerToString(e));
        }

        /// <summary>
        /// Sets _lastW and _lastH to 0, which the clamped width and height (at least 1) can never
        /// equal, so the next CyclesGetRender always rebuilds the texture.
        /// </summary>
        private static void _resetRender()
        {
            _sessionResetRequired = true;
            _sample = 0;
            _lastSample = -1;
            _lastW = 0;
            _lastH = 0;
        }

        /// <summary>
        /// Moves Unity's up axis (y) to the third component and negates z. For example, (1, 2, 3)
        /// becomes "1 -3 2".
        /// </summary>
        private static string _positionToString(Vector3 v)
        {
            return (v.x).ToString() + " " + (-v.z).ToString() + " " + (v.y).ToString();
        }

        private static string _normalToString(Vector3 v)
        {
            return (v.x).ToString() + " " + (-v.z).ToString() + " " + (v.y).ToString();
        }

        private static string _uvToString(Vector2 v)
        {
            return (v.x).ToString() + " " + (v.y).ToString();
        }

        /// <summary>
        /// Same reorder as positions but without negation, since scale has no direction; (1, 2, 3)
        /// becomes "1 3 2".
        /// </summary>
        private static string _scaleToString(Vector3 v)
        {
            return (v.x).ToString() + " " + (v.z).ToString() + " " + (v.y).ToString();
        }

        /// <summary>
        /// Reorders the angles to x, z, y with no sign change; callers apply any offsets or
        /// negations before calling.
        /// </summary>
        private static string _eulerToString(Vector3 v)
        {
            return (v.x).ToString() + " " + (v.z).ToString() + " " + (v.y).ToString();
        }

        /// <summary>
        /// Row-major index; GetPixels32 lays pixels out left to right and bottom row first.
        /// </summary>
        private static Color32 getPixel(Color32[] p, int x, int y, int w)
        {
            return (Color32)p[x + y * w];
        }

        /// <summary>
        /// Compares by luma with the classic 0.30/0.59/0.11 weights. It returns 1 when a is darker,
        /// so the sort runs from brightest to darkest.
        /// </summary>
        private static int SortColors(Color32 a, Color32 b)
        {
            float bA = a.r * 0.30F + a.g * 0.59F + a.b * 0.11F;
            float bB = b.r * 0.30F + b.g * 0.59F + b.b * 0.11F;
            if (bA < bB)
            {
                return 1;
            }
            else if (bA > bB)
            {
                return -1;
            }
            return 0;
        }

        private static void _filemap()
        {
            if (_FileMap == System.IntPtr.Zero)
            {
                _FileMap = OpenFileMappingA(FILE_MAP_ALL_ACCESS, false, "CYCLESUNITY");
            }
            // If the handle opened but the map fails, _Memory stays zero and the map is tried
            // again on the next frame read. The view must fit inside the renderer's section, or
            // MapViewOfFile returns zero.
            if (_Memory == System.IntPtr.Zero)
            {
                // 上限size
                _Memory = MapViewOfFile(_FileMap, FILE_MAP_ALL_ACCESS, 0, 0, 0x10000000);
            }
        }

        /// <summary>
        /// Looks up the window itself and does not check _wasStarted. If no window is found, the
        /// message is dropped silently.
        /// </summary>
        private static void _SendMessage(UInt32 _message)
        {
            IntPtr hWnd = FindWindow("CYCLESUNITY", "CYCLESUNITY");
            if (hWnd != IntPtr.Zero)
            {
                SendMessage(hWnd, _message, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Sends WM_DESTROY to the renderer window first, then kills every process named "cycles"
        /// and waits for each one to exit. This blocks the caller until they are gone.
        /// </summary>
        private static void _killProcess()
        {
            IntPtr hWnd = FindWindow("CYCLESUNITY", "CYCLESUNITY");
            if (hWnd != IntPtr.Zero)
            {
                SendMessage(hWnd, WM_DESTROY, IntPtr.Zero, IntPtr.Zero);
            }

            Process[] ps = Process.GetProcessesByName("cycles");
            foreach (Process p in ps)
            {
                p.Kill();
                p.WaitForExit();
            }

        }
    }
}
