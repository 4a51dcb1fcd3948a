/*
 * Runs the player in free movement. On entry it caches the model's collider and rigidbody and
 * copies the tuning values from the machine. Left-stick input sets a cubic speed and a
 * camera-relative target direction, or sends FINISHED when the stick is released. Each physics
 * step turns the model toward that direction, probes for walls with two lines and moves the
 * rigidbody only when both are clear.
 */
using Fenratro.Actor;
using Fenratro.Controller;
using Fenratro.Animation;
using Fenratro.Utility;
using Newtonsoft.Json;
using System;
using System.IO;
using UnityEngine;

namespace Fenratro.FSM.Player
{
    public class Move : PlayerState
    {
        public const string MoveEffectPath = "PlayerMoveEffect";

        AnimatorEventTrack MoveEffect;
       
        /// <summary>
        /// Flat, unit-length target direction. It is reset to this component's forward on entry and
        /// then set by the left stick.
        /// </summary>
        Vector3 playerNewForward;
        Vector3 moveVector;
        float forward1stSpeedMax;
        float forward2ndSpeedMax;
        float forwardRate;
        float startRate;
        float stopRate;
        float rotateSpeed;

        float stepHeight;
        float maxDistance;
        float playerRadius;
        float playerHeight;

        [SerializeField]
        float forwardSpeed = 0f;

        LayerMask forwardMask;
        LayerMask groundMask;
        LayerMask stepMask;

        CapsuleCollider capsuleCollider;
        Rigidbody rigidbody;
        MainActorController actorController;

        GameObject model;

        bool isAddSpeed = false;

        // 自動前在Flag
        bool isAutoRun = false;
        bool playingRunStop = false;
        int temp;

        public int Value
        {
            get { return temp; }
            set { temp = value; }
        }


        protected override void OnEnable()
        {
            actorController = fsm.ActorController;
            model = fsm.ObjectComponent.Model;

            capsuleCollider = model.GetComponent<CapsuleCollider>();
            rigidbody = model.GetComponent<Rigidbody>();

            playerRadius = capsuleCollider.radius;
            playerHeight = capsuleCollider.height;

            forwardMask = fsm.forwardMask;
            groundMask = fsm.groundMask;
            stepMask = fsm.stepMask;

            #region PlayerStateMachine
            forward1stSpeedMax = fsm.forward1stSpeedMax;
            forwardRate = fsm.forwardRate;
            startRate = fsm.startRate;
            stopRate = fsm.stopRate;
            rotateSpeed = fsm.rotateSpeed;
            stepHeight = fsm.stepHeight;
            maxDistance = fsm.maxDistance;
            #endregion

            playerNewForward = transform.forward;

            isAutoRun = true;
            playingRunStop = false;

            moveVector = Vector3.zero;

            // OnDisable removes this handler, so repeated entries don't stack subscriptions.
            actorController.OnActorStateUpdate += OnStateUpdate;
        }


        protected override void OnDisable()
        {
            isAddSpeed = false;
            actorController.OnActorStateUpdate -= OnStateUpdate;

            base.OnDisable();
        }


        private void FixedUpdate()
        {
            moveVector = playerNewForward * Time.fixedDeltaTime * forwardSpeed * forwardRate;

            // Vector3.Angle is unsigned (0 to 180), so the side is taken from the dot product with
            // the model's right axis.
            float angle = Vector3.Angle(model.transform.forward, playerNewForward);

            if (Mathf.Abs(angle) > 0.001f)
            {
                // Turns a fixed fraction of the remaining angle each step: at 0.02 s and
                // rotateSpeed 20, a 90° gap turns 36° now, then 21.6° of the remaining 54°,
                // closing in without overshoot while the fraction stays below 1.
                float euler = Time.fixedDeltaTime * angle * rotateSpeed;

                float dot = Vector3.Dot(model.transform.right, playerNewForward);

                // A positive dot means the target is to the right, and a positive yaw about up
                // turns right; a target exactly behind gives a dot of 0 and turns left.
                if (dot > 0f)
                {
                    actorController.Turn = euler;
                    model.transform.Rotate(Vector3.up, euler);
                }
                else
                {
                    actorController.Turn = -euler;
                    model.transform.Rotate(Vector3.up, -euler);
                }
            }

            // The probe reaches twice the step plus one radius ahead, is raised by one radius plus
            // the step length, and starts one radius above the feet. With step 0.13 and radius 0.3
            // it reaches 0.56 ahead; when moveVector is zero its normalized form is zero too.
            Vector3 forwardVector = moveVector * 2f + moveVector.normalized * playerRadius + playerRadius * Vector3.up;
            Vector3 upVector = new Vector3(0, moveVector.magnitude, 0);
            Vector3 leftPoint = model.transform.position + playerRadius * Vector3.up;
            RaycastHit hit = new RaycastHit();
            // The two lines end one radius to either side, covering the body's left and right
            // edges.
            bool hasForward = Physics.Linecast(leftPoint, leftPoint + forwardVector + upVector - playerRadius * model.transform.right, out hit, forwardMask, QueryTriggerInteraction.Ignore);
            if (hasForward)
            {
                // Trigger colliders on forwardMask don't count as walls.
                hasForward = !hit.collider.isTrigger;
            }

            bool hasForward2 = Physics.Linecast(leftPoint, leftPoint + forwardVector + upVector + playerRadius * model.transform.right, out hit, forwardMask, QueryTriggerInteraction.Ignore); 
            if (hasForward2)
            {
                hasForward2 = !hit.collider.isTrigger;
            }

            Debug.DrawLine(leftPoint, leftPoint + forwardVector + upVector - playerRadius * model.transform.right, Color.red);
            Debug.DrawLine(leftPoint, leftPoint + forwardVector + upVector + playerRadius * model.transform.right, Color.red);


            // Any hit drops the whole step with no sliding along the wall, while the rotation
            // above still applies.
            if (!hasForward && !hasForward2)
            {
                Vector3 targetPosition = model.transform.position + moveVector;

                rigidbody.MovePosition(targetPosition);
            }
        }
        #region Input 

        internal override void OnKeyHeld(Key key)
        {
        }

        internal override void OnKeyDown(Key key)
        {
            base.OnKeyDown(key);
        }

        internal override void OnLeftAxisMove(Vector2 axis)
        {
            // 量化左搖桿
            if (axis.magnitude < 0.1f)
            {
                // A tilt under 0.1 counts as release. The state ends and forwardSpeed keeps its
                // last value.
                SendEvent(PlayerStateMachine.FINISHED);
                return;
            }
            float leftJoyMagnitude = Mathf.Clamp01(axis.magnitude);
            // The cube softens small tilts: half tilt gives 0.125 × 2.5 = 0.3125, full tilt gives
            // 2.5.
            actorController.Speed = forwardSpeed = leftJoyMagnitude * leftJoyMagnitude * leftJoyMagnitude * forward1stSpeedMax;

            Vector3 lookForward = Game.MainCamera.transform.forward;
            lookForward.y = 0;
            lookForward.Normalize();
            if (axis == Vector2.zero)
            {
                
                playerNewForward = lookForward;
                
            }
            else
            {
                // Rotates stick space from world forward to the flattened camera forward, so stick
                // up moves along the camera's view and stick right moves toward the camera's
                // right.
                Quaternion q = Quaternion.FromToRotation(Vector3.forward, lookForward);
                playerNewForward = (q * new Vector3(axis.x, 0.0f, axis.y)).normalized;
            }
        }

        #endregion

        protected void OnStateUpdate(GameObject gameObject, float time)
        {
        }

        private void LoadWalkEffect()
        {
            // Reads Config/Effect/PlayerMoveEffect.txt under the data folder and deserializes it
            // as JSON into MoveEffect using the track's own serializer settings.
            string filePath = Application.dataPath + string.Format("/Config/Effect/{0}.txt", MoveEffectPath);
            if (string.IsNullOrEmpty(filePath)) return;
            using (var file = new StreamReader(filePath))
            {
                MoveEffect = JsonConvert.DeserializeObject<AnimatorEventTrack>(file.ReadToEnd(), AnimatorEventTrack.SerializeSetting);
                file.Close();
            }
        }
    }
}
