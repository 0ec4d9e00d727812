// Stand-in for the Unity engine (UnityEngine): Resources - assets read from every "Resources" folder under Host.ResourcesRoot.
//
// Format. Resources.Load("a/b") looks in each folder named "Resources" (Host.ResourcesRoot itself included)
// for a/b.json, a/b.txt, a/b.bytes. Load<TextAsset> gives any of them as text; a .json file is otherwise one of:
//   {"prefab": {"name": "N", "layer": 0, "tag": "Untagged", "active": true,
//               "components": [{"type": "Full.Type.Name", "fields": {...}}, ...], "children": [<same shape>, ...]}}
//   {"asset": {"type": "Full.Type.Name", "fields": {...}}}      (a ScriptableObject, or an engine asset: Material, AudioClip...)
// The Transform is always there; list "UnityEngine.Transform" only to set localPosition / localRotation / localScale,
// or "UnityEngine.RectTransform" to make it a RectTransform. Components are added as listed (RequireComponent is
// not applied). "fields" sets fields by name (or else settable properties) in JsonUtility shape: numbers, strings,
// bools, enums as name or number, arrays / lists as JSON arrays, [Serializable] classes and structs as objects
// (Vector3 {"x","y","z"}, Quaternion {"x","y","z","w"}, Color {"r","g","b","a"}). An engine-object field takes
//   {"$res": "path/in/Resources"}   another resource (for a component type: that component on the prefab's root),
//   {"$path": "Child/GrandChild"}   an object inside the same prefab ("" = its root; the field type picks the component).
// Types are found by full name in the loaded assemblies. Loaded prefabs stay inactive templates outside the
// scene (no Awake, no frame calls) and are cached; Instantiate puts copies into the scene. Absent -> null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static string s_root;
        private static string[] s_folders;
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (s_root != Host.ResourcesRoot)
            {
                s_root = Host.ResourcesRoot;
                s_cache.Clear();
                s_folders = !Directory.Exists(s_root) ? new string[0]
                    : Directory.GetDirectories(s_root, "Resources", SearchOption.AllDirectories)
                        .Prepend(s_root).Where(d => Path.GetFileName(d.TrimEnd(Path.DirectorySeparatorChar)) == "Resources").ToArray();
            }
            foreach (string folder in s_folders)
            {
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                {
                    string file = Path.Combine(folder, path + ext);
                    if (!File.Exists(file))
                        continue;
                    bool text = systemTypeInstance == typeof(TextAsset) || ext != ".json";
                    if (!s_cache.TryGetValue(file + (text ? "#text" : ""), out Object asset))
                        asset = text ? Cache(file + "#text", new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) }) : LoadJson(file);
                    if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                        asset = go.GetComponent(systemTypeInstance);
                    if (systemTypeInstance.IsInstanceOfType(asset))
                        return asset;
                }
            }
            return null;
        }

        private static Object Cache(string key, Object asset) => s_cache[key] = asset;

        private static Object LoadJson(string file)
        {
            JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            var fills = new List<Action>();
            GameObject prefab = null;
            Func<JsonElement, Type, Object> reference = (e, type) =>
            {
                if (e.TryGetProperty("$res", out JsonElement res))
                    return Load(res.GetString(), type);
                string path = e.GetProperty("$path").GetString();
                Transform t = path == "" ? prefab.transform : prefab.transform.Find(path);
                return t == null ? null : type == typeof(GameObject) ? t.gameObject : t.gameObject.GetComponent(type);
            };
            Object asset;
            if (root.TryGetProperty("prefab", out JsonElement p))
            {
                asset = prefab = Build(p, null, fills, reference);
                if (!p.TryGetProperty("name", out _))
                    prefab.name = Path.GetFileNameWithoutExtension(file);
                Cache(file, asset);
            }
            else
            {
                JsonElement a = root.GetProperty("asset");
                Type type = FindType(a.GetProperty("type").GetString());
                ScriptableObject so = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.Create(type) : null;
                asset = so ?? (Object)Serialization.New(type);
                asset.name = Path.GetFileNameWithoutExtension(file);
                Cache(file, asset);
                if (a.TryGetProperty("fields", out JsonElement fields))
                    fills.Add(() => Serialization.Fill(asset, fields, reference));
                if (so != null)
                    fills.Add(so.Enable);
            }
            foreach (Action fill in fills)
                fill();
            return asset;
        }

        private static GameObject Build(JsonElement e, Transform parent, List<Action> fills, Func<JsonElement, Type, Object> reference)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement name) ? name.GetString() : "GameObject", false);
            if (e.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.GetInt32();
            if (e.TryGetProperty("tag", out JsonElement tag))
                go.tag = tag.GetString();
            go.transform.Link(parent);
            if (e.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    Type type = FindType(c.GetProperty("type").GetString());
                    if (type == null)
                        continue;
                    Component comp = go.Attach(type);
                    if (c.TryGetProperty("fields", out JsonElement fields))
                        fills.Add(() => Serialization.Fill(comp is Transform ? go.transform : comp, fields, reference));
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                    Build(child, go.transform, fills, reference);
            }
            go.m_active = !e.TryGetProperty("active", out JsonElement active) || active.GetBoolean();
            return go;
        }

        private static Type FindType(string fullName)
        {
            if (!s_types.TryGetValue(fullName, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
                if (type == null)
                    Debug.LogError("Resources: unknown type " + fullName);
                else
                    s_types[fullName] = type;
            }
            return type;
        }
    }
}
