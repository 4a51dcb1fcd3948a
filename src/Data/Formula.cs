/*
 * Evaluates an arithmetic expression as Lua through MoonSharp, with only the Math core module
 * loaded, by running "return <Expression>". Calls without variables use one static script shared
 * by every Formula. Calls that pass variables lazily create a per-instance script and write each
 * name into its globals before running.
 */
using MoonSharp.Interpreter;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Fenratro.Utility;

namespace Fenratro.Data
{
    public class Formula
    {
        private const CoreModules module = CoreModules.Math;
        private static Script _sharedScript = new Script(module);
        public static Script SharedScript => _sharedScript;

        /// <summary>
        /// Created on the first call that passes variables. Its globals keep values from earlier
        /// calls, so a name left out of a later call still holds its previous value.
        /// </summary>
        private Script _script = null;

        public string Expression { get; set; }

        public Formula()
        {
            Expression = string.Empty;
        }

        public Formula(string expr)
        {
            Expression = expr;
        }


        public float Evaluate(params (string key, int value)[] args)
        {
            if (args.Length > 0)
            {
                if (_script == null)
                {
                    _script = new Script(module);
                }
                for (int i = 0; i < args.Length; i++)
                    _script.Globals.Set(args[i].key, DynValue.NewNumber(args[i].value));
                // CastToNumber yields null for results that are neither numbers nor numeric
                // strings, and that null becomes 0 below.
                double? res = _script.DoString($"return {Expression}").CastToNumber();

                return (float)(res ?? 0);
            }
            else
            {
                return (float)_sharedScript.DoString($"return {Expression}").Number;
            }
        }

        /// <summary>
        /// A null dictionary takes the shared script. An empty but non-null dictionary still
        /// creates and uses the per-instance script.
        /// </summary>
        public float Evaluate(Dictionary<string, int> dict = null)
        {
            if (dict != null)
            {
                if (_script == null)
                {
                    _script = new Script(module);
                }
                foreach (var item in dict)
                    _script.Globals.Set(item.Key, DynValue.NewNumber(item.Value));
                double? res = _script.DoString($"return {Expression}").CastToNumber();

                return (float)(res ?? 0);
            }
            else
            {
                return (float)_sharedScript.DoString($"return {Expression}").Number;
            }
        }
    }
}
