// Stand-in for the Unity engine: resources, read from Assets/Resources beside the built program.
// Text files (.xml .txt .csv .json .bytes ...) load as TextAsset. Art that isn't there (textures,
// sprites, audio, materials, animations) loads as a blank placeholder of the requested type, and a
// prefab (a GameObject, or an untyped load) as a blank GameObject, and a component as that
// prefab's component (null when it has none); data that isn't there is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".xml", ".csv", ".json", ".bytes", ".html", ".htm", ".yaml" };
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static GameObject holder;

        /// <summary>The folder resources are read from.</summary>
        private static string RootPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            asset = LoadFile(path, systemTypeInstance);
            if (!ReferenceEquals(asset, null))
            {
                loaded[key] = asset;
            }
            return asset;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Path.Combine(RootPath, path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(RootPath, f))
                .Select(f => Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))
                .Distinct()
                .Select(f => Load(f, systemTypeInstance))
                .Where(o => o != null)
                .ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here and the loaded cache keeps every asset it holds; Unity's
            // version frees assets that nothing references.
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        private static Object LoadFile(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            if (file != null && textExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()) && type.IsAssignableFrom(typeof(TextAsset)))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            if (file != null && typeof(Texture2D).IsAssignableFrom(type) && type.IsAssignableFrom(typeof(Texture2D)))
            {
                Texture2D texture = new Texture2D(2, 2) { name = name };
                texture.LoadImage(File.ReadAllBytes(file));
                return texture;
            }
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                // Kept active under an inactive holder, so it stays out of the running scene while
                // its copies come out active, as a prefab's do.
                if (holder == null)
                {
                    holder = new GameObject("Prefab placeholders");
                    holder.SetActive(false);
                    Object.DontDestroyOnLoad(holder);
                }
                GameObject prefab = new GameObject(name);
                prefab.transform.parent = holder.transform;
                return prefab;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return ((GameObject)Load(path, typeof(GameObject))).GetComponent(type);
            }
            if (type == typeof(TextAsset) || type.IsAbstract)
            {
                return null;
            }
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(RootPath, path);
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            return Directory.GetFiles(folder).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            data = System.Text.Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
