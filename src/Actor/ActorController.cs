/*
 * Drives a character's Animator through an AnimatorOverrideController that belongs to this actor.
 * Awake wraps the base controller, the Override methods swap clips by state name, and the
 * PlayCustom variants put a clip in the custom state, fire the Custom trigger and can time a
 * callback or task with a Timer. Initial must run before event tracks can be found; it fills the
 * static EventTrack table from effect JSON files. On each forwarded state update, OnStateUpdate
 * maps the playing clip's name to a cached track and advances it in seconds. The fields call_back,
 * timer and token carry the one pending custom clip from call to call.
 */
using Fenratro.Animation;
using Fenratro.Data;
using Fenratro.Utility;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UObj = UnityEngine.Object;
namespace Fenratro.Actor
{
    public class ActorController : MonoBehaviour, Artemis.Interface.IComponent
    {
        /// <summary>
        /// Cached by the Animator property on first read. ClearAll nulls it, and _StopCustom reads
        /// this field directly, so after ClearAll leaving the custom state does nothing until the
        /// property is read again.
        /// </summary>
        protected Animator animator;

        /// <summary>
        /// Created in Awake; the indexer and every override write into it, so calling them before
        /// Awake hits a null controller.
        /// </summary>
        protected AnimatorOverrideController controller;

        /// <summary>
        /// Filled by GetEffectiveController with (clip, override) pairs from the override
        /// controllers already on the Animator; Override reapplies these before each new set.
        /// </summary>
        protected List<KeyValuePair<AnimationClip, AnimationClip>> originalClips = new List<KeyValuePair<AnimationClip, AnimationClip>>();

        private AnimatorEventForwarder forwarder;

        protected ActorEmotion actoremotion;

        protected Footsteps footsteps;

        /// <summary>
        /// Shared by all actors and keyed by the effect names listed in EffectList.txt; each
        /// track's events are sorted by time on load.
        /// </summary>
        public static readonly Dictionary<string, AnimatorEventTrack> EventTrack = new Dictionary<string, AnimatorEventTrack>();

        private Timer timer;

        private Action call_back;

        /// <summary>
        /// Per-instance cache from clip name to track. It holds DummyAnimatorEventTrack.Default for
        /// clips without a track, so the static table is searched only once per clip name.
        /// </summary>
        private Dictionary<string, IAnimatorEventTrack> tracks = new Dictionary<string, IAnimatorEventTrack>();

        private IAnimatorEventTrack currenttrack = null;
        private bool is_loop_custom = false;
        /// <summary>
        /// Result of the latest PlayCustomAsync: true when its timer ends, false when StopCustom or
        /// a newer call cuts it off.
        /// </summary>
        private TaskCompletionSource<bool> token;
        public Action<GameObject,float> OnActorStateUpdate;
        /// <summary>
        /// Returns null for unknown names rather than throwing.
        /// </summary>
        public static AnimatorEventTrack GetEventTrackByName(string name)
        {
            if (EventTrack == null)
                return null;
            if (EventTrack.ContainsKey(name))
                return EventTrack[name];
            return null;
        }
        /// <summary>
        /// Reads the effect list one name per line, then loads and parses the JSON file for each
        /// name and stores the track under that name; a missing list file leaves the table empty.
        /// </summary>
        public static void Initial(Resource.IResourceProvider resource)
        {
            string path = $"{GameConfig.EffectPath}EffectList.txt";
            byte[] bytes = resource.LoadBytes(path);
            if (bytes == null)
                return;
            string s = Encoding.UTF8.GetString(bytes);
            using (StringReader sr = new StringReader(s))
            {
                string effectName = null;
                while ((effectName = sr.ReadLine()) != null)
                {
                    bytes = resource.LoadBytes(string.Format(GameConfig.EffectPathFormat, effectName));
                    // Missing or empty files are skipped silently, while parse errors are logged
                    // and the loop goes on.
                    if (bytes == null || bytes.Length == 0)
                        continue;
                    s = Encoding.UTF8.GetString(bytes);
                    try
                    {
                        AnimatorEventTrack track = JsonConvert.DeserializeObject<AnimatorEventTrack>(s, AnimatorEventTrack.SerializeSetting);
                        if (track == null)
                        {
                            continue;
                        }
                        // Events end up in ascending time order, e.g. times 1.2 and 0.4 become 0.4
                        // and 1.2.
                        track.EventList.Sort((a, b) => a.time.CompareTo(b.time));
                        // Dictionary.Add throws on a name listed twice; the catch logs it, and the
                        // first track stays.
                        EventTrack.Add(effectName, track);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        /// <summary>
        /// Parameter hashes are computed once, so the setters don't hash a string on each call.
        /// </summary>
        public static class Params
        {
            public static readonly int Speed = Animator.StringToHash("Speed");

            public static readonly int Turn = Animator.StringToHash("Turn");

            public static readonly int RunStop = Animator.StringToHash("RunStop");

            public static readonly int Custom = Animator.StringToHash("Custom");

            public static readonly int CustomWeight = Animator.StringToHash("CustomWeight");

            public static readonly int LeaveCustom = Animator.StringToHash("LeaveCustom");

            public static readonly int UseAdvanceWalk = Animator.StringToHash("UseAdvanceWalk");

            public static readonly int Weapon = Animator.StringToHash("Weapon");
        }

        /// <summary>
        /// The lowercased names of these values are the override keys used by OverrideDefault,
        /// OverrideStand and PlayCustom, e.g. TurnLeft becomes "turnleft".
        /// </summary>
        public enum State
        {
            Await,
            Walk,
            Run,
            Custom,
            TurnRight,
            TurnLeft
        }

        public Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = gameObject.GetComponent<Animator>();
                }
                return animator;
            }
        }
        /// <summary>
        /// Searches the children on every read and returns a new array each time.
        /// </summary>
        public WeaponAnimController[] WeaponAnimController
        {
            get
            {
                return gameObject.GetComponentsInChildren<WeaponAnimController>();
            }
        }

        /// <summary>
        /// Queries the Animator's behaviours on every read and gives the behaviour this
        /// GameObject's name; returns null when the controller has no such behaviour.
        /// </summary>
        public AnimatorEventForwarder Forwarder
        {
            get
            {
                forwarder = Animator.GetBehaviour<AnimatorEventForwarder>();
                if (forwarder != null)
                    forwarder.name = gameObject.name;
                return forwarder;
            }
        }

        public ActorEmotion ActorEmotion
        {
            get
            {
                if (actoremotion == null)
                {
                    actoremotion = gameObject.GetComponentInChildren<ActorEmotion>();
                }
                return actoremotion;
            }
        }
        /// <summary>
        /// The first read adds or fetches the Footsteps component and sets it to play only the dirt
        /// sound.
        /// </summary>
        public Footsteps Footsteps
        {
            get
            {
                if (footsteps == null)
                {
                    footsteps = gameObject.AddComponentIfNotExist<Footsteps>(false);
                    footsteps.defaultGroundSound = Footsteps.GroundType.Dirt;
                    footsteps.playDefaultGroundSoundOnly = true;
                }
                return footsteps;
            }
        }
        /// <summary>
        /// Indexes the override controller by a clip name from the base controller, e.g.
        /// this["editor"] returns the clip now playing in place of the one named editor.
        /// </summary>
        public AnimationClip this[string index]
        {
            get => controller[index];
            set => controller[index] = value;
        }

        public float Speed
        {
            get => Animator.GetFloat(Params.Speed);
            set => Animator.SetFloat(Params.Speed, value);
        }

        /// <summary>
        /// The assigned value is ignored; any assignment fires the RunStop trigger.
        /// </summary>
        public bool RunStop
        {
            set => Animator.SetTrigger(Params.RunStop);
        }

        public float Turn
        {
            get => Animator.GetFloat(Params.Turn);
            set => Animator.SetFloat(Params.Turn, value);
        }

        public float CustomWeight
        {
            get => Animator.GetFloat(Params.CustomWeight);
            set => Animator.SetFloat(Params.CustomWeight, value);
        }

        /// <summary>
        /// GetEffectiveController must read the Animator's current controller and fill
        /// originalClips before that controller is replaced. The new override controller wraps the
        /// innermost base controller and gives this actor its own clip table, and the field
        /// assigned next was set by the Animator property call just before.
        /// </summary>
        protected virtual void Awake()
        {
            var baseRuntime = GetEffectiveController(Animator);
            controller = new AnimatorOverrideController(baseRuntime);
            animator.runtimeAnimatorController = controller;
            Footsteps.Initialized();
        }
        /// <summary>
        /// With no forwarder on the controller, no state updates reach OnStateUpdate.
        /// </summary>
        public void OnEnable()
        {
            if (Forwarder)
            {
                Forwarder.StateUpdate += OnStateUpdate;
            }
        }
        /// <summary>
        /// 拿到原始的控制器
        /// </summary>
        /// <returns></returns>
        public RuntimeAnimatorController GetEffectiveController(Animator animator)
        {
            RuntimeAnimatorController controller = animator.runtimeAnimatorController;
            AnimatorOverrideController overrideController = controller as AnimatorOverrideController;

            // Unwraps nested override controllers until a plain controller remains, reading each
            // level's override pairs into originalClips; for Override over Override over Base, it
            // returns Base.
            while (overrideController != null)
            {
                overrideController.GetOverrides(originalClips);
                controller = overrideController.runtimeAnimatorController;
                overrideController = controller as AnimatorOverrideController;
            }
            return controller;
        }
        /// <summary>
        /// Resets the clips captured from the earlier override controllers, then applies the given
        /// (clip name, clip) pairs in order, so a later pair for the same name wins. A null or
        /// empty argument leaves everything unchanged.
        /// </summary>
        public virtual void Override(params (string, AnimationClip)[] overrideClips)
        {
            if (overrideClips == null || overrideClips.Length == 0)
                return;
            for (int i = 0; i < originalClips.Count; i++)
            {
                // Pairs without an override clip are skipped.
                if (originalClips[i].Value == null)
                    continue;
                controller[originalClips[i].Key] = originalClips[i].Value;
            }
            for (int i = 0; i < overrideClips.Length; i++)
            {
                controller[overrideClips[i].Item1] = overrideClips[i].Item2;
            }
        }
        public virtual void ClearAll()
        {
            animator = null;
        }

        /// <summary>
        /// Replaces the clip of the await state with the named one; an empty name or a clip that
        /// fails to load leaves the clips as they are.
        /// </summary>
        public void OverrideStand(string clipName)
        {

            AnimationClip clip = GetAnimationClip(clipName);
            if (clip == null)
                return;
            var state = State.Await.ToString().ToLower();

            Override((state, clip));
        }
        /// <summary>
        /// Appends (state, clip) for each mapping entry whose clip loads from the animation path;
        /// empty names and failed loads are skipped.
        /// </summary>
        protected void OverrideAnimation(AnimationMapping mapping,List<(string,AnimationClip)> list)
        {
            foreach (var (state, clipName)  in mapping)
            {
                if (clipName.IsNullOrEmpty())
                {
                    continue;
                }
                AnimationClip clip = Game.Resource.Load<AnimationClip>(GameConfig.AnimationPath + clipName + ".anim");
                if (clip == null)
                {
                    continue;
                }
                list.Add((state, clip));
            }
        }

        /// <summary>
        /// Builds a default clip set by a naming scheme, then appends clips from the exterior's
        /// mapping. Since Override applies pairs in order, a mapping entry replaces the default for
        /// the same state.
        /// </summary>
        public virtual void OverrideDefault(CharacterExteriorData exterior,string weapon = "00")
        {

            var stands = new List<(string, AnimationClip)>();
            // Takes the first letter of the lowercased gender name; with weapon "00" and state
            // Walk, a gender named Female gives f_stand00_walk00.
            var gender = exterior.Gender.ToString().ToLower().Substring(0, 1);
            var id = exterior.Id;

            foreach (State state in Enum.GetValues(typeof(State)))
            {
                var statestr = state.ToString().ToLower();
                var animName = $"{gender}_stand{weapon}_{statestr}00";
                var clip = Game.Resource.Load<AnimationClip>($"Character/All_action/Animation/{animName}.anim");
                // States whose clip is missing keep their current clip.
                if (clip != null)
                    stands.Add((statestr, clip));
            }

            if (!exterior.AnimMapId.IsNullOrEmpty())
            {
                var animationmap = Game.Data.Get<AnimationMapping>(exterior.AnimMapId);
                if (animationmap != null)
                    OverrideAnimation(animationmap, stands);
            }

            Override(stands.ToArray());
        }

        /// <summary>
        /// Plays the clip in the custom state. With a callback, a timer of the clip's length either
        /// leaves the custom state and then calls back (callStop) or only calls back. Without a
        /// callback, a running timer is just stopped.
        /// </summary>
        public virtual void PlayCustom(AnimationClip clip, bool callStop, Action callback = null)
        {
            // Clearing both triggers first means no earlier Custom or LeaveCustom request is still
            // pending when the new one is set.
            Animator.ResetTrigger(Params.LeaveCustom);
            Animator.ResetTrigger(Params.Custom);
            // The custom state's clip key is "custom", from State.Custom lowercased.
            controller[State.Custom.ToString().ToLower()] = clip;
            Animator.SetTrigger(Params.Custom);
            call_back = callback;
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            if (callback != null)
            {
                if (callStop)
                    timer = new Timer(clip.length, StopCustomCallBack);
                else
                    timer = new Timer(clip.length, callback);
                timer.Start();
            }
        }
        /// <summary>
        /// Plays the clip in the custom state. When time is positive and a callback is given,
        /// StopCustomCallBack leaves the state after time seconds and then calls back; otherwise no
        /// timer starts and the callback is dropped.
        /// </summary>
        public virtual void PlayCustom(AnimationClip clip, float time = 0f, Action callback = null)
        {
            // A callback still pending from an earlier call is invoked at once, so that caller
            // learns its clip was replaced.
            if (call_back != null && timer != null)
            {
                call_back?.Invoke();
                call_back = null;
                timer.Stop();
            }
            Animator.ResetTrigger(Params.LeaveCustom);
            Animator.ResetTrigger(Params.Custom);
            controller[State.Custom.ToString().ToLower()] = clip;
            Animator.SetTrigger(Params.Custom);
            if (time <= 0)
            {
                return;
            }
            else if (time > 0 && callback != null)
            {
                call_back = callback;
                timer = new Timer(time, StopCustomCallBack);
                timer.Start();
            }
        }
        /// <summary>
        /// Returns a task that becomes true when the timed clip ends and false when StopCustom or a
        /// newer call cuts it off. With time zero or less no timer starts, so only those two calls
        /// can complete it.
        /// </summary>
        public virtual Task PlayCustomAsync(AnimationClip clip, float time = 0f)
        {
            if (token != null && !token.Task.IsCompleted)
            {
                token.SetResult(false);
            }
            token = new TaskCompletionSource<bool>();
            var current = token;
            // TrySetResult is needed because this source may already hold false. The captured
            // local binds the lambda to this call's source, not to whichever token is current when
            // the timer fires.
            PlayCustom(clip, time, () => current.TrySetResult(true));
            return token.Task;
        }

        /// <summary>
        /// Timer target: leaves the custom state, drops the timer, then runs the stored callback.
        /// </summary>
        public virtual void StopCustomCallBack()
        {
            _StopCustom();
            if (timer != null)
                timer.Stop();
            timer = null;
            call_back?.Invoke();
        }
        /// <summary>
        /// Completes a pending async play with false before leaving the custom state; callbacks
        /// stored by PlayCustom are not run.
        /// </summary>
        public virtual void StopCustom()
        {
            if (token != null && !token.Task.IsCompleted)
            {
                token.SetResult(false);
            }
            _StopCustom();

        }
        private void _StopCustom()
        {
            // Does nothing when the cached Animator is null, disabled or has no controller.
            if (animator == null
             || !animator.isActiveAndEnabled
             || animator.runtimeAnimatorController == null)
                return;
            Animator.SetTrigger(Params.LeaveCustom);
        }
        /// <summary>
        /// 根据AnimName获取动画数据片段
        /// </summary>
        /// <param name="clipName"></param>
        /// <returns></returns>
        public virtual AnimationClip GetAnimationClip(string clipName)
        {
            if (string.IsNullOrEmpty(clipName))
                return null;
            var path = GameConfig.AnimationPath + clipName + ".anim";
            return Game.Resource.Load<AnimationClip>(path);
        }
        /// <summary>
        /// Loads from the fixed All_action path, not GameConfig.AnimationPath, and plays the clip
        /// for its full length; if the clip is missing, returns null and plays nothing.
        /// </summary>
        public virtual AnimationClip PlayAnimation(string name, Action callback = null)
        {
            var clip = Game.Resource.Load<AnimationClip>($"Character/All_action/Animation/{name}.anim");

            if (clip == null)
                return null;
            PlayCustom(clip, clip.length, callback);
            return clip;
        }
        /// <summary>
        /// Converts each forwarded state update into seconds on every playing clip and advances
        /// that clip's event track.
        /// </summary>
        protected virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The modulo keeps looping states within one pass, e.g. 2.25 becomes 0.25; on a
            // 4-second clip, the track is then updated at 1 second.
            var normalizedTime = stateInfo.normalizedTime % 1f;
            OnActorStateUpdate?.Invoke(animator.gameObject,normalizedTime);
            if (tracks == null)
                return;
            var infos = animator.GetCurrentAnimatorClipInfo(layerIndex);
            if (infos == null && infos.Length == 0)
                return;
            for (int i = 0; i < infos.Length; i++)
            {
                var name = infos[i].clip.name;
                // The first sighting of a clip name caches its track, or the dummy when EventTrack
                // has none.
                if (!tracks.ContainsKey(name))
                {
                    tracks.Add(name, GetTrack(name));
                }
                if (currenttrack != tracks[name])
                {
                    currenttrack = tracks[name];
                }
                if (currenttrack != DummyAnimatorEventTrack.Default)
                {
                    currenttrack.Update(animator.gameObject, normalizedTime * infos[i].clip.length);
                }
            }
        }
        /// <summary>
        /// Builds a new AnimatorEventTrack for this actor from the shared entry's event list, or
        /// returns the shared dummy.
        /// </summary>
        private IAnimatorEventTrack GetTrack(string name)
        {
            if (EventTrack.ContainsKey(name))
            {
                return new AnimatorEventTrack() { EventList = EventTrack[name].EventList };
            }
            return DummyAnimatorEventTrack.Default;
        }

        public void PlayFootstepsSound()
        {
            Footsteps?.PlayFootSteps();
        }

        /// <summary>
        /// Poses the "editor" state on layer 0 at the given normalized time, and advances the track
        /// only while playing and not paused.
        /// </summary>
        public void PlayAnimation(float normalizedTime,AnimatorEventTrack track,bool isPlay,bool isPause)
        {
            Animator.Play("editor", 0, normalizedTime);
            if (track == null)
                return;
            if (!isPlay | isPause)
                return;
            // The nodes hold seconds on the clip that the editor state plays.
            track.Update(animator.gameObject, normalizedTime * (this["editor"]?.length ?? 0f));
        }
    }
}
