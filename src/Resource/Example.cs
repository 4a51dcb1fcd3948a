/*
 * Resource helpers: millisecond timestamp conversion, small build and patch record types, a Lua
 * script loader, and a placeholder provider that builds simple assets. The loader serves script
 * text only from a cache that its existence check fills.
 */
using System.Collections.Generic;
using Fenratro;
using Fenratro.Utility;

using UnityEngine;

namespace Fenratro.Resource
{
    public class TimeChanger
    {
        // 转换为时间戳.
        public static long GetTimestamp(System.DateTime dateTime)
        {
            System.DateTime dt1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds since 1970, with no
            // time-zone conversion; one second past the epoch gives 1000.
            return (dateTime.Ticks - dt1970.Ticks) / 10000;
        }
        // 转换为时间.
        public static System.DateTime GetDateTime(long timestamp)
        {
            System.DateTime dt1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            long tricks1970 = dt1970.Ticks; // 1970年1月1日刻度
            // Inverse of GetTimestamp: 1000 becomes the epoch plus one second, with an unspecified
            // DateTime kind.
            long time = tricks1970 + timestamp * 10000;//日志日期刻度
            return new System.DateTime(time);
        }
    }

    public class FileRecord
    {
        public long LastTimeTick { get; set; }

        public string LastWriteTime
        {
            get
            {
                // LastTimeTick is read as a millisecond timestamp rather than as DateTime ticks,
                // and is formatted with the current culture's "G" pattern.
                return TimeChanger.GetDateTime(LastTimeTick).ToString("G");
            }
        }
    }

    public class AssetBuildInfo
    {
        public string AssetBundleName { get; set; }
    }

    public class BundleBuildInfo
    {
        public string AssetBundleGroup { get; set; }
        public int PackNumber;
    }

    public class BundlePatchInfo : FileRecord
    {
        public string AssetBundleName { get; set; }
    }

    public class LuaScriptLoader : MoonSharp.Interpreter.Loaders.ScriptLoaderBase
    {
        private IResourceProvider resource;
        private Dictionary<string, string> cache = new Dictionary<string, string>();

        public LuaScriptLoader(IResourceProvider resource)
        {
            this.resource = resource;
            // A single "?" pattern makes the requested module name the lookup name itself.
            this.ModulePaths = new string[] { "?" };
        }

        public override object LoadFile(string file, MoonSharp.Interpreter.Table globalContext)
        {
            // Only text cached by ScriptFileExists is returned, and anything else loads as an
            // empty string, so the existence check has to run first.
            if (!cache.ContainsKey(file)) return string.Empty;
            return cache[file];
        }

        public override bool ScriptFileExists(string name)
        {
            string path = GameConfig.BattleLuaScriptPath + name + ".txt";
            string s = resource.LoadString(path);
            // Null or empty text counts as absent. The first text cached under a name is kept on
            // later checks.
            if (s == null || s.Length == 0) return false;
            else if (cache.ContainsKey(name)) return true;
            else
            {
                cache.Add(name, s);
                return true;
            }
        }
    }

    public class DummyResourceProvider : ObjectResourceProvider
    {
        public DummyResourceProvider(ICoroutineRunner runner) : base(runner)
        {
        }

        public override T Load<T>(string path)
        {
            // Gives a new cube for GameObject, a blank 32x32 texture for Texture2D and null for
            // any other type, without calling the base provider.
            object o = null;
            System.Type type = typeof(T);

            if (type == typeof(GameObject))
            {
                o = GameObject.CreatePrimitive(PrimitiveType.Cube);
            }
            else if (type == typeof(Texture2D))
            {
                o = new Texture2D(32, 32);
            }
            return o as T;
        }
    }
}
