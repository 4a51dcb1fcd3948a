/*
 * Node graph contract. It holds a single Output, and named or typed variables that can be set,
 * read, or created on demand as inputs. It also declares event registration and a table from names
 * to Unity objects.
 */
using System.Collections.Generic;

namespace Fenratro.Flow
{
    public interface INodeGraph
    {
        IOutput Output { get; set; }

        void SetVariable(string name, object value);

        T GetVariable<T>();

        T GetVariable<T>(string name);

        object GetVariable(string name);

        IInput AddVariableIfNotFound<T>();

        IInput AddVariableIfNotFound<T>(string name);

        void RegisterEvent();

        void UnregisterEvent();

        Dictionary<string, UnityEngine.Object> ObjectReference { get; }
    }
}
