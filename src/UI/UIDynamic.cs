/*
 * Wraps the Animator on the same object so that UI state changes are sent as triggers, bools,
 * integers or state plays. Each call is ignored when the animator, its controller or the parameter
 * name is missing. Triggers are exclusive: setting one first resets every known trigger. A press
 * locks out the unhighlight until the next highlight.
 */
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenratro.UI
{
    public class UIDynamic : UIBehaviour
    {
        /// <summary>
        /// The triggers cleared before each SetTrigger. Defaults to the shared list of state names
        /// from GameConfig.
        /// </summary>
        [SerializeField] string[] defaultTriggerNames = _default;

        private Animator animator;
        private string[] triggerNames;

        private bool isLock = false;
        public bool isEnable = true;

        private static string[] _default = new string[]
        {
            GameConfig.Highlighted, GameConfig.UnHighlighted,
            GameConfig.Pressed, GameConfig.Normal, GameConfig.Disabled,
            GameConfig.Show, GameConfig.Close
        };

        public void SetTrigger(string parameter)
        {
            if (!isEnable) return;

            // The trigger list is taken from the serialized field on first use.
            if (triggerNames == null) triggerNames = defaultTriggerNames;

            if (IsLoseSomething(parameter)) return;

            // Clearing every known trigger first keeps an earlier, still-pending trigger from
            // firing after the new one.
            for (int i = 0; i < triggerNames.Length; i++)
                animator.ResetTrigger(triggerNames[i]);

            animator.SetTrigger(parameter);
        }

        public void SetBool(string parameter, bool value)
        {
            if (IsLoseSomething(parameter)) return;

            animator.SetBool(parameter, value);
        }

        public void SetInteger(string parameter, int value)
        {
            if (IsLoseSomething(parameter)) return;

            animator.SetInteger(parameter, value);
        }

        public void Play(string parameter)
        {
            if (IsLoseSomething(parameter)) return;
            animator.Play(parameter);
        }

        /// <summary>
        /// Returns true when the call must be skipped. It also caches the Animator on first use.
        /// </summary>
        private bool IsLoseSomething(string parameters)
        {
            if (animator == null) animator = GetComponent<Animator>();
            if ((animator == null || !animator.isActiveAndEnabled || animator.runtimeAnimatorController == null) || parameters.IsNullOrEmpty())
                return true;
            else return false;
        }

        public virtual void OnHighlighted()
        {
            isLock = false;
            SetTrigger(GameConfig.Highlighted);
        }

        public virtual void OnUnHighlighted()
        {
            // While pressed, the unhighlight is skipped, either through the lock or while layer 0
            // is still in the Pressed state.
            if (isLock) return;
            if(animator != null)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName(GameConfig.Pressed)) return;
            }

            SetTrigger(GameConfig.UnHighlighted);
        }

        public virtual void OnPressed()
        {
            if (isLock) return;
            isLock = true;
            SetTrigger(GameConfig.Pressed);
        }

        public virtual void OnNormal()
        {
            SetTrigger(GameConfig.Normal);
        }

        public virtual void OnDisabled()
        {
            SetTrigger(GameConfig.Disabled);
        }


        /// <summary>
        /// Returns -1 when the animator or the parameter is unavailable.
        /// </summary>
        public int GetInteger(string parameter) => IsLoseSomething(parameter) ? -1 : animator.GetInteger(parameter);

        public bool IsName(string stateName) => !IsLoseSomething(stateName) && animator.GetCurrentAnimatorStateInfo(0).IsName(stateName);
    }
}
