/*
 * Extension methods the game calls on strings, lists, game objects and transforms, from every
 * namespace of the game.
 */
using System;
using System.Collections.Generic;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro
{
    /// <summary>
    /// Mostly thin wrappers that let Unity, string and StringTool calls be written as extension
    /// calls. The collection helpers treat a null list as empty, so Random on a null or empty list
    /// returns default instead of throwing. The transform helpers are Traversal, which visits
    /// descendants depth first, and LookAtHorizontal, which turns an object about the vertical axis
    /// only.
    /// </summary>
    public static class CommonExtensions
    {
        #region string
        public static bool IsNullOrEmpty(this string str) => string.IsNullOrEmpty(str);

        public static string ParametersFormat(this string format, params object[] args) => string.Format(format, args);

        public static string ParseName(this string text) => StringTool.ParseName(text);

        public static string Replace(this string text, bool isInGame) => StringTool.Replace(text, isInGame);

        /// <summary>
        /// Arguments are appended straight after the message without a separator: "hp" with 3 and 4
        /// logs "hp3, 4", and any {0} placeholders stay unfilled.
        /// </summary>
        public static void Log(this string message, params object[] args)
            => Debug.Log(args.Length == 0 ? message : message + string.Join(", ", args));
        #endregion

        #region collections
        public static bool HasData<T>(this ICollection<T> list) => list != null && list.Count > 0;

        /// <summary>
        /// 隨機取一個元素, 空的時候為 default
        /// </summary>
        public static T Random<T>(this IList<T> list)
            => list.HasData() ? list[UnityEngine.Random.Range(0, list.Count)] : default(T);
        #endregion

        #region GameObject / Transform
        public static T AddComponentIfNotExist<T>(this GameObject go, bool inChildren = false) where T : Component
        {
            // GetComponentInChildren also checks the object itself, so with inChildren a match on
            // a child is returned and nothing is added.
            T component = inChildren ? go.GetComponentInChildren<T>() : go.GetComponent<T>();
            // Unity's != treats a destroyed component as null, so in that case a new one is added.
            return component != null ? component : go.AddComponent<T>();
        }

        /// <summary>
        /// 複製一份 (Object.Instantiate)
        /// </summary>
        public static T Instantiate<T>(this T original) where T : UnityEngine.Object => UnityEngine.Object.Instantiate(original);

        public static void DestoryImmediate(this GameObject go) => UnityEngine.Object.DestroyImmediate(go);

        /// <summary>
        /// 刪除 (Object.Destroy)
        /// </summary>
        public static void Destroy(this UnityEngine.Object obj) => UnityEngine.Object.Destroy(obj);

        /// <summary>
        /// 放到地面上
        /// </summary>
        public static void OnTerrain(this GameObject go, Vector3 position)
        {
            // The given position is replaced by the terrain point that
            // GameObjectOnTerrain.GetTerrainPoint returns for it.
            go.transform.position = GameObjectOnTerrain.GetTerrainPoint(position);
        }

        /// <summary>
        /// 依序走訪所有子孫節點 (不含自身)
        /// </summary>
        public static void Traversal(this Transform transform, Action<Transform> action)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                action(child);
                // Pre-order: each child is visited before its own descendants. For A with children
                // B (holding C) and D, the action sees B, C, D.
                child.Traversal(action);
            }
        }

        /// <summary>
        /// 只在水平面上轉向目標
        /// </summary>
        public static void LookAtHorizontal(this Transform transform, Vector3 target)
        {
            // Setting the target's height to this object's own height removes any pitch, so LookAt
            // only turns it horizontally.
            target.y = transform.position.y;
            // A target straight above or below gives no horizontal direction, so the rotation is
            // left as it is.
            if (target != transform.position)
                transform.LookAt(target);
        }
        #endregion
    }
}
