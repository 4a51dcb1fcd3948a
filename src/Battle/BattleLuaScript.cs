/*
 * A battle Lua script named by ID: its code is read from Config/Battle/Lua/{Id}.txt through the
 * script loader that DataManager gives MoonSharp.
 */
using System.Collections.Generic;
using Fenratro.Data;
using MoonSharp.Interpreter;

namespace Fenratro.Battle
{
    public class BattleLuaScript : ILuaScript
    {
        public string Id { get; private set; }

        public string LuaCode { get; private set; }

        public List<string> LuaArgs { get; private set; } = new List<string>();

        public BufferOrder Order { get; private set; }

        public BattleLuaScript(string id, BufferOrder order = BufferOrder.Zero)
        {
            Id = id;
            Order = order;
            var loader = (MoonSharp.Interpreter.Loaders.ScriptLoaderBase)Script.DefaultOptions.ScriptLoader;
            if (loader.ScriptFileExists(id))
                LuaCode = loader.LoadFile(id, null) as string;
        }
    }
}
