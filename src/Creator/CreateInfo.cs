/*
 * Builds a player or NPC character from a prefab and wires it into an Artemis entity. StartCreate
 * clears isDone, runs the subclass's CreateModel, and turns any thrown exception into a logged
 * error. In both subclasses every exit path, including a missing prefab, a missing state machine
 * resource and the catch, leaves isDone true, so a caller watching that flag sees each attempt
 * end. Each subclass takes a pooled model, sets its tag, layer, physics and actor controller, then
 * attaches component objects to the owner entity. A null owner skips those AddComponent calls, but
 * the model is still built.
 */
using Fenratro.Actor;
using Fenratro.Components;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Features.Wearing;
using UnityEngine;
using Artemis;
using Fenratro.FSM.NPC;
using Fenratro.FSM.Player;

namespace Fenratro.Creator
{
	public abstract class CreateInfo
	{
		/// <summary>
		/// Reset to false at the start of each StartCreate and set true once creation has finished,
		/// failed or thrown.
		/// </summary>
		public bool isDone = false;

		public void StartCreate()
		{
			isDone = false;
			try
			{
				CreateModel();
			}
			catch (System.Exception e)
			{
				// Exceptions from CreateModel are logged and not rethrown, so marking done here
				// keeps a failed build from leaving the flag false.
				Debug.LogError(e);
				isDone = true;
			}


		}
		protected abstract void CreateModel();
	}


	public class PlayerCreateInfo : CreateInfo
	{
		private Entity owner;

		private Vector3 position;

		private Vector3 forward;

		private GameObject prefab;

		private CharacterExteriorData exterior;
		public PlayerCreateInfo(GameObject prefab, Entity owner, Vector3 position, Vector3 forward, CharacterExteriorData exterior)
		{
			this.owner = owner;
			this.prefab = prefab;
			this.forward = forward;
			this.position = position;
			this.exterior = exterior;
		}

		protected override void CreateModel()
		{
			if (prefab == null)
			{
				Logger.Log("生成玩家: 好慘, 連defaultModel的prefab都找不到, 請檢察defaultModel路徑", Logger.LogLevel.ERROR);
				isDone = true;
			}
			else
			{
				// An existing PlayerStateMachine in the scene is reused; one is instantiated from
				// the FSM/PlayerStateMachine resource only when none is found.
				PlayerStateMachine fsm = Object.FindObjectOfType<PlayerStateMachine>();
				if (fsm == null)
				{
					var path = "FSM/PlayerStateMachine";
					GameObject statemachinePrefab = Game.Resource.Load<GameObject>(path);
					if (statemachinePrefab == null)
					{
						Logger.Log(string.Format("找不到PlayerStateMachine, 路徑: {0}", path), Logger.LogLevel.ERROR);
						isDone = true;
						return;
					}
					fsm = statemachinePrefab.Instantiate().GetComponent<PlayerStateMachine>();
				}

				// The model comes from the world pool, keyed by the prefab name.
				GameObject go = Game.WorldPool.GetObjectFromPool(prefab.name, prefab, true, 1);
				go.tag = "Player";
				var layer = LayerMask.NameToLayer("Player");
				go.layer = layer;
				// The layer is applied to every child as well as the root, so layer-based
				// collision and raycasts treat the whole model as Player.
				go.transform.Traversal((child) =>
				{
					child.gameObject.layer = layer;
				});

				go.name = string.Format("{0}_{1}", prefab.name, GameConfig.Player);
				go.OnTerrain(position);
				go.transform.forward = forward;
				go.transform.localScale = Vector3.one;



				var rb = go.AddComponentIfNotExist<Rigidbody>();
				rb.constraints = RigidbodyConstraints.FreezeRotation;
				// A capsule centred at 0.925 with height 1.9 spans from -0.025 to 1.875 above the
				// model's origin.
				var c = go.AddComponentIfNotExist<CapsuleCollider>();
				c.center = new Vector3(0, 0.925f, 0);
				c.height = 1.9f;
				c.radius = 0.35f;

				var actorController = go.AddComponentIfNotExist<MainActorController>(true);
				actorController.OverrideDefault(exterior);

				ObjectComponent objectInfo = new ObjectComponent(go);
				TransformComponent transformInfo = new TransformComponent(go.transform.position, go.transform.forward);

				// The null-conditional calls let creation continue without an entity; the avatar,
				// the FSM injection and the culler reference below still run.
				owner?.AddComponent(objectInfo);
				owner?.AddComponent(transformInfo);
				owner?.AddComponent(actorController);
				owner?.AddComponent(fsm);

				var avatarInfo = new AvatarComponent(go);
				avatarInfo.Apply(exterior.Id, GameConfig.Player);
				owner?.AddComponent(avatarInfo);

				Game.Kernel.Inject(fsm);

				// The player's transform becomes the culler's reference point.
				Game.Culler.ReferenceTransform = go.transform;
				isDone = true;
			}
		}
	}

	public class NpcCreateInfo : CreateInfo
	{
		private Entity owner;

		private GameObject prefab;

		private Npc npc;

		private string behaviourId;

		private CharacterExteriorData exterior;

		public NpcCreateInfo(GameObject prefab, Entity owner, CharacterExteriorData exterior, Npc npc, string behaviourId)
		{
			this.prefab = prefab;
			this.owner = owner;
			this.npc = npc;
			this.behaviourId = behaviourId;
			this.exterior = exterior;
		}

		protected override void CreateModel()
		{
			if (prefab == null)
			{
				Logger.Log(string.Format("生成NPC: {0}, 好慘, 連defaultModel的prefab都找不到, 請檢察defaultModel路徑", npc.Id), Logger.LogLevel.ERROR);
				isDone = true;
			}
			else
			{
				var path = "FSM/NPCStateMachine";
				GameObject statemachinePrefab = Game.Resource.Load<GameObject>(path);

				if (statemachinePrefab == null)
				{
					Logger.Log(string.Format("找不到NPCStateMachine, 路徑: {0}", path), Logger.LogLevel.ERROR);
					isDone = true;
					return;
				}

				// Unlike the player, every NPC gets its own state machine object from the pool,
				// renamed with a "_{id}" suffix so that instances can be told apart.
				GameObject pool_go = Game.WorldPool.GetObjectFromPool("NPCStateMachine", statemachinePrefab, true, 1);
				pool_go.name += string.Format("_{0}", npc.Id);

				// The behaviour data supplies the spawn position, facing, interaction event,
				// optional scheduler and idle animation.
				CharacterBehaviourData behaviourData = Game.GameData.Behaviour[behaviourId];
				GameObject go = Game.WorldPool.GetObjectFromPool(prefab.name, prefab, true, 1);
				go.tag = "Npc";
				var layer = LayerMask.NameToLayer("Npc");
				go.layer = layer;
				go.transform.Traversal((child) =>
				{
					child.gameObject.layer = layer;
				});

				go.name = string.Format("{0}_{1}", prefab.name, npc.Id);
				go.OnTerrain(behaviourData.Position);
				go.transform.forward = behaviourData.Forward;

				var rb = go.AddComponentIfNotExist<Rigidbody>();
				// Mass 50 and radius 0.25 differ from the player's values. The trigger flag comes
				// from the NPC data, so a trigger NPC does not physically block other colliders.
				rb.mass = 50;
				rb.constraints = RigidbodyConstraints.FreezeRotation;
				var c = go.AddComponentIfNotExist<CapsuleCollider>();
				c.center = new Vector3(0, 0.925f, 0);
				c.height = 1.9f;
				c.radius = 0.25f;
				c.isTrigger = npc.IsTrigger;

				var actorController = go.AddComponentIfNotExist<NPCActorController>();
				actorController.OverrideDefault(exterior);

				NpcComponent npcInfo = new NpcComponent(go, npc, behaviourData);
				TransformComponent transformInfo = new TransformComponent(go.transform.position, go.transform.forward);
				NPCStateMachine npc_fsm = pool_go.GetComponent<NPCStateMachine>();
				owner?.AddComponent(actorController);
				owner?.AddComponent(transformInfo);
				owner?.AddComponent(npcInfo);
				owner?.AddComponent(npc_fsm);

				var avatarInfo = new AvatarComponent(go);
				avatarInfo.Apply(exterior.Id, npc.CharacterInfoId);
				owner?.AddComponent(avatarInfo);

				InteractiveComponent interactive = new InteractiveComponent(behaviourData.InteractiveEvent);
				owner?.AddComponent(interactive);

				// The trigger on the model is registered with the same InteractiveComponent that
				// is added to the entity.
				InteractiveTrigger trigger = go.AddComponentIfNotExist<InteractiveTrigger>();
				trigger.RegisteredEvent(interactive);

				CullingComponent cullInfo = new CullingComponent();
				owner?.AddComponent(cullInfo);

				// When a scheduler id is set, the scheduler is added to the entity before
				// SetScheduler loads the path built from GameConfig.SchedulerPath. Otherwise the
				// behaviour's stand animation, if any, replaces the controller's default.
				if (!string.IsNullOrEmpty(behaviourData.SchedulerId))
				{
					var schedulerPath = string.Format(GameConfig.SchedulerPath, behaviourData.SchedulerId);
					var schedulerInfo = new NpcSchedulerComponent(Game.Updater.Frame);
					owner?.AddComponent(schedulerInfo);
					schedulerInfo.SetScheduler(schedulerPath);
				}
				else
				{
					if (behaviourData?.Animation != null)
					{
						actorController.OverrideStand(behaviourData.Animation);
					}
				}

				// The model is left inactive after setup, with a CullingComponent on the entity.
				go.gameObject.SetActive(false);
				isDone = true;
			}
		}


	}
}
