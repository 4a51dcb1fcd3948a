/*
 * Read-only view of a script record: its id, code, argument list and buffer order.
 */
using System.Collections.Generic;

namespace Fenratro.Data
{
    public interface ILuaScript
    {
        string Id { get; }
        string LuaCode { get; }
        List<string> LuaArgs { get; }

        BufferOrder Order { get; }
    }
}
