/*
 * 3D view of a character beside the UI: SetCameraTarget loads the model of the character's exterior
 * (by GameConfig.ModelPath, the default model when that one is missing) under the model root, in place
 * of the one shown before, and turns the camera towards it.
 */
using Fenratro.Resource;
using UnityEngine;

namespace Fenratro.UI
{
    public class Show3DModel : MonoBehaviour
    {
        [SerializeField] private Camera camera3D;

        [SerializeField] private Transform modelRoot;

        private GameObject model;

        public void SetCameraTarget(string id)
        {
            var exterior = Game.GameData.Exterior[id];
            if (model != null && model.name == exterior.Model) return;
            if (model != null) Destroy(model);

            var prefab = Game.Resource.Load<GameObject>(string.Format(GameConfig.ModelPath, exterior.Gender, exterior.Size, exterior.Model))
                ?? Game.Resource.Load<GameObject>(GameConfig.DefaultModelPath);
            if (prefab == null) return;
            model = prefab.Instantiate();
            model.name = exterior.Model;
            model.transform.SetParent(modelRoot != null ? modelRoot : transform, false);
            model.transform.localPosition = Vector3.zero;
            if (camera3D != null)
                camera3D.transform.LookAt(model.transform);
        }
    }
}
