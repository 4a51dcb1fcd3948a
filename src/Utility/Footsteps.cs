/*
 * Plays one footstep sound per call to PlayFootSteps, choosing the clip from the surface directly
 * below the object. Start fills the eleven per-surface clip arrays, and Initialized sets up the
 * attached AudioSource for 3D output through the mixer. Each step casts a ray downward. On
 * terrain, the strongest texture layer at that point is mapped to a GroundType through the
 * terrain's TerrainSound list. On any other collider, the object's tag is parsed as a GroundType
 * name, and every other case falls back to defaultGroundSound. The chosen type then selects a clip
 * array, a non-repeating clip from it and a volume from footstepVolume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fenratro.Utility
{
    /// <summary>
    /// Unity adds an AudioSource whenever this component is added, so the
    /// GetComponent&lt;AudioSource&gt; calls in Start and Initialized always find one.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class Footsteps : MonoBehaviour
    {
        //--------------------------------------------------------------------------------

        public enum GroundType
        {
            /// <summary>
            /// The numeric values double as indices into footstepVolume, so they must stay
            /// contiguous from 0; the member names must also match exactly the object tags parsed
            /// in determinCurrentGroundType.
            /// </summary>
            BrokenGlass = 0,
            Concrete = 1,
            Dirt = 2,
            Grass = 3,
            Gravel = 4,
            Leaves = 5,
            Puddle = 6,
            Sand = 7,
            Snow = 8,
            Water = 9,
            Wood = 10
        }

        public enum StrideType
        {
            Walking = 0,
            Running = 1,
            Idle = 2
        }

        public enum FootType
        {
            Left = 0,
            Right = 1
        }

        //--------------------------------------------------------------------------------
        // CLASS MEMBERS
        //--------------------------------------------------------------------------------
        private StrideType lastStride = StrideType.Idle;
        /// <summary>
        /// Fallback used when the ground cannot be classified: nothing hit below, a tag that is not
        /// a GroundType name, or a terrain hit while terrainSoundMap is still null; it is also the
        /// only type used when playDefaultGroundSoundOnly is set.
        /// </summary>
        public GroundType defaultGroundSound;
        public bool playDefaultGroundSoundOnly = false;
        /// <summary>
        /// When true, Start replaces every inspector-assigned clip array with the fixed resource
        /// lists; when false, an array is replaced only if it is empty.
        /// </summary>
        public bool usePreloadedSounds = true;

        //The following are lists of each possible terrain type, from which we select one of the audio clips to play
        //This selection is randomized each to play, and in addition to this a test is preformed to make sure we don't play the same sound twice in
        //a row to ensure variation.

        public List<GroundType> terrainSoundMap = null;

        /// <summary>
        /// Each array is read by setAudioSource for its GroundType and reordered in place by
        /// getNextSoundClip, so after the first step on a surface, slot 0 holds the clip played
        /// most recently for it.
        /// </summary>
        public AudioClip[] walkingOnBrokenGlass = null;
        public AudioClip[] walkingOnConcrete = null;
        public AudioClip[] walkingOnDirt = null;
        public AudioClip[] walkingOnGrass = null;
        public AudioClip[] walkingOnGravel = null;
        public AudioClip[] walkingOnLeaves = null;
        public AudioClip[] walkingInPuddle = null;
        public AudioClip[] walkingOnSand = null;
        public AudioClip[] walkingOnSnow = null;
        public AudioClip[] walkingInWater = null;
        public AudioClip[] walkingOnWood = null;

        /// <summary>
        /// One volume per GroundType, sized from the enum's name count (eleven) and filled with 1;
        /// PlayFootSteps indexes it by the enum's integer value, e.g. Water (9) reads
        /// footstepVolume[9].
        /// </summary>
        public float[] footstepVolume = Enumerable.ToArray(Enumerable.Repeat(1f,Enum.GetNames(typeof(GroundType)).Length));

        private float timeBetweenSteps = 1f;
        /// <summary>
        /// Threshold on the animator's Forward parameter that validateStep uses to decide which of
        /// two clips' events count as steps.
        /// </summary>
        private float walkOffset = 0.5f;


        /// <summary>
        /// Cleared while resetAudio fades the source out, and set again once the source has
        /// stopped.
        /// </summary>
        private bool readyToPlayNextSound = true;
        private bool inWater = false;
        private bool jumped = false;
        private TerrainSound terrainSound = null;
        //This struct is very useful. RaycastHit is unity's way of returning what a raycast collided with, as well as where and such.
        private RaycastHit ground;

        private CharacterController character;
        private GroundType currentGroundType;
        private AudioSource playersFootSound;
        private Terrain activeTerrain;
        /// <summary>
        /// AudioSource volume captured in Start and restored by resetAudio after a fade;
        /// PlayFootSteps overwrites the live volume on each step from footstepVolume.
        /// </summary>
        private float defaultVolume;
        private Animator anim;
        private Rigidbody rigBody;
        private int grounded;


        //--------------------------------------------------------------------------------
        // START
        //--------------------------------------------------------------------------------
        private void Start()
        {
            // Initialized may already have fetched the source; otherwise it is fetched here so
            // that defaultVolume can be read from it.
            if (playersFootSound == null)
                playersFootSound = GetComponent<AudioSource>();
            defaultVolume = playersFootSound.volume;

            //Loading audio clips from memory if they are not already
            if (usePreloadedSounds || walkingOnBrokenGlass.Length == 0)
            {
                // The || short-circuits, so when usePreloadedSounds is true the Length check is
                // never evaluated and the inspector array is replaced even if it had clips; when
                // it is false, only an empty array is refilled. The same pattern repeats for every
                // surface below.
                walkingOnBrokenGlass = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/BrokenGlass/BrokenGlassFootstep1"),
                    Game.Resource.Load<AudioClip>("FootSounds/BrokenGlass/BrokenGlassFootstep2"),
                    Game.Resource.Load<AudioClip>("FootSounds/BrokenGlass/BrokenGlassFootstep3"),
                    Game.Resource.Load<AudioClip>("FootSounds/BrokenGlass/BrokenGlassFootstep4"),
                    Game.Resource.Load<AudioClip>("FootSounds/BrokenGlass/BrokenGlassFootstep5")
                };
            }

            if (usePreloadedSounds || walkingOnConcrete.Length == 0)
            {
                walkingOnConcrete = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Concrete/ConcreteFootstep1"),
                    Game.Resource.Load<AudioClip>("FootSounds/Concrete/ConcreteFootstep2"),
                    Game.Resource.Load<AudioClip>("FootSounds/Concrete/ConcreteFootstep3"),
                    Game.Resource.Load<AudioClip>("FootSounds/Concrete/ConcreteFootstep4"),
                    Game.Resource.Load<AudioClip>("FootSounds/Concrete/ConcreteFootstep5")
                };
            }

            if (usePreloadedSounds || walkingOnDirt.Length == 0)
            {
                walkingOnDirt = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Dirt/UISE_Playerwalk01"),
                    Game.Resource.Load<AudioClip>("FootSounds/Dirt/UISE_Playerwalk02")
                };
            }

            if (usePreloadedSounds || walkingOnGrass.Length == 0)
            {
                walkingOnGrass = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Grass/GrassFootstep1"),
                    Game.Resource.Load<AudioClip>("FootSounds/Grass/GrassFootstep2"),
                    Game.Resource.Load<AudioClip>("FootSounds/Grass/GrassFootstep3"),
                    Game.Resource.Load<AudioClip>("FootSounds/Grass/GrassFootstep4")
                };
            }

            if (usePreloadedSounds || walkingOnGravel.Length == 0)
            {
                walkingOnGravel = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Gravel/GravelFootstep1"),
                    Game.Resource.Load<AudioClip>("FootSounds/Gravel/GravelFootstep2"),
                    Game.Resource.Load<AudioClip>("FootSounds/Gravel/GravelFootstep3"),
                    Game.Resource.Load<AudioClip>("FootSounds/Gravel/GravelFootstep4"),
                    Game.Resource.Load<AudioClip>("FootSounds/Gravel/GravelFootstep5"),
                    Game.Resource.Load<AudioClip>("FootSounds/Gravel/GravelFootstep6"),
                    Game.Resource.Load<AudioClip>("FootSounds/Gravel/GravelFootstep7")
                };
            }

            if (usePreloadedSounds || walkingOnLeaves.Length == 0)
            {
                walkingOnLeaves = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Leaves/LeavesFootstep1"),
                    Game.Resource.Load<AudioClip>("FootSounds/Leaves/LeavesFootstep2"),
                    Game.Resource.Load<AudioClip>("FootSounds/Leaves/LeavesFootstep3"),
                    Game.Resource.Load<AudioClip>("FootSounds/Leaves/LeavesFootstep4"),
                    Game.Resource.Load<AudioClip>("FootSounds/Leaves/LeavesFootstep5")
                };
            }

            if (usePreloadedSounds || walkingInPuddle.Length == 0)
            {
                walkingInPuddle = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Puddle/PuddleFootstep1"),
                    Game.Resource.Load<AudioClip>("FootSounds/Puddle/PuddleFootstep2"),
                    Game.Resource.Load<AudioClip>("FootSounds/Puddle/PuddleFootstep3"),
                    Game.Resource.Load<AudioClip>("FootSounds/Puddle/PuddleFootstep4")
                };
            }

            if (usePreloadedSounds || walkingOnSand.Length == 0)
            {
                walkingOnSand = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Sand/SandFootstep1"),
                    Game.Resource.Load<AudioClip>("FootSounds/Sand/SandFootstep2"),
                    Game.Resource.Load<AudioClip>("FootSounds/Sand/SandFootstep3"),
                    Game.Resource.Load<AudioClip>("FootSounds/Sand/SandFootstep4")
                };
            }

            if (usePreloadedSounds || walkingOnSnow.Length == 0)
            {
                walkingOnSnow = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Snow/SnowFootstep1"),
                    Game.Resource.Load<AudioClip>("FootSounds/Snow/SnowFootstep2"),
                    Game.Resource.Load<AudioClip>("FootSounds/Snow/SnowFootstep3"),
                    Game.Resource.Load<AudioClip>("FootSounds/Snow/SnowFootstep4")
                };
            }

            if (usePreloadedSounds || walkingInWater.Length == 0)
            {
                walkingInWater = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Water/WaterWade1"),
                    Game.Resource.Load<AudioClip>("FootSounds/Water/WaterWade2"),
                    Game.Resource.Load<AudioClip>("FootSounds/Water/WaterWade3"),
                    Game.Resource.Load<AudioClip>("FootSounds/Water/WaterWade4"),
                    Game.Resource.Load<AudioClip>("FootSounds/Water/WaterWade5"),
                    Game.Resource.Load<AudioClip>("FootSounds/Water/WaterWade6"),
                    Game.Resource.Load<AudioClip>("FootSounds/Water/WaterWade7"),
                    Game.Resource.Load<AudioClip>("FootSounds/Water/WaterWade8"),
                };
            }
            if (usePreloadedSounds || walkingOnWood.Length == 0)
            {
                walkingOnWood = new AudioClip[]{
                    Game.Resource.Load<AudioClip>("FootSounds/Wood/WoodFootstep1"),
                    Game.Resource.Load<AudioClip>("FootSounds/Wood/WoodFootstep2"),
                    Game.Resource.Load<AudioClip>("FootSounds/Wood/WoodFootstep3"),
                    Game.Resource.Load<AudioClip>("FootSounds/Wood/WoodFootstep4"),
                    Game.Resource.Load<AudioClip>("FootSounds/Wood/WoodFootstep5")
                };
            }
        }

        //--------------------------------------------------------------------------------
        // STRIDE CHANGED
        //--------------------------------------------------------------------------------
        private bool strideChanged(StrideType stride)
        {
            // Compares against lastStride, which starts as Idle; any stride that differs from it
            // returns true.
            if (stride == lastStride)
                return false;
            else
                return true;
        }

        //--------------------------------------------------------------------------------
        // VALIDATE STEP
        //--------------------------------------------------------------------------------
        private bool validateStep(AnimationEvent animEvent)
        {
            float forwardSpeed = anim.GetFloat("Forward");
            bool valid = true;

            // the 'walk cycle' animation is 6th in the list
            if (animEvent.animatorClipInfo.clip == anim.runtimeAnimatorController.animationClips[5])
            {
                // Events from the clip at index 5 count only when Forward is at or below
                // walkOffset: Forward 0.7 rejects them and 0.4 keeps them.
                if (forwardSpeed > walkOffset)
                    valid = false;
            }
            else if (animEvent.animatorClipInfo.clip == anim.runtimeAnimatorController.animationClips[10])
            {
                // Events from the clip at index 10 count only above walkOffset, the opposite band,
                // so at any given speed only one of the two clips produces steps; events from
                // every other clip stay valid.
                if (forwardSpeed <= walkOffset)
                    valid = false;
            }
            return valid;
        }

        public void Initialized()
        {
            // Unlike Start, this always fetches the AudioSource again.
            playersFootSound = GetComponent<AudioSource>();
            // A spatialBlend of 1 makes the source fully 3D, so step loudness and panning follow
            // the character's position relative to the listener.
            playersFootSound.spatialBlend = 1f;
            // Takes the first mixer group whose path matches "Sound"; if nothing matches, the [0]
            // index throws IndexOutOfRangeException.
            playersFootSound.outputAudioMixerGroup = Game.AudioMixer.FindMatchingGroups("Sound")[0];
        }

        public void PlayFootSteps()
        {
           // The order matters: the ground type must be resolved before setAudioSource picks the
           // clip and before its volume entry is read. Play then restarts the source with the new
           // clip, cutting off any step that is still sounding.
           currentGroundType = determinCurrentGroundType(transform.position);
           setAudioSource(currentGroundType);
           playersFootSound.volume = footstepVolume[(int)currentGroundType];
           playersFootSound.Play();
        }

        //--------------------------------------------------------------------------------
        // DETERMIN GROUND TYPE
        //--------------------------------------------------------------------------------
        //This method returns a value that corresponds to the type of terrain the player controller is standing on.

        private GroundType determinCurrentGroundType(Vector3 nextStep)
        {
            // This check comes first, so no raycast is made at all when only the default sound is
            // wanted.
            if (playDefaultGroundSoundOnly)
            {
                currentGroundType = defaultGroundSound;
            }

            //This gets the 'ground' as a RaycastHit and returns the tag on the collider we hit.
            else if (Physics.Raycast(nextStep, Vector3.down, out ground, Mathf.Infinity))
            {
                // The ray starts at the object's own position and has no length limit, so the
                // first collider anywhere below is classified; only a collider whose exact type is
                // TerrainCollider takes the texture path.
                if (ground.collider.GetType() == typeof(TerrainCollider)) //If the raycast hits a terrain
                {
                    activeTerrain = ground.collider.gameObject.GetComponent<Terrain>();

                    // The map is looked up again on every terrain step, but it is only replaced
                    // when the hit terrain has a TerrainSound; otherwise the list from an earlier
                    // terrain stays in terrainSoundMap.
                    setTerrainSoundMap();

                    int materialIndex = getMainTextureAtPosition(nextStep);

                    // The map is indexed by texture layer, so it needs one GroundType per terrain
                    // layer, in layer order; with weights [0.1, 0.7, 0.2], materialIndex is 1 and
                    // terrainSoundMap[1] is used.
                    if (terrainSoundMap != null)
                        currentGroundType = terrainSoundMap[materialIndex];
                    else
                        currentGroundType = defaultGroundSound;
                }
                else
                {    //If the raycast hits a tagged mesh, we use the tag to reference the GroundType enum directly

                    try
                    {
                        // The tag must equal a GroundType name exactly: tag "Gravel" gives
                        // GroundType.Gravel (4). This Enum.Parse overload is case-sensitive, so
                        // "gravel" or "Untagged" throws and lands in the catch.
                        currentGroundType = (GroundType)Enum.Parse(typeof(GroundType), ground.transform.gameObject.tag);
                    }
                    catch (Exception exception)
                    {
                        currentGroundType = defaultGroundSound;
                        Debug.Log("HIT AN UNTAGGED NON-TERRAIN OBJECT. SETTING GROUND TYPE TO DEFAULT SOUND. " + exception.ToString());
                    }
                }
            }
            else
            {
                currentGroundType = defaultGroundSound;
            }

            return currentGroundType;
        }


        /// <summary>
        /// Depends on activeTerrain, which determinCurrentGroundType sets just before; a collider
        /// without a Terrain component leaves it null, and then the map is left untouched.
        /// </summary>
        private void setTerrainSoundMap()
        {
            if (activeTerrain != null)
            {
                terrainSound = activeTerrain.GetComponent<TerrainSound>();
                if (terrainSound != null)
                {
                    terrainSoundMap = terrainSound.map;
                }
            }
        }

        /// <summary>
        /// Coroutine that fades the current volume to zero over fadeTime seconds and then stops the
        /// source. The loop variable grows by deltaTime / fadeTime each frame, so with fadeTime 0.5
        /// at 60 frames per second it gains about 0.033 per frame and ends after roughly 30 frames.
        /// </summary>
        private IEnumerator resetAudio(float fadeTime)
        {
            float currentVolume = playersFootSound.volume;
            readyToPlayNextSound = false;

            for (float time = 0f; time < 1; time += Time.deltaTime / fadeTime)
            {
                playersFootSound.volume = Mathf.Lerp(currentVolume, 0f, time);
                yield return null;
            }

            // The volume is reset to defaultVolume only after Stop, so the next Play starts at the
            // normal level instead of the faded one; readyToPlayNextSound is reopened last.
            playersFootSound.Stop();
            playersFootSound.volume = defaultVolume;
            readyToPlayNextSound = true;
        }

        private void setAudioSource(GroundType floorType)
        {
            // Each case hands that surface's own array to getNextSoundClip, which reorders the
            // array in place.
            switch (floorType)
            {
                case GroundType.BrokenGlass:
                    playersFootSound.clip = getNextSoundClip(walkingOnBrokenGlass);
                    break;

                case GroundType.Concrete:
                    playersFootSound.clip = getNextSoundClip(walkingOnConcrete);
                    break;

                case GroundType.Dirt:
                    playersFootSound.clip = getNextSoundClip(walkingOnDirt);
                    break;

                case GroundType.Grass:
                    playersFootSound.clip = getNextSoundClip(walkingOnGrass);
                    break;

                case GroundType.Gravel:
                    playersFootSound.clip = getNextSoundClip(walkingOnGravel);
                    break;

                case GroundType.Leaves:
                    playersFootSound.clip = getNextSoundClip(walkingOnLeaves);
                    break;

                case GroundType.Puddle:
                    playersFootSound.clip = getNextSoundClip(walkingInPuddle);
                    break;

                case GroundType.Sand:
                    playersFootSound.clip = getNextSoundClip(walkingOnSand);
                    break;

                case GroundType.Snow:
                    playersFootSound.clip = getNextSoundClip(walkingOnSnow);
                    break;

                case GroundType.Water:
                    playersFootSound.clip = getNextSoundClip(walkingInWater);
                    break;

                case GroundType.Wood:
                    playersFootSound.clip = getNextSoundClip(walkingOnWood);
                    break;
                // Reached only for integer values outside the enum, which then use the grass
                // clips.
                default:
                    playersFootSound.clip = getNextSoundClip(walkingOnGrass);
                    break;
            }
        }

        private void setInWater(bool state)
        {
            inWater = state;
        }

        public bool getInWater()
        {
            return inWater;
        }

        // Get an array of TerrainTexture weights for a particular point on a terrain.
        private float[] getTexturesAtPosition(Vector3 position)
        {
            // Calculate which part of the terrain map the player is currently over.
            float mapX = (position.x - activeTerrain.transform.position.x) / activeTerrain.terrainData.size.x;
            // Dividing the offset from the terrain's origin by the terrain's size gives a 0 to 1
            // position across it: a terrain at x 100 with width 200 and a step at x 150 gives mapX
            // 0.25.
            float mapZ = (position.z - activeTerrain.transform.position.z) / activeTerrain.terrainData.size.z;

            // Convert the player's position into coordinates that can be used with the terrain map array.
            int locationX = (int)(mapX * activeTerrain.terrainData.alphamapWidth);
            // Scaling by the alphamap resolution and truncating selects the texel: with
            // alphamapWidth 512, mapX 0.25 becomes locationX 128.
            int locationZ = (int)(mapZ * activeTerrain.terrainData.alphamapHeight);

            // Reading a 1x1 block returns an array shaped [1, 1, layers], so its total Length
            // equals the number of texture layers.
            float[,,] alphaMapData = activeTerrain.terrainData.GetAlphamaps(locationX, locationZ, 1, 1);

            // Create an untidyArray with enough elements for all terrain textures, and fill it with their weights.
            float[] cellData = new float[alphaMapData.Length];

            for (int i = 0; i < cellData.Length; i++)
            {
                // Entry i is the blend weight of terrain layer i at that texel.
                cellData[i] = alphaMapData[0, 0, i];
            }

            return cellData;
        }

        // Return the index of the most prominent textures weight (the 'most used' texture).
        private int getMainTextureAtPosition(Vector3 position)
        {
            float[] cellData = getTexturesAtPosition(position);
            float highestWeight = 0;
            int indexOfPrimaryTexture = 0;
            for (int i = 0; i < cellData.Length; i++)
            {
                // The strict > keeps the earlier layer on a tie and leaves index 0 when every
                // weight is 0: weights [0.3, 0.3, 0.4] give 2, and [0.5, 0.5] give 0.
                if (cellData[i] > highestWeight)
                {
                    highestWeight = cellData[i];
                    indexOfPrimaryTexture = i;
                }
            }
            return indexOfPrimaryTexture;
        }

        // For the given list of clips, either rotate through the clips bit by bit or pick one randomly.
        private AudioClip getNextSoundClip(AudioClip[] clipList, bool rotateClips = true)
        {
            int index;

            if (rotateClips && clipList.Length > 1)
            {
                // With int arguments, Random.Range excludes its maximum, so this draws from 1 to
                // Length - 1 and never slot 0, which holds the last clip played.
                index = UnityEngine.Random.Range(1, clipList.Length); //Generate a random
            }
            else
            {
                // Without rotation, any slot including 0 can be drawn, so the same clip can
                // repeat.
                index = UnityEngine.Random.Range(0, clipList.Length); //Pick a clip at random 
            }

            AudioClip clip = clipList[index];

            if (rotateClips)
            {
                // Swapping the pick into slot 0 keeps it from being drawn next time: [A, B, C]
                // with index 2 returns C and leaves [C, B, A], so the next step gets B or A.
                clipList[index] = clipList[0];
                clipList[0] = clip;
                //Preventing the system from playing the same sounds repeatedly
            }

            return clip;
        }
    }
}
