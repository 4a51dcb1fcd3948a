/*
 * Sets up a two-unit preview stage for the animation effect editor and routes effect, hit and move
 * events to those units. Start hooks three post-process events, builds an attacker and a defender
 * model on grid cells, turns them to face each other and opens the editor UI. The handlers then
 * send every effect to the defender, mark the defender hurt on a hit, and move the unit named in a
 * move event relative to the defender. The editor UI can move either unit later through
 * SetAttackerPos and SetDefenderPos, and can place a marker where an effect node would attach.
 */
using Fenratro.Battle;
using Fenratro.Events;
using Fenratro.UI;
using Fenratro.Utility;
using UnityEngine;


namespace Fenratro.Animation
{
    /// <summary>
    /// Scene component for the editor stage. Grid and EffectPoint must be assigned in the scene
    /// before the code that uses them runs.
    /// </summary>
    public class AnimEffectEditorInfo : MonoBehaviour
    {
        /// <summary>
        /// Indexed by integer cell position in _setPosition, and used to find the cells in front of
        /// or behind the target.
        /// </summary>
        public WuxiaBattleGrid Grid;

        /// <summary>
        /// The three hidden attacker fields are written through ref by CreateModel; the controller
        /// and unit are components added to the model itself.
        /// </summary>
        [HideInInspector]
        public GameObject AttackerModel;
        [HideInInspector]
        public Actor.UnitActorController AttackerController;
        [HideInInspector]
        public WuxiaUnit AttackerUnit;

        [HideInInspector]
        public GameObject DefenderModel;
        [HideInInspector]
        public Actor.UnitActorController DefenderController;
        [HideInInspector]
        public WuxiaUnit DefenderUnit;


        /// <summary>
        /// Keys looked up in CharacterExterior data to build the prefab path; each also becomes the
        /// name of its spawned object.
        /// </summary>
        public string AttackerModelName = "in0101";
        public string DefenderModelName = "in0102";

        /// <summary>
        /// Grid indices. With the defaults the attacker stands on cell 30 and the defender on cell
        /// 31.
        /// </summary>
        public int AttackerPos = 30;
        public int DefenderPos = 31;
        /// <summary>
        /// Preview marker that EffectPointPosition shows and moves, and HideEffectPoint hides
        /// again.
        /// </summary>
        public GameObject EffectPoint;
        public GameObject HitPoint;

        private void Start()
        {
            // These subscriptions must match the removals in OnDestroy, so that a destroyed stage
            // no longer receives event callbacks.
            Game.Event.EffectHandler.EffectPostProcess += OnEffectPostProcess;
            Game.Event.BattleHitEventHander.BattleHitPostProcess += OnHitPostProcess;
            Game.Event.BattleMoveEventHander.BattleMovePostProcess += OnMovePostProcess;

            // Each call writes into the caller's fields through ref, so one helper fills both the
            // attacker set and the defender set.
            CreateModel(ref AttackerModel, ref AttackerController, ref AttackerUnit, AttackerModelName, AttackerPos);
            CreateModel(ref DefenderModel, ref DefenderController, ref DefenderUnit, DefenderModelName, DefenderPos);
            // Runs after both models exist; _lookAt returns early if either unit is still null.
            _lookAt();

            Game.UI.Open<UIAnimEffectEditor>();
        }

        private void OnDestroy()
        {
            // Removes the same three handlers that Start added.
            Game.Event.EffectHandler.EffectPostProcess -= OnEffectPostProcess;
            Game.Event.BattleHitEventHander.BattleHitPostProcess -= OnHitPostProcess;
            Game.Event.BattleMoveEventHander.BattleMovePostProcess -= OnMovePostProcess;
        }

        void OnEffectPostProcess(EffectEventArgs e)
        {
            // Replaces whatever target list the event carried with a new list holding only the
            // defender's object, so every effect on the stage aims at the defender.
            e.Target = new System.Collections.Generic.List<GameObject>();
            e.Target.Add(DefenderController.gameObject);
        }

        public void EffectPointPosition(EffectEventNode node)
        {
            // Where EffectEventHandler puts the effect: on the attacker that plays the track, or on the target,
            // at the link point under that model (the model itself where it holds no such child).
            Transform model = (node.isOnTarget ? DefenderModel : AttackerModel).transform;
            // Transform.Find returns null when the child is missing, so the ?? falls back to the
            // model itself.
            Transform attach = model.Find(node.relativePath) ?? model;
            EffectPoint.SetActive(true);
            // node.position is an offset in the attach point's local frame. With the attach point
            // at (0,1,0), turned 90° about Y, an offset of (1,0,0) rotates to (0,0,-1) and the
            // marker lands at (0,1,-1).
            EffectPoint.transform.position = attach.position + attach.rotation * node.position;
            // The node's Euler rotation is applied after the attach point's rotation, so it is
            // relative to that bone.
            EffectPoint.transform.rotation = attach.rotation * Quaternion.Euler(node.rotation);
            EffectPoint.transform.localScale = node.scale;
        }

        public void HideEffectPoint()
        {
            EffectPoint.SetActive(false);
        }

        public void OnHitPostProcess(bool isLastNode)
        {
            // Marks the defender hurt on every hit, whether or not isLastNode is set.
            DefenderController.Hurt = true;
        }

        public void OnMovePostProcess(BattlMoveEventArgs e)
        {
            // Events from an object that has no WuxiaUnit are ignored. The target is always the
            // defender.
            var mover = e.Mover.GetComponent<WuxiaUnit>();
            var target = DefenderController.GetComponent<WuxiaUnit>();
            if (mover == null)
                return;

            WuxiaCell faceCell = null;
            WuxiaCell moveCell = null;

            // Self returns the mover to OriginCell. TargetFront and TargetBack ask the grid for a
            // cell relative to the mover's current cell and the defender's cell. Any other value
            // leaves moveCell null.
            switch (e.Move)
            {
                case BattleMoveEventNode.MoveTo.Self:
                    moveCell = mover.OriginCell;
                    break;
                case BattleMoveEventNode.MoveTo.TargetFront:
                    moveCell = Grid.FindTargetFrontCell(mover.Cell, target.Cell);
                    break;
                case BattleMoveEventNode.MoveTo.TargetBack:
                    moveCell = Grid.FindTargetBackCell(mover.Cell, target.Cell);
                    break;
            }

            // Not faces OriginCell, End faces the destination cell, and Target faces the
            // defender's cell. Any other value leaves faceCell null.
            switch (e.Face)
            {
                case BattleMoveEventNode.FaceTo.Not:
                    faceCell = mover.OriginCell;
                    break;
                case BattleMoveEventNode.FaceTo.End:
                    faceCell = moveCell;
                    break;
                case BattleMoveEventNode.FaceTo.Target:
                    faceCell = target.Cell;
                    break;
            }

            mover.SkillMove(faceCell, moveCell, e.MoveTime);
        }

        public void CreateModel(ref GameObject Model, ref Actor.UnitActorController controller, ref WuxiaUnit unit, string modelName, int position)
        {
            // Destroys the previous model right away, so it is gone before the new one is placed.
            if (Model != null)
            {
                DestroyImmediate(Model);
            }

            var exterior = Game.Data.Get<Data.CharacterExterior>(modelName);
            // The model path is formatted from the exterior's gender and size together with the
            // model name.
            string path = string.Format(GameConfig.ModelPath, exterior.Gender, exterior.Size, modelName);
            var prefab = Game.Resource.Load<GameObject>(path);
            // If the prefab cannot be loaded, the method logs an error and returns without
            // assigning the ref outputs.
            if (prefab == null)
            {
                Logger.Log(string.Format("找不到路徑: {0} 的prefab", path), level: Logger.LogLevel.ERROR);
                return;
            }
            GameObject model = prefab.Instantiate();
            model.name = modelName;
            controller = model.AddComponent<Actor.UnitActorController>();
            unit = model.AddComponent<Battle.WuxiaUnit>();
            Model = model;
            // Places the unit only after Model has been assigned.
            _setPosition(unit, position);
        }

        public void SetAttackerPos(int idx)
        {
            // Stores the new index so that it persists, moves the unit there, then turns both
            // units to face each other again.
            AttackerPos = idx;
            _setPosition(AttackerUnit, AttackerPos);
            _lookAt();
        }

        public void SetDefenderPos(int idx)
        {
            // Same steps as SetAttackerPos, applied to the defender.
            DefenderPos = idx;
            _setPosition(DefenderUnit, DefenderPos);
            _lookAt();
        }

        void _lookAt()
        {
            if (AttackerUnit == null || DefenderUnit == null)
                return;
            AttackerUnit.transform.LookAt(DefenderUnit.transform);
            DefenderUnit.transform.LookAt(AttackerUnit.transform);
        }

        void _setPosition(WuxiaUnit unit, int position)
        {
            // The unit gets both the logical cell and that cell's world position.
            var cell = Grid[position];
            unit.Cell = cell;
            unit.transform.position = cell.transform.position;
        }
    }
}
