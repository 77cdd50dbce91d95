// Stand-in for UnityEngine's Resources and TextAsset: loads from <AssetsPath>/Resources, UI prefabs from the plain-text prefab format (see Prefab).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] mBytes;
        string mText;
        public TextAsset() : this("") { }
        public TextAsset(string text) { mText = text ?? ""; mBytes = Encoding.UTF8.GetBytes(mText); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; mBytes = bytes; }
        public string text => mText ??= Prefab.Decode(mBytes);
        public byte[] bytes => mBytes;
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Reset() { lock (cache) cache.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            type = type ?? typeof(Object);
            string key = type.FullName + ":" + path;
            lock (cache)
                if (cache.TryGetValue(key, out var hit) && hit) return hit;
            var obj = LoadFresh(path, type);
            if (obj != null) lock (cache) cache[key] = obj;
            return obj;
        }

        static Object LoadFresh(string path, Type type)
        {
            string baseFile = Path.Combine(Engine.AssetsPath, "Resources", path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(baseFile), stem = Path.GetFileName(baseFile);
            if (!Directory.Exists(dir)) return null;
            var files = new List<string>();
            foreach (var f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) files.Add(f);
            if (files.Count == 0) return null;
            files.Sort(StringComparer.Ordinal);
            foreach (var f in files)
            {
                var o = Prefab.AssetFromBytes(stem, Path.GetExtension(f), () => File.ReadAllBytes(f), type, p => Load(p, typeof(Object)));
                if (o != null) return o;
            }
            return null;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
        public static Object[] LoadAll(string path, Type type)
        {
            var res = new List<Object>();
            string dir = Path.Combine(Engine.AssetsPath, "Resources", path);
            if (!Directory.Exists(dir)) return res.ToArray();
            var seen = new HashSet<string>();
            foreach (var f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string stem = Path.GetFileNameWithoutExtension(f);
                if (!seen.Add(stem)) continue;
                var o = Load((path.Length > 0 ? path.TrimEnd('/') + "/" : "") + stem, type);
                if (o != null) res.Add(o);
            }
            return res.ToArray();
        }

        /// <summary>
        /// Nothing is freed in this stub, and the returned operation is already done. Unity unloads
        /// assets that are no longer referenced and finishes the operation later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.FindObjectsOfTypeAll(type);
    }

    // The plain-text prefab format (one object a line, TAB-separated: path, components, Type.member=value...)
    // and how a file of Resources or of an AssetBundle becomes an asset of the asked type.
    internal static class Prefab
    {
        static readonly string[] textExts = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

        internal static string Decode(byte[] b)
        {
            if (b == null) return "";
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }

        internal static Object AssetFromBytes(string name, string ext, Func<byte[]> read, Type type, Func<string, Object> loadRef)
        {
            ext = ext.ToLowerInvariant();
            bool isPrefab = ext == ".prefab";
            bool isText = Array.IndexOf(textExts, ext) >= 0;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (!isPrefab) return null;
                return Build(name, Decode(read()), loadRef).GetComponent(type);
            }
            // A .prefab file is parsed here as the plain-text format described above. Unity
            // instead reads its own serialized prefab data.
            if (type == typeof(GameObject)) return isPrefab ? Build(name, Decode(read()), loadRef) : null;
            if (type == typeof(Object)) return isPrefab ? Build(name, Decode(read()), loadRef) : isText ? new TextAsset(name, read()) : Blank(name, ext);
            if (type == typeof(TextAsset)) return isText ? new TextAsset(name, read()) : null;
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract && type != typeof(Texture)) return null;
            if (isPrefab || isText) return null;
            // Art, sounds, fonts, materials: a blank object of the asked type with that name.
            Type make = type == typeof(Texture) ? typeof(Texture2D) : type;
            Object o;
            try { o = (Object)Activator.CreateInstance(make, true); }
            catch (Exception) { return null; }
            o.name = name;
            return o;
        }

        static Object Blank(string name, string ext)
        {
            Object o;
            // The file's contents are never read for these kinds, so textures come back as blank
            // 1x1 images and sounds, fonts, materials, shaders and clips come back empty. Unity
            // loads the actual image, audio, font or material data from the file.
            switch (ext)
            {
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": o = new Texture2D(1, 1); break;
                case ".mp3": case ".ogg": case ".wav": o = new AudioClip(); break;
                case ".ttf": case ".otf": case ".fontsettings": o = new Font(); break;
                case ".mat": o = new Material((Shader)null); break;
                case ".shader": o = new Shader(); break;
                case ".anim": o = new AnimationClip(); break;
                default: o = new TextAsset(name, new byte[0]); break;
            }
            o.name = name;
            return o;
        }

        // Builds the template: an object tree not in the scene (no Awake until Instantiate).
        internal static GameObject Build(string rootName, string text, Func<string, Object> loadRef)
        {
            var root = new GameObject(rootName, true);
            var sets = new List<(GameObject go, string assignment, int line)>();
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                string[] cols = line.Split('\t');
                GameObject g = Path(root, cols[0].Trim());
                if (cols.Length > 1)
                    foreach (var raw in cols[1].Split(','))
                    {
                        string tn = raw.Trim();
                        if (tn.Length == 0) continue;
                        Type t = Engine.FindType(tn);
                        if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError("Prefab " + rootName + " line " + (n + 1) + ": unknown component type " + tn); continue; }
                        if (g.GetComponent(t) == null || g.GetComponent(t).GetType() != t) g.AddComponent(t);
                    }
                for (int c = 2; c < cols.Length; c++)
                    if (cols[c].Trim().Length > 0) sets.Add((g, cols[c].Trim(), n + 1));
            }
            foreach (var s in sets) Assign(root, s.go, s.assignment, rootName, s.line, loadRef);
            return root;
        }

        static GameObject Path(GameObject root, string path)
        {
            if (path == "." || path.Length == 0) return root;
            Transform t = root.transform;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0 || part == ".") continue;
                Transform next = null;
                foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
                if (next == null)
                {
                    var g = new GameObject(part, true);
                    g.layer = root.layer;
                    g.transform.Attach(t);
                    next = g.transform;
                }
                t = next;
            }
            return t.go;
        }

        static void Assign(GameObject root, GameObject g, string assignment, string prefab, int line, Func<string, Object> loadRef)
        {
            string where = "Prefab " + prefab + " line " + line + ": ";
            int eq = assignment.IndexOf('='), dot = assignment.IndexOf('.');
            if (eq < 0 || dot < 0 || dot > eq) { Debug.LogError(where + "bad assignment " + assignment); return; }
            string typeName = assignment.Substring(0, dot).Trim(), member = assignment.Substring(dot + 1, eq - dot - 1).Trim(), value = assignment.Substring(eq + 1);
            if (typeName == "GameObject")
            {
                switch (member)
                {
                    case "active": case "activeSelf": g.mActive = bool.Parse(value.Trim()); return;
                    case "layer": g.layer = int.TryParse(value, out int l) ? l : LayerMask.NameToLayer(value.Trim()); return;
                    case "tag": g.tag = value.Trim(); return;
                    case "name": g.name = value; return;
                }
                Debug.LogError(where + "unknown GameObject member " + member); return;
            }
            Component target = null;
            foreach (var c in g.components) if (c.GetType().Name == typeName || c.GetType().FullName == typeName) { target = c; break; }
            if (target == null)
            {
                Type t = Engine.FindType(typeName);
                if (t != null) target = g.GetComponent(t);
            }
            if (target == null) { Debug.LogError(where + "no component " + typeName + " on " + g.name); return; }
            if (target is Behaviour b && member == "enabled") { b.mEnabled = bool.Parse(value.Trim()); return; }
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
                var f = t.GetField(member, flags);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root, loadRef, g)); return; }
                var p = t.GetProperty(member, flags);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root, loadRef, g)); return; }
            }
            Debug.LogError(where + typeName + " has no field or property " + member);
        }

        internal static object Convert(string s, Type t, GameObject root, Func<string, Object> loadRef, GameObject self = null)
        {
            if (t == typeof(string)) return s;
            string v = s.Trim();
            if (t.IsEnum)
            {
                if (int.TryParse(v, out int iv)) return Enum.ToObject(t, iv);
                return Enum.Parse(t, v.Replace('|', ','), true);
            }
            if (t == typeof(int)) return int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(float)) return float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
            float[] nums() => Array.ConvertAll(v.Split(','), x => float.Parse(x.Trim(), System.Globalization.CultureInfo.InvariantCulture));
            if (t == typeof(Vector3)) { var a = nums(); return new Vector3(a[0], a.Length > 1 ? a[1] : 0f, a.Length > 2 ? a[2] : 0f); }
            if (t == typeof(Vector2)) { var a = nums(); return new Vector2(a[0], a.Length > 1 ? a[1] : 0f); }
            if (t == typeof(Vector4)) { var a = nums(); return new Vector4(a[0], a[1], a[2], a.Length > 3 ? a[3] : 0f); }
            if (t == typeof(Color)) { var a = nums(); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1f); }
            if (t == typeof(Quaternion)) { var a = nums(); return a.Length == 4 ? new Quaternion(a[0], a[1], a[2], a[3]) : Quaternion.Euler(a[0], a[1], a[2]); }
            if (t == typeof(Rect)) { var a = nums(); return new Rect(a[0], a[1], a[2], a[3]); }
            if (typeof(Object).IsAssignableFrom(t))
            {
                // A path under the component's own object, else inside this prefab ("." = its root),
                // else an asset path under Resources.
                Transform found = v == "." ? root.transform : (self != null ? self.transform.Find(v) : null) ?? root.transform.Find(v);
                if (found != null)
                {
                    if (t == typeof(GameObject)) return found.go;
                    if (typeof(Component).IsAssignableFrom(t)) return found.go.GetComponent(t);
                }
                var o = loadRef?.Invoke(v);
                if (o is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
                return t.IsInstanceOfType(o) ? o : null;
            }
            if (t.IsArray)
            {
                var parts = v.Length == 0 ? new string[0] : v.Split('|');
                var arr = Array.CreateInstance(t.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) arr.SetValue(Convert(parts[i], t.GetElementType(), root, loadRef, self), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(t);
                if (v.Length > 0) foreach (var part in v.Split('|')) list.Add(Convert(part, t.GetGenericArguments()[0], root, loadRef, self));
                return list;
            }
            return System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
