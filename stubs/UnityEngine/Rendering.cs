// Stand-in for the Unity engine (UnityEngine): renderers, materials, meshes, camera projection, screen (no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        /// <summary>
        /// Any name gives a new Shader, never null; Unity returns null when no shader of that name
        /// exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id))
                s_ids[name] = id = s_ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        Dictionary<int, Color> m_colors = new Dictionary<int, Color>();

        public Shader shader;

        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_colors = new Dictionary<int, Color>(source.m_colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_colors[nameID] = value; }
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => m_colors.TryGetValue(nameID, out Color c) ? c : Color.white;
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
    }

    public class Renderer : Component
    {
        Material m_material;
        [NonSerialized] bool m_ownMaterial;

        public bool enabled = true;

        public Material sharedMaterial { get { return m_material; } set { m_material = value; m_ownMaterial = false; } }

        // As in Unity: the first read makes this renderer's own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_ownMaterial && m_material != null)
                    m_material = new Material(m_material);
                m_ownMaterial = true;
                return m_material;
            }
            set { m_material = value; m_ownMaterial = true; }
        }

        // Visible when enabled, active, and its position lies inside the view of an enabled camera.
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                    return false;
                // Only the transform's position point is tested against each camera; Unity counts
                // a renderer visible when its bounds are seen by any camera.
                foreach (Camera cam in Camera.allCameras)
                    if (cam.Sees(transform.position))
                        return true;
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];

        public int positionCount
        {
            get { return m_positions.Length; }
            set { Array.Resize(ref m_positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) => m_positions[index];
    }

    public class Light : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;

        // The camera tagged MainCamera, else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera[] all = allCameras;
                foreach (Camera c in all)
                    if (c.gameObject.tag == "MainCamera")
                        return c;
                // With no camera tagged MainCamera this falls back to the first enabled camera;
                // Unity returns null then.
                return all.Length > 0 ? all[0] : null;
            }
        }

        // Nothing renders here, so the camera that would render is the main one.
        public static Camera current => main;

        public static Camera[] allCameras => Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled);

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hy = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            return new Vector3(p.x / (hy * aspect) * 0.5f + 0.5f, p.y / hy * 0.5f + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

        internal bool Sees(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen flag is ignored and the new size holds at once; Unity switches
            // resolution only when the current frame finishes.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class QualitySettings
    {
        static int s_level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_level = index; }
        public static int GetQualityLevel() => s_level;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        // Editor drawing: nothing is drawn here.
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
