/*
 * Base of one loading step: StartLoading runs as a coroutine, does its work and then raises
 * OnLoadingFinish. The default only waits one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Artemis;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Manager;
using Fenratro.Utility;
using Ext = Fenratro.Utility.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;

namespace Fenratro.FSM.Main
{
    public abstract class LoadingItem
    {
        /// <summary>
        /// Always overwritten by the constructor argument.
        /// </summary>
        public float weights { get; set; } = 0.1f;
        public Action OnLoadingFinish;

        public LoadingItem(float weights) { this.weights = weights; }
        public virtual IEnumerator StartLoading() {
            yield return null;
            OnLoadingFinish?.Invoke();
        }
    }
}
