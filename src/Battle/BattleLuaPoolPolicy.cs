/*
 * Object-pool policy for MoonSharp scripts that share one module set. Its static constructor
 * records the global keys and the package.loaded keys of a fresh script. Create builds a new
 * script and logs a running count. Return clears both tables and puts back only those recorded
 * keys, keeping the values the returned script held under them, then returns true so the pool
 * keeps the script.
 */
using Microsoft.Extensions.ObjectPool;
using MoonSharp.Interpreter;
using System;
using System.Linq;

namespace Fenratro.Battle
{
    public class BattleLuaPoolPolicy : PooledObjectPolicy<Script>
    {
        const CoreModules defaultModules = CoreModules.GlobalConsts
            | CoreModules.TableIterators
            | CoreModules.Metatables
            | CoreModules.String
            | CoreModules.LoadMethods
            | CoreModules.Table
            | CoreModules.Basic
            | CoreModules.Math
            | CoreModules.Bit32;

        /// <summary>
        /// The key arrays come from a fresh script; the value arrays are scratch buffers shared by
        /// every Return call, so Return calls must not overlap.
        /// </summary>
        static DynValue[] defaultKeys;
        static DynValue[] defaultLoadedModuleKeys;
        static object[] defaultValues;
        static object[] defaultLoadedModules;

        static int count = 0;

        static BattleLuaPoolPolicy()
        {
            Script script = new Script(defaultModules);
            defaultKeys = script.Globals.Keys.ToArray();
            defaultValues = new object[defaultKeys.Length];
            
            Table loaded = script.Globals.Get("package").Table.Get("loaded").Table;
            defaultLoadedModuleKeys = loaded.Keys.ToArray();
            defaultLoadedModules = new object[defaultLoadedModuleKeys.Length];
        }
        public override Script Create()
        {
            var script = new Script(defaultModules);
            Logger.Log("Create Script " + count++);

            return script;
        }

        /// <summary>
        /// Values are read before Clear and written back after it. A built-in that the script
        /// replaced keeps its replacement, and every key the script added is dropped.
        /// </summary>
        public override bool Return(Script script)
        {
            for (int i = 0; i < defaultKeys.Length; i++)
            {
                defaultValues[i] = script.Globals[defaultKeys[i]];
            }
            script.Globals.Clear();
            for (int i = 0; i < defaultKeys.Length; i++)
            {
                script.Globals[defaultKeys[i]] = defaultValues[i];
            }

            // Modules loaded through package.loaded are trimmed the same way, so a reused script
            // does not keep modules loaded by earlier code.
            Table loaded = script.Globals.Get("package").Table.Get("loaded").Table;
            for (int i = 0; i < defaultLoadedModuleKeys.Length; i++)
            {
                defaultLoadedModules[i] = loaded[defaultLoadedModuleKeys[i]];
            }
            loaded.Clear();
            for (int i = 0; i < defaultLoadedModuleKeys.Length; i++)
            {
                loaded[defaultLoadedModuleKeys[i]] = defaultLoadedModules[i];
            }

            return true;
        }
    }
}
