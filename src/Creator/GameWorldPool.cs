/*
 * Keeps named pools of reusable GameObjects under one persistent root object. InitPool registers a
 * GameObjectPool per name. GetObjectFromPool can create that pool on demand and then hands out the
 * next available instance. Returning an object relies on the PoolObject component attached to each
 * pooled instance: its poolName selects the pool to give it back to. ClearPool destroys every
 * pool's root object and forgets all names, so later requests start from empty pools.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Creator
{
    /// <summary>
    /// 用於池化物件的元件，同時也保存物件在池子中的名
    /// </summary>
    public class PoolObject : MonoBehaviour
    {
        /// <summary>
        /// 該物件所屬於池子名稱
        /// </summary>
        public string poolName;
        /// <summary>
        /// 紀錄該物件是否有被進入到池子中
        /// </summary>
        public bool isPooled;
    }

    /// <summary>
    /// 改寫自Unity官方的Example
    /// https://github.com/Unity-Technologies/Procedural-Examples/blob/master/Assets/Scripts/ObjectPool.cs
    /// 
    /// 可用於儲存池子物件，池子物件會儲存在一個GameObject之下
    /// 我另外創建GameObject是想讓各個Scene之間的池子物件可以被共用 (我是如此想的)
    /// 所以Scene之間的切換不會把該GameObject刪掉
    /// 不管是要拿池子裡的物件，還是把物件放回池子裡，記得呼叫有PoolObject的GameObject
    /// 這個GameObject就表示它是由池子API生成的
    /// </summary>
    public class GameWorldPool
    {
        /// <summary>
        /// 全部物件池子的根部，以便從Unity的hierarchy中觀察該物件池子狀況
        /// </summary>
        private GameObject root;
        /// <summary>
        /// 存放所有物件池的池子，以池子名來區分每一個池子所有的GameObject
        /// </summary>
        private Dictionary<string, GameObjectPool> poolDict = new Dictionary<string, GameObjectPool>();

        /// <summary>
        /// 初始化池子API時創建根部的位置
        /// </summary>
        public GameWorldPool()
        {
            root = new GameObject("GameWoeldPool");
            root.AddComponent<Components.DontDestroyOnLoad>();
        }

        /// <summary>
        /// 初始化一個池子
        /// </summary>
        /// <param name="poolName">池子名稱</param>
        /// <param name="prefab">要放入池子的物件</param>
        /// <param name="size">池子最初始容量</param>
        /// <param name="type">池子的膨脹方式</param>
        public void InitPool(string poolName, GameObject prefab, int size, PoolInflationType type = PoolInflationType.DOUBLE)
        {
            // Registering a name that already exists is ignored. The first prefab, size and
            // inflation type given for a name win, and later calls cannot resize or replace that
            // pool.
            if (poolDict.ContainsKey(poolName))
            {
                return;
            }

            poolDict[poolName] = new GameObjectPool(poolName, prefab, root, size, type);
        }

        /// <summary>
        /// 從池子裡拿一個空閒的物件。
        /// 拿出來的物件開關會取決於autoActive
        /// </summary>
        /// <param name="poolName">池子名稱</param>
        /// <param name="prefab">要放入池子的物件</param>
        /// <param name="autoActive">拿出來後是直接啟動物件或需要另外外自啟動</param>
        /// <param name="autoCreateSize">池子尚無此池名時會自動以池子名稱和Prefab創建一個池子，以給定的值做為初始大小</param>
        /// <returns></returns>
        public GameObject GetObjectFromPool(string poolName, GameObject prefab, bool autoActive = true, int autoCreateSize = 0)
        {
            GameObject go = null;
            //在池子中找不到池子名稱而且autoCreateSize大於0，就會以這個初始值先創建池子，再拿來使用
            if (!poolDict.ContainsKey(poolName) && autoCreateSize > 0)
            {
                InitPool(poolName, prefab, autoCreateSize, PoolInflationType.INCREMENT);
            }

            if (poolDict.ContainsKey(poolName))
            {
                go = poolDict[poolName].NextAvailableObject(autoActive);
            }

            return go;
        }

        /// <summary>
        /// 把GameObject重新放回池子裡
        /// 因為Lifetime#ReleaseInDuration這個API會重用之前的PoolObject，
        /// 所以可以不用再緩存目前的poolName
        /// </summary>
        /// <param name="go">要放回池子的物件</param>
        public void ReturnObjectToPool(GameObject go)
        {
            // Objects without PoolObject, or whose poolName no longer has a pool (for instance
            // after ClearPool), are left as they are rather than destroyed.
            PoolObject po = go.GetComponent<PoolObject>();
            if (po == null)
            {
                return;
            }

            GameObjectPool pool = null;
            if (poolDict.TryGetValue(po.poolName, out pool))
            {
                pool.ReturnObjectToPool(po);
            }
        }

        public void ReturnTransformToPool(Transform t)
        {
            if (t == null)
                return;

            // The object is deactivated and detached before it is handed back, so it leaves its
            // current parent. Passing false to SetParent keeps the local transform values instead
            // of recomputing a world placement.
            t.gameObject.SetActive(false);
            t.SetParent(null, false);
            ReturnObjectToPool(t.gameObject);
        }

        /// <summary>
        /// 清空池子
        /// </summary>
        public void ClearPool()
        {
            foreach (var data in poolDict)
            {
                // Only each pool's rootObj is destroyed. After the dictionary is emptied, an
                // autoCreateSize request rebuilds its pool from scratch.
                Object.Destroy(data.Value.rootObj);
            }
            poolDict.Clear();
        }
    }
}
