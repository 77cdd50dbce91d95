// Stand-in for UnityEngine's AssetBundle: a zip archive; Load(name, type) returns the entry "<name>.<ext>" (a .txt entry is a TextAsset, a .prefab entry a prefab template).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly byte[] data;
        readonly List<string> entries = new List<string>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        bool closed;

        AssetBundle(byte[] data)
        {
            this.data = data;
            using (var zip = new ZipArchive(new MemoryStream(data, false), ZipArchiveMode.Read))
                foreach (var e in zip.Entries) if (e.Length > 0 || !e.FullName.EndsWith("/")) entries.Add(e.FullName);
        }

        // A bundle from the bytes of a zip archive; null (with an error logged) if they are not one.
        internal static AssetBundle FromBytes(byte[] bytes, string what)
        {
            if (bytes == null) return null;
            try { return new AssetBundle(bytes) { name = what }; }
            catch (InvalidDataException) { Debug.LogError("The AssetBundle '" + what + "' can't be loaded because it is not a valid bundle."); return null; }
        }

        /// <summary>
        /// Nothing stops the same bytes from being opened twice, unlike Unity, which refuses a
        /// bundle whose files are already loaded.
        /// </summary>
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) => FromBytes(binary, "memory");
        public static AssetBundle CreateFromFile(string path) => File.Exists(path) ? FromBytes(File.ReadAllBytes(path), path) : null;


        public bool Contains(string name) => !closed && FindEntry(name, typeof(Object)) != null;

        public Object Load(string name) => Load(name, typeof(Object));
        public Object Load(string name, Type type)
        {
            if (closed) { Debug.LogError("AssetBundle " + this.name + " has been unloaded"); return null; }
            type = type ?? typeof(Object);
            string key = type.FullName + ":" + name;
            if (loaded.TryGetValue(key, out var hit) && hit) return hit;
            string entry = FindEntry(name, type);
            if (entry == null) return null;
            string stem = Path.GetFileNameWithoutExtension(entry);
            var obj = Prefab.AssetFromBytes(stem, Path.GetExtension(entry), () => Read(entry), type, p => Load(Path.GetFileName(p), typeof(Object)));
            if (obj != null) loaded[key] = obj;
            return obj;
        }
        public T Load<T>(string name) where T : Object => Load(name, typeof(T)) as T;
        public Object LoadAsset(string name) => Load(name, typeof(Object));
        public Object LoadAsset(string name, Type type) => Load(name, type);
        public T LoadAsset<T>(string name) where T : Object => Load(name, typeof(T)) as T;
        /// <summary>
        /// The asset is loaded at once and the request is already done, where Unity finishes the
        /// load over later frames.
        /// </summary>
        public AssetBundleRequest LoadAsync(string name, Type type) => new AssetBundleRequest(Load(name, type));
        public Object[] LoadAll() => LoadAll(typeof(Object));
        public Object[] LoadAll(Type type)
        {
            var res = new List<Object>();
            foreach (var e in entries)
            {
                var o = Load(Path.GetFileNameWithoutExtension(e), type);
                if (o != null && !res.Contains(o)) res.Add(o);
            }
            return res.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var o in loaded.Values) if (o is GameObject) Engine.DestroyNow(o); else if ((object)o != null) o.destroyed = true;
            loaded.Clear();
            closed = true;
        }
        internal void Close() { closed = true; loaded.Clear(); }

        // The entry whose file name (without extension) is the name; with several, the one that suits the type.
        string FindEntry(string name, Type type)
        {
            string stem = Path.GetFileNameWithoutExtension(name), ext = Path.GetExtension(name);
            string best = null;
            foreach (var e in entries)
            {
                string file = Path.GetFileName(e);
                if (file.Equals(name, StringComparison.OrdinalIgnoreCase) && ext.Length > 0) return e;
                if (!Path.GetFileNameWithoutExtension(file).Equals(name, StringComparison.OrdinalIgnoreCase)) continue;
                string x = Path.GetExtension(file).ToLowerInvariant();
                bool text = x == ".txt" || x == ".json" || x == ".bytes" || x == ".csv" || x == ".xml";
                if (type == typeof(TextAsset) ? text : (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) ? x == ".prefab" : true)
                    if (best == null) best = e;
            }
            return best ?? (ext.Length > 0 ? FindEntry(stem, type) : null);
        }

        byte[] Read(string entry)
        {
            using (var zip = new ZipArchive(new MemoryStream(data, false), ZipArchiveMode.Read))
            using (var s = zip.GetEntry(entry).Open())
            using (var ms = new MemoryStream())
            {
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; }
        internal AssetBundleRequest(Object o) { asset = o; done = true; }
    }
}
