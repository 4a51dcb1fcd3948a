using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Resource;
using Fenratro.Utility;
using Ninject;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// UI管理者。
    /// 此類別管理所有UI。
    /// 讓各個Form向前後推移，並管理他們生命週期。
    /// 也管理全螢幕的小特效。
    /// </summary>
    public class UIManager : IInitializable
    {
        private Dictionary<Type, UIForm> dictionary = new Dictionary<Type, UIForm>();

        [Inject] // 資源管理
        public IResourceProvider Resource { private get; set; }

        public Canvas Canvas { get; private set; }

        public Canvas Canvas3D { get; private set; }

        public UnityEngine.EventSystems.EventSystem EventSystem { get; private set; }

        // 同時永遠存在的UI。
        private Type[] residentUI = new Type[] { typeof(UIDate), typeof(UIQuest) };

        public TouchController TouchController { get; private set; }

        public Transform Back { get; private set; }

        public Transform Middle { get; private set; }

        public Transform Front { get; private set; }

        private UIPromptMessage prompt_message = null;

        private UISpeechBubble speech_bubble = null;

        /// <summary>
        /// 初始化UI容器。
        /// 由子容器Game在啟動時初始化。
        /// </summary>
        public void Initialize()
        {
            // 實例化Canvas
            string path = "UI/Canvas";
            var prefab = Resource.Load<GameObject>(path);
            if (prefab == null)
            {
                Logger.Log(string.Format("找不到路徑: {0} 的prefab", path), Logger.LogLevel.ERROR, "white");
                return;
            }
            var canvasGameObject = prefab.Instantiate();
            // 實例化3DCanvas
            path = "UI/Canvas3D";
            prefab = Resource.Load<GameObject>(path);
            if (prefab == null)
            {
                Logger.Log(string.Format("找不到路徑: {0} 的prefab", path), Logger.LogLevel.ERROR, "white");
                return;
            }
            var canvas3DGameObject = prefab.Instantiate();
            // 實例化EventSystem
            path = "UI/EventSystem";
            prefab = Resource.Load<GameObject>(path);

            if (prefab == null)
            {
                Logger.Log(string.Format("找不到路徑: {0} 的prefab", path), Logger.LogLevel.ERROR, "white");
                return;
            }
            var eventSystemObject = prefab.Instantiate();

            Canvas = canvasGameObject.GetComponent<Canvas>();
            Canvas3D = canvas3DGameObject.GetComponent<Canvas>();
            EventSystem = eventSystemObject.GetComponent<UnityEngine.EventSystems.EventSystem>();

            TouchController = canvasGameObject.GetComponentInChildren<TouchController>();

            Back = Canvas.transform.GetChild(0);
            Middle = Canvas.transform.GetChild(1);
            Front = Canvas.transform.GetChild(2);
        }

        /// <summary>
        /// 將transform綁定在Depth上。
        /// </summary>
        /// <param name="t"></param>
        /// <param name="depth"></param>
        public void SetParent(Transform t, UIForm.Depth depth)
        {
            switch (depth)
            {
                case UIForm.Depth.Back:
                    t.SetParent(Back, false);
                    t.localScale = Vector3.one;
                    break;

                case UIForm.Depth.Middle:
                    t.SetParent(Middle, false);
                    t.localScale = Vector3.one;
                    break;

                case UIForm.Depth.Front:
                    t.SetParent(Front, false);
                    t.localScale = Vector3.one;
                    break;

                case UIForm.Depth.World:
                    t.SetParent(Canvas3D.transform, false);
                    t.localScale = Vector3.one / 100;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 添加Form至UI管裡查理。
        /// </summary>
        /// <param name="form"></param>
        internal void Add(UIForm form)
        {
            lock (dictionary)
            {
                // 已經存在值不為null。
                if (dictionary.ContainsKey(form.GetType()) && dictionary[form.GetType()] != null)
                {
#if DEBUG
                    UnityEngine.Debug.LogWarningFormat("他已經存在: {0}", form.GetType());
#endif
                    return;
                }
                // 不管有存在值是null或不存在新增。
                if (dictionary.ContainsKey(form.GetType()))
                {
                    dictionary[form.GetType()] = form;
                }
                else
                {
                    dictionary.Add(form.GetType(), form);
                }
            }
        }

        /// <summary>
        /// 移除Form。
        /// </summary>
        /// <param name="form"></param>
        internal void Remove(UIForm form)
        {
            lock (dictionary)
            {
                dictionary.Remove(form.GetType());
            }
        }

        /// <summary>
        /// 透過Type取得UIForm。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Get<T>() where T : UIForm => Get(typeof(T)) as T;

        public UIForm Get(Type type)
        {
            if (dictionary.ContainsKey(type))
            {
                return dictionary[type];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 打開UIForm。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Open<T>() where T : UIForm => Open(typeof(T)) as T;

        public UIForm Open(Type type)
        {
            if (!GameConfig.IsLoadUI) return null;

            // Key存在顯示
            if (dictionary.ContainsKey(type) && dictionary[type] != null)
            {
                dictionary[type].transform.SetAsLastSibling();
                dictionary[type].Show();
                return dictionary[type];
            }

            // 根據名字實例化
            var prefab = Resource.Load<GameObject>($"UI/{"UIFrom"}/{type.Name}.prefab");
            // 如果有上Form，實例化
            if (prefab == false) return null;
            var gameObject = UnityEngine.Object.Instantiate(prefab);
            // 綁定Form
            var uiForm = gameObject.GetComponent<UIForm>();
            if (uiForm == false) return null;
            SetParent(uiForm.transform, uiForm.depth);
            uiForm.transform.SetAsLastSibling();
            uiForm.Show();
            return uiForm;
        }

        public void HideAll()
        {
            HideResidentUI();
            Hide<UINurturance>();
        }

        public void Close<T>() where T : UIForm
        {
            Type type = typeof(T);
            if (dictionary.ContainsKey(type) && dictionary[type] != null)
            {
                dictionary[type].Close();
                dictionary[type] = null;
            }
        }

        /// <summary>
        /// 隱藏UIForm。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void Hide<T>() where T : UIForm
        {
            Hide(typeof(T));
        }

        public void Hide(Type type)
        {
            if (dictionary.ContainsKey(type) && dictionary[type] != null)
            {
                dictionary[type].Hide();
            }
        }

        /// <summary>
        /// 開啟訊息視窗
        /// </summary>
        public void OpenMessageWindow(string message, Action<bool> onResult = null, bool isSingleBtn = false) {
            var window = Open<UIMessageWindow>();
            window.OnResult += onResult;
            window.IsSingleBtn = isSingleBtn;
            window.OpenWindow(message);
        }

        /// <summary>
        /// 打開常在的UI。
        /// </summary>
        public void OpenResidentUI()
        {
            for (int i = 0; i < residentUI.Length; i++)
            {
                Open(residentUI[i]);
            }
        }
        public void HideResidentUI()
        {
            for (int i = 0; i < residentUI.Length; i++)
            {
                Hide(residentUI[i]);
            }
        }

        /// <summary>
        /// 添加提示訊息
        /// </summary>
        /// <param name="text"></param>
        /// <param name="type"></param>
        public void AddMessage(string text, UIPromptMessage.PromptType type)
        {
            if (prompt_message == null) prompt_message = Open<UIPromptMessage>();
            prompt_message.AddPromptMessage(text, type);
        }

        /// <summary>
        /// 開啟或關閉頭上對話框
        /// </summary>
        /// <param name="_target">跟隨物件</param>
        /// <param name="_height">高度修正</param>
        /// <param name="_isShow"></param>
        public void SetSpeechBubble(Transform _target, float _height, bool _isShow)
        {
            if (speech_bubble == null)
            {
                speech_bubble = Open<UISpeechBubble>();
                speech_bubble.transform.SetSiblingIndex(1);
            }
            speech_bubble.SetSpeechBubble(_target, _height, _isShow);
        }

        /// <summary>
        /// 世界到螢幕座標轉換
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Vector3 WorldToUIPosition(Vector3 position)
        {
            RectTransform canvasRect = Game.UI.Canvas.GetComponent<RectTransform>();
            Vector2 screenPos = Game.MainCamera.Camera.WorldToScreenPoint(position);
            Vector2 viewportPos = new Vector2(screenPos.x, screenPos.y);
            return new Vector3(viewportPos.x, viewportPos.y, 0);
        }
    }
}
