/*
 * One named pool of instances of a prefab, kept inactive under its own root object (a child of
 * the world pool's root). NextAvailableObject hands out a free instance, inflating the pool by one
 * (INCREMENT) or by its current size (DOUBLE) when none is free; ReturnObjectToPool takes one back.
 * Each instance carries a PoolObject naming this pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Creator
{
    public class GameObjectPool
    {
        public GameObject rootObj;

        private readonly string poolName;
        private readonly GameObject prefab;
        private readonly PoolInflationType inflationType;
        private readonly Stack<PoolObject> available = new Stack<PoolObject>();
        private int totalCount;

        public GameObjectPool(string poolName, GameObject prefab, GameObject rootPoolObj, int initialCount, PoolInflationType type)
        {
            this.poolName = poolName;
            this.prefab = prefab;
            inflationType = type;
            rootObj = new GameObject(poolName + "Pool");
            rootObj.transform.SetParent(rootPoolObj.transform, false);
            AddObjects(Mathf.Max(initialCount, 1));
        }

        public GameObject NextAvailableObject(bool autoActive)
        {
            if (available.Count == 0)
                AddObjects(inflationType == PoolInflationType.INCREMENT ? 1 : Mathf.Max(totalCount, 1));

            PoolObject po = available.Pop();
            po.isPooled = false;
            GameObject go = po.gameObject;
            go.transform.SetParent(null, false);
            if (autoActive)
                go.SetActive(true);
            return go;
        }

        public void ReturnObjectToPool(PoolObject po)
        {
            if (po.poolName != poolName || po.isPooled)
                return;
            GameObject go = po.gameObject;
            go.SetActive(false);
            go.transform.SetParent(rootObj.transform, false);
            po.isPooled = true;
            available.Push(po);
        }

        private void AddObjects(int number)
        {
            for (int i = 0; i < number; i++)
            {
                GameObject go = Object.Instantiate(prefab);
                go.name = prefab.name;
                PoolObject po = go.AddComponent<PoolObject>();
                po.poolName = poolName;
                totalCount++;
                ReturnObjectToPool(po);
            }
        }
    }
}
