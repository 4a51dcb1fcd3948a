/*
 * Shows a 3D model view. The Show3DModel property instantiates the prefab on first access and
 * caches its component. OnEnable goes through the property, so it may create the model, while
 * OnDisable reads the field and only hides a model that already exists. UpdateWidget shows the
 * widget and points the camera at the given id.
 */
using Fenratro.Components;
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGOverview : UIWidget
    {
        [SerializeField] private GameObject prefab = null;

        private Show3DModel show3DModel;

        public Show3DModel Show3DModel
        {
            get
            {
                if (show3DModel == null)
                {
                    show3DModel = prefab.Instantiate().GetComponent<Show3DModel>();
                }
                return show3DModel;
            }
        }

        /// <summary>
        /// Left empty, so the base Awake does not run for this widget.
        /// </summary>
        protected override void Awake()
        {
        }

        protected override void OnEnable()
        {
            if (Show3DModel != null)
                Show3DModel.gameObject.SetActive(true);
        }

        protected override void OnDisable()
        {
            if (show3DModel != null)
                show3DModel.gameObject.SetActive(false);
        }

        public void UpdateWidget(string id)
        {
            Show();
            Show3DModel.SetCameraTarget(id);
        }
    }
}
