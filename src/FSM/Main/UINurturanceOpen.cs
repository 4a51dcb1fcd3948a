/*
 * On entry, stores a random nurturance idle id in GameData and hides the player model; leaving the
 * state does nothing.
 */
using Fenratro.Data;
using Fenratro.Utility;

namespace Fenratro.FSM.Main
{
    public class UINurturanceOpen : MainState
    {
        protected override void OnEnable()
        {
            RandomNurturanceIdle();
            // InGame shows the model again when the map is not the nurturance map.
            var model = Game.EntityManager.GetPlayerEntity().GetBaseComponent<Features.ObjectComponent>().Model;
            if (model != null)
                model.SetActive(false);
        }

        private void RandomNurturanceIdle()
        {
            GameData.NurturanceIdleId = NurturanceIdle.Random();
        }

        protected override void OnDisable()
        {
        }

    }
}
