// Stand-in for the Unity engine: Resources, read from the Resources folder beside the build output.
// .json is a prefab (an asset, not live), .png a Texture2D, .mat a blank Material (a line
// "mainTexture: <Resources path>" gives it that texture), .wav an AudioClip, .txt and .bytes a TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] extensions = { ".json", ".png", ".mat", ".wav", ".txt", ".bytes" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Reset() => cache.Clear();

        public static Object Load(string path)
        {
            foreach (var ext in extensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return LoadFile(file);
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => extensions.Contains(Path.GetExtension(f)))
                .Select(LoadFile).Where(o => o != null).ToArray();
        }

        /// <summary>
        /// Returns an operation that does nothing; Unity unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static Object LoadFile(string file)
        {
            file = Path.GetFullPath(file);
            if (cache.TryGetValue(file, out var cached)) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            switch (Path.GetExtension(file))
            {
                case ".json":
                    cache[file] = null; // a prefab that places itself is an error, not a loop
                    try { asset = Loader.LoadPrefab(file); }
                    catch { cache.Remove(file); throw; }
                    break;
                case ".png":
                    byte[] png = File.ReadAllBytes(file);
                    // Only the PNG header is read: width and height come from the IHDR fields at
                    // bytes 16 and 20, and no pixels are decoded as Unity would.
                    asset = new Texture2D { name = name, w = BigEndian(png, 16), h = BigEndian(png, 20) };
                    break;
                case ".mat":
                    var material = new Material(name);
                    foreach (var line in File.ReadAllLines(file))
                        if (line.StartsWith("mainTexture:")) material.mainTexture = Load(line.Substring(12).Trim()) as Texture;
                    asset = material;
                    break;
                case ".wav":
                    asset = new AudioClip { name = name, clipLength = WavLength(File.ReadAllBytes(file)) };
                    break;
                default:
                    byte[] bytes = File.ReadAllBytes(file);
                    asset = new TextAsset { name = name, data = bytes, content = File.ReadAllText(file) };
                    break;
            }
            return cache[file] = asset;
        }

        static int BigEndian(byte[] b, int at) => b.Length < at + 4 ? 0 : (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];

        // Walks the RIFF chunks: length = data size / byte rate.
        static float WavLength(byte[] b)
        {
            int byteRate = 0;
            for (int at = 12; at + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, at, 4);
                int size = BitConverter.ToInt32(b, at + 4);
                if (id == "fmt " && at + 16 <= b.Length) byteRate = BitConverter.ToInt32(b, at + 16);
                if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0f;
                at += 8 + size + (size & 1);
            }
            return 0f;
        }
    }
}
