/*
 * Resource loading contract for Unity objects, raw bytes and scenes by path. It also covers
 * unloading, existence checks, and a Reset that takes a coroutine runner and a list of Type
 * values. The chained variant adds a settable Successor of its own type, so providers can be
 * linked one after another.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.Resource
{
    public interface IChainedResourceProvider : IResourceProvider
    {
        IChainedResourceProvider Successor { get; set; }
    }
    public interface IResourceProvider
    {
        T Load<T>(string path) where T : UnityEngine.Object;

        Task<T> LoadAsync<T>(string path) where T : UnityEngine.Object;
        byte[] LoadBytes(string path);
        void Unload();
        void Unload(string assetPath);

        string[] GetAllBundleReferenceCount();

        Task<bool> LoadSceneAsync(string path);

        void Reset(ICoroutineRunner runner, params Type[] dontCatchType);

        bool CheckHasResource(string path);
    }
}
