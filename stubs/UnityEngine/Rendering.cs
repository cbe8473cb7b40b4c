/*
 * Stand-in for the Unity engine's rendering classes. Nothing is drawn: renderers, meshes,
 * materials, shaders, textures, cameras and lights keep what the game sets so that results can
 * be read. A camera "renders" by sending OnPreRender and OnPostRender to its object's scripts,
 * into a blank image of its target's size; textures read and write PNG files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public int maximumLOD = int.MaxValue;

        /// <summary>
        /// Any name gives a shader, made on first use and kept, where Unity returns null for a
        /// shader it does not have.
        /// </summary>
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                Shader shader;
                if (!shaders.TryGetValue(name, out shader))
                    shaders[name] = shader = new Shader { name = name };
                return shader;
            }
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        T Get<T>(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>
        /// True only for properties set on this material; Unity asks the shader, so an unset
        /// property of the shader counts there.
        /// </summary>
        public bool HasProperty(string propertyName)
        {
            return properties.ContainsKey(propertyName);
        }

        public void SetFloat(string propertyName, float value)
        {
            properties[propertyName] = value;
        }

        public float GetFloat(string propertyName)
        {
            return Get<float>(propertyName);
        }

        public void SetColor(string propertyName, Color color)
        {
            properties[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            return Get<Color>(propertyName);
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            properties[propertyName] = vector;
        }

        public Vector4 GetVector(string propertyName)
        {
            return Get<Vector4>(propertyName);
        }

        public void SetMatrix(string propertyName, Matrix4x4 matrix)
        {
            properties[propertyName] = matrix;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            properties[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            return Get<Texture>(propertyName);
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format = TextureFormat.ARGB32;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        /// <summary>
        /// The mipmap flag is ignored and format is only stored: pixels are always kept as Color,
        /// with no mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        /// <summary>
        /// Levels other than 0 are ignored, as this texture has no mip levels.
        /// </summary>
        public void SetPixels(Color[] colors, int miplevel)
        {
            if (miplevel == 0)
                SetPixels(colors);
        }

        /// <summary>
        /// Nothing to upload: pixel changes are seen by EncodeToPNG without Apply.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // Reads the active render target: the stand-in's render is a blank image.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        /// <summary>
        /// Only non-interlaced 8-bit RGB or RGBA PNG data loads; JPG data, which Unity also reads,
        /// gives false and leaves the texture as it was.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Color[] read = Png.Decode(data, out int w, out int h);
            if (read == null)
                return false;
            width = w;
            height = h;
            pixels = read;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(pixels, width, height);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    // PNG files of 8-bit RGB or RGBA pixels, enough for textures and screenshots.
    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        internal static byte[] Encode(Color[] pixels, int width, int height)
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw.WriteByte(c.r);
                    raw.WriteByte(c.g);
                    raw.WriteByte(c.b);
                    raw.WriteByte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
                raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        internal static Color[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 33 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return null;
            var idat = new MemoryStream();
            int colorType = 6;
            for (int pos = 8; pos + 8 <= data.Length;)
            {
                int length = ReadInt(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (type == "IHDR")
                {
                    width = ReadInt(data, pos + 8);
                    height = ReadInt(data, pos + 12);
                    colorType = data[pos + 17];
                    if (data[pos + 16] != 8 || (colorType != 2 && colorType != 6) || data[pos + 20] != 0)
                        return null;
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, pos + 8, length);
                }
                pos += length + 12;
            }
            int bpp = colorType == 6 ? 4 : 3;
            int stride = width * bpp;
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                z.CopyTo(raw);
            byte[] bytes = raw.ToArray();
            var prev = new byte[stride];
            var line = new byte[stride];
            var pixels = new Color[width * height];
            for (int row = 0; row < height; row++)
            {
                int start = row * (stride + 1);
                byte filter = bytes[start];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? line[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int x = bytes[start + 1 + i];
                    switch (filter)
                    {
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4:
                            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                            x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                            break;
                    }
                    line[i] = (byte)x;
                }
                for (int col = 0; col < width; col++)
                {
                    int o = col * bpp;
                    pixels[(height - 1 - row) * width + col] = new Color32(line[o], line[o + 1], line[o + 2], bpp == 4 ? line[o + 3] : (byte)255);
                }
                byte[] swap = prev;
                prev = line;
                line = swap;
            }
            return pixels;
        }

        static int ReadInt(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteInt(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = 0xffffffff;
            for (int i = 4; i < 8 + body.Length; i++)
            {
                crc ^= i < 8 ? head[i] : body[i - 8];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            WriteInt(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];
        public Bounds bounds;

        public int vertexCount
        {
            get { return vertices.Length; }
        }

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            normals = new Vector3[0];
            colors = new Color[0];
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
                Vector3 face = Vector3.Cross(b - a, c - a);
                n[triangles[i]] += face;
                n[triangles[i + 1]] += face;
                n[triangles[i + 2]] += face;
            }
            for (int i = 0; i < n.Length; i++)
                n[i] = n[i].normalized;
            normals = n;
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices)
                b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>
        /// Leaves the mesh as it is.
        /// </summary>
        public void Optimize()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>
        /// Unity's mesh getter gives this filter its own copy on first use; here it is the shared
        /// mesh, so edits reach every user of it.
        /// </summary>
        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        /// <summary>
        /// Likewise the shared material, not a copy as in Unity, so changing its color changes it
        /// for every renderer using it.
        /// </summary>
        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { return sharedMaterials; }
            set { sharedMaterials = value; }
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return Physics.WorldBounds(transform, local.center, local.size);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        public int renders;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        public static Camera mainCamera
        {
            get { return main; }
        }

        public float fov
        {
            get { return fieldOfView; }
            set { fieldOfView = value; }
        }

        /// <summary>
        /// Read-only and always width over height, where Unity's aspect can be set.
        /// </summary>
        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width); }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height); }
        }

        // The point of a screen position at a depth, in camera space.
        Vector3 Local(Vector3 screen, float depth)
        {
            float x = screen.x / pixelWidth * 2f - 1f, y = screen.y / pixelHeight * 2f - 1f;
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            return new Vector3(x * h * aspect, y * h, depth);
        }

        // From the near plane, through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 start = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(start, ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f)) - start);
        }

        // A camera's view does not scale with its transform.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * Local(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            if (Mathf.Abs(h) < 1e-6f)
                return new Vector3(0, 0, local.z);
            float x = (local.x / (h * aspect) + 1f) * 0.5f * pixelWidth;
            float y = (local.y / h + 1f) * 0.5f * pixelHeight;
            return new Vector3(x, y, local.z);
        }

        /// <summary>
        /// Cameras render in the order FindObjectsOfType gives, not by depth as in Unity.
        /// </summary>
        internal static void RenderAll()
        {
            foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
                if (c.enabled)
                    c.Render();
        }

        /// <summary>
        /// Only these two messages are sent (no OnPreCull or per-object calls), the target texture
        /// is not drawn into, and renders counts the calls.
        /// </summary>
        public void Render()
        {
            renders++;
            gameObject.SendMessage("OnPreRender", SendMessageOptions.DontRequireReceiver);
            gameObject.SendMessage("OnPostRender", SendMessageOptions.DontRequireReceiver);
        }
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f;
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox;
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static int masterTextureLimit;
        public static int antiAliasing;
        public static AnisotropicFiltering anisotropicFiltering;

        /// <summary>
        /// Only the index is stored; no quality settings change with it.
        /// </summary>
        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    // The memory profiler: sizes are the data an object holds.
    public static class Profiler
    {
        public static bool enabled;
        public static string logFile;

        public static uint usedHeapSize
        {
            get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); }
        }

        /// <summary>
        /// An estimate: 4 bytes a pixel for any texture, with no mip levels; 48 bytes a vertex plus
        /// 4 an index for meshes, so 100 vertices and 300 indices give 6000; 64 for any other
        /// object.
        /// </summary>
        public static int GetRuntimeMemorySize(Object o)
        {
            if (o is Texture t)
                return t.width * t.height * 4;
            if (o is Mesh m)
                return m.vertices.Length * 48 + m.triangles.Length * 4;
            return 64;
        }
    }

    // WWW for file:// addresses, read at once.
    public class WWW
    {
        public readonly string url;
        public readonly byte[] bytes;
        public readonly string error;

        /// <summary>
        /// The file is read at once in the constructor, and only the address's local path is read
        /// from disk, so web addresses are not downloaded as in Unity; a failed read leaves bytes
        /// null and puts the exception's message in error.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            try
            {
                bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public string text
        {
            get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// Only PNG data loads, as with LoadImage here.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (bytes != null)
                tex.LoadImage(bytes);
        }
    }
}
