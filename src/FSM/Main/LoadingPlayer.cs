/*
 * Puts the player entity at the given position and facing, creating it when none exists. An
 * existing player whose model does not match the exterior model now set for GameConfig.Player is
 * deleted. Its model goes back to the world pool and a new entity is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Artemis;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Utility;
using Fenratro.Features;
using Fenratro.Manager;

namespace Fenratro.FSM.Main
{
    class LoadingPlayer : LoadingItem
    {
        private Vector3 playerPosition;
        private Vector3 playerForward;

        public LoadingPlayer(float weights, Vector3 playerPosition, Vector3 playerForward) : base(weights)
        {
            this.playerPosition = playerPosition;
            this.playerForward = playerForward;
        }

        public override IEnumerator StartLoading()
        {
            Entity player = Game.EntityManager.GetPlayerEntity();
            if (player == null)
            {
                Game.EntityManager.CreatePlayerEntity(playerPosition, playerForward);

            }
            else
            {
                var model = player.GetComponent<ObjectComponent>().Model;
                var modelname = Game.GameData.Exterior[GameConfig.Player].Model;
                // The match is a substring test, so a model named Hero(Clone) matches exterior
                // model Hero and is reused.
                if (!model.name.Contains(modelname))
                {
                    Game.EntityManager.DeleteEntity(player);
                    Game.WorldPool.ReturnObjectToPool(model);
                    Game.EntityManager.CreatePlayerEntity(playerPosition, playerForward);
                }
                else
                {
                    // Only a reused model is moved here, and localPosition is relative to its
                    // parent.
                    model.transform.localPosition = playerPosition;
                    model.transform.forward = playerForward;
                }
            }
            yield return null;
            OnLoadingFinish?.Invoke();
        }
    }
}
