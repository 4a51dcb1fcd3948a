/*
 * Carries the options the loading state reads: the target map, player placement, camera and time
 * handling, which reloads to force, and the cinematic to play afterwards. By default it targets
 * the configured default map, shows the loading screen and requests the Begin stage.
 */
using System;
using UnityEngine.Events;
using UnityEngine;
using Fenratro.Manager;

namespace Fenratro.FSM.Main
{
    public class LoadingEventArgs : EventArgs
    {
        public string MapId { get; set; } = GameConfig.DefaultMapId;

        public Vector3 PlayerPosition { get; set; } = Vector3.zero;

        public Vector3 PlayerForward { get; set; } = Vector3.zero;

        public LoadType LoadType { get; set; } = LoadType.Default;

        public bool IsWriteCamera { get; set; } = false;

        public bool IsNextTime { get; set; } = false;

        public TimeStage TimeStage { get; set; } = TimeStage.Begin;

        public bool IsLoadNpcAndEventCube { get; set; } = false;

        public bool IsForceLoadMap { get; set; } = false;

        public bool IsShowLoading { get; set; } = true;

        public bool IsNurturance { get; set; } = false;

        public bool IsReturnMain { get; set; } = false;

        public string CinematicId { get; set; } = "";
    }
}
