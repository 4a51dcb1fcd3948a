/*
 * AssetBundle loading by name, synchronous or asynchronous, and unloading, where
 * unloadAllLoadedObjects defaults to true. It also offers a path-to-bundle-name lookup and a
 * string array from GetAllBundleReferenceCount.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.Resource
{
    public interface IBundleManager
    {
        AssetBundle LoadBundle(string bundleName);
        Task<AssetBundle> LoadBundleAsync(string bundleName);

        void UnloadBundle(string bundleName, bool unloadAllLoadedObjects = true);

        string GetBundleName(string path);

        string[] GetAllBundleReferenceCount();

        void UnloadALL();
    }
}
