/*
 * Base for weapon on/off actions. It splits the target id string on commas, sets the avatar flag
 * on each entity it finds, then lets the subclass write the flag to exterior data.
 */
using Artemis;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Features.Wearing;
using Fenratro.Flow;
using Fenratro.UI;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    public abstract class WeaponActiveAction : GameAction
    {
        [InputField("開/關 (打勾是開)")]
        public bool isActive;

        protected abstract string GetId();

        protected abstract void WriteToExterior(Entity owner);

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            // Entries are trimmed, so "a, b" yields the ids "a" and "b".
            string[] ids = GetId().Trim().Split(',');

            if (ids == null)
                return false;

            for (int i = 0; i < ids.Length; i++)
            {
                var ntt = GetEntity(ids[i].Trim());

                // An unknown id is logged and skipped. The remaining ids are still processed, and
                // the action still returns true.
                if (ntt == null)
                {
                    Logger.Log($"沒有ID: {ids[i]}的角色, 沒辦法[開關武器]", Logger.LogLevel.ERROR);

                    continue;
                }

                // Entities without an AvatarComponent still reach WriteToExterior.
                var avatar = ntt?.GetComponent<AvatarComponent>();
                if (avatar != null)
                    avatar.IsActive = isActive;
                WriteToExterior(ntt);
            }
            return true;
        }

        public override string ToString()
        {
            return $"{GetId()} {(isActive ? "打開武器" : "關閉武器")}";
        }
    }
}
