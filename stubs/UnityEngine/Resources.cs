// Stand-in for the Unity engine (UnityEngine), which does not run here: Resources (files under
// Engine.ResourcesRoot, next to the assemblies), TextAsset, Texture, Texture2D, Font, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        // path uses '/' and has no extension: the first file there of that name (any case) whose
        // extension gives an asset of the type.
        public static Object Load(string path, Type type)
        {
            string[] parts = (path ?? "").Split('/');
            string dir = Path.Combine(Engine.ResourcesRoot, Path.Combine(parts[..^1]));
            if (!Directory.Exists(dir))
                return null;
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[^1], StringComparison.OrdinalIgnoreCase))
                .Select(f => FromFile(f, parts[^1])).FirstOrDefault(asset => type.IsInstanceOfType(asset));
        }

        private static Object FromFile(string file, string name)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml": case ".txt": case ".json": case ".csv": case ".bytes":
                    return new TextAsset(File.ReadAllBytes(file)) { name = name };
                case ".wav": case ".ogg": case ".mp3":
                    return AudioClip.Create(name);
                case ".png": case ".jpg":
                    Texture2D texture = new Texture2D(0, 0) { name = name };
                    texture.LoadImage(File.ReadAllBytes(file));
                    return texture;
                case ".ttf": case ".otf": case ".font":
                    return new Font(name);
                default:
                    return null;
            }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes) => this.bytes = bytes ?? new byte[0];

        public byte[] bytes { get; }
        public string text => Decode(bytes);
        public override string ToString() => text;

        // UTF-8, a byte order mark dropped (also used by WWW.text).
        internal static string Decode(byte[] data) => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) => (this.width, this.height) = (width, height);

        // Nothing is decoded: only a PNG header's size is kept.
        public bool LoadImage(byte[] data)
        {
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return data != null && data.Length > 0;
        }
    }

    public class Font : Object
    {
        public Font(string name) => this.name = name;
    }

    // No bundles are built here: the game's own code fills one with Add.
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();

        public void Add(string name, Object asset) => m_assets[name] = asset;
        public Object Load(string name, Type type) => m_assets.TryGetValue(name, out Object asset) && type.IsInstanceOfType(asset) ? asset : null;

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_assets.Values)
                    Destroy(asset);
            }
            m_assets.Clear();
        }
    }
}
