// Stand-in for Unity's AssetBundle, Caching and Hash128: a bundle is a list of asset names; assets are what a host puts in, else blank placeholders; the cache keeps the names and hashes of downloaded bundles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, Object> hostAssets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        string[] assetNames = new string[0];

        /// <summary>Host API: LoadAsset of assetPath (e.g. "assets/game/items/cat.prefab") returns o from now on.</summary>
        public static void Put(string assetPath, Object o) { hostAssets[assetPath.ToLowerInvariant()] = o; }

        internal static AssetBundle Read(string file)
        {
            var bundle = new AssetBundle();
            var names = new List<string>();
            foreach (string raw in file.Split('\n'))
            {
                string line = raw.Trim();
                if (line.StartsWith("#bundle ")) bundle.name = line.Substring(8).Trim();
                else if (line.Length > 0 && !line.StartsWith("#")) names.Add(line);
            }
            bundle.assetNames = names.ToArray();
            return bundle;
        }

        public string[] GetAllAssetNames() { return (string[])assetNames.Clone(); }

        /// <summary>
        /// Any name gives an asset here, even one missing from assetNames: what Put stored if its
        /// type fits, else a blank placeholder made once per lower-cased name and type and reused
        /// after that. Unity's LoadAsset returns null for a name the bundle does not contain.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            string key = name.ToLowerInvariant();
            Object found;
            if (hostAssets.TryGetValue(key, out found) && found != null && type.IsInstanceOfType(found)) return found;
            string cacheKey = key + "|" + type.FullName;
            if (placeholders.TryGetValue(cacheKey, out found) && found != null) return found;
            string shortName = System.IO.Path.GetFileNameWithoutExtension(name);
            if (type == typeof(GameObject)) found = new GameObject(shortName);
            else if (type.GetConstructor(Type.EmptyTypes) != null) found = (Object)Activator.CreateInstance(type);
            else return null;
            found.name = shortName;
            placeholders[cacheKey] = found;
            return found;
        }

        internal static void Clear() { hostAssets.Clear(); placeholders.Clear(); }
    }

    public static class Caching
    {
        // Each downloaded bundle's name (the last part of its address) with the hashes it was fetched
        // with; kept over Host.Reset, as Unity's cache on disk outlives a start.
        static readonly Dictionary<string, List<Hash128>> cached = new Dictionary<string, List<Hash128>>();

        /// <summary>
        /// Fixed at true here; Unity's ready can be false while its cache is still starting up.
        /// </summary>
        public static bool ready { get { return true; } }

        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions)
        {
            outCachedVersions.Clear();
            lock (cached) { List<Hash128> versions; if (cached.TryGetValue(assetBundleName, out versions)) outCachedVersions.AddRange(versions); }
        }

        public static bool ClearAllCachedVersions(string assetBundleName) { lock (cached) cached.Remove(assetBundleName); return true; }

        internal static void Add(string assetBundleName, Hash128 hash)
        {
            lock (cached)
            {
                List<Hash128> versions;
                if (!cached.TryGetValue(assetBundleName, out versions)) cached[assetBundleName] = versions = new List<Hash128>();
                if (!versions.Contains(hash)) versions.Add(hash);
            }
        }
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        string value;

        public static Hash128 Parse(string hashString) { return new Hash128 { value = (hashString ?? "").Trim().ToLowerInvariant() }; }

        public override string ToString() { return string.IsNullOrEmpty(value) ? new string('0', 32) : value; }
        public bool Equals(Hash128 other) { return ToString() == other.ToString(); }
        public override bool Equals(object obj) { return obj is Hash128 && Equals((Hash128)obj); }
        public override int GetHashCode() { return ToString().GetHashCode(); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
    }
}
