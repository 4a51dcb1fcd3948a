/*
 * Swaps body-part meshes, accessories and weapons on one character object and forwards emotion
 * changes. The constructor indexes every child transform by name in a shared dictionary. The part
 * and attach-point indexers, bone copying and collider remapping all read and rewrite that
 * dictionary. Changing a part copies a source prefab's skinned mesh onto the matching renderer,
 * reusing existing bones by name and creating the rest; the names of created bones are kept per
 * part so the next change can drop them. Weapons are placed as accessories on wearing points and
 * can be moved to hand points, and the character's equip data is watched so a weapon change
 * re-dresses the character.
 */
using System.Collections.Generic;
using UnityEngine;

using Artemis;
using Artemis.Attributes;
using Artemis.Interface;
using Artemis.System;

using Fenratro.Data;
using Fenratro.Actor;
using Fenratro.Utility;

namespace Fenratro.Features.Wearing
{
    [ArtemisComponent]
	public class AvatarComponent : IGameComponent
    {
		#region 屬性
		/// <summary>
		/// Taken from the same object in the constructor; ChangeWeapon calls into it whenever an
		/// exterior is found.
		/// </summary>
		private Actor.ActorController actorController;

		/// <summary>
		/// 外觀ID
		/// </summary>
		private string exteriorId;
		/// <summary>
		/// 角色ID
		/// </summary>
		private string infoId;

		/// <summary>
		/// 裝備部位
		/// </summary>
		public SkinnedMeshRenderer this[RendererType part]
		{
			get
			{
				// Renderers are found by the enum name, so a RendererType value resolves only when
				// a child object carries exactly that name; otherwise null is returned.
				var key = part.ToString();
				if (transform.ContainsKey(key))
				{
					return transform[key].GetComponent<SkinnedMeshRenderer>();
				}

				return null;
			}
		}
		/// <summary>
		/// 配戴點
		/// </summary>
		public Transform this[AttachPointType point]
		{
			get
			{
				// Attach points resolve the same way, by exact child name, and return null when no
				// such child exists.
				var key = point.ToString();
				if (transform.ContainsKey(key))
				{
					return transform[key];
				}

				return null;
			}
		}
        #endregion

        /// <summary>
        /// 身上的骨架
        /// </summary>
        private Dictionary<string, Transform> transform = new Dictionary<string, Transform>();
        /// <summary>
        /// 所有身上的物理骨架
        /// </summary>
        private List<DynamicBone> dynamicBones = new List<DynamicBone>();
        /// <summary>
        /// 表情
        /// </summary>
        private ActorEmotion emotion = null;
        /// <summary>
        /// 所有身上的物理碰撞器
        /// </summary>
        private Dictionary<string, DynamicBoneCollider> dynamicBoneColliders = new Dictionary<string, DynamicBoneCollider>();
        /// <summary>
        /// 不一致的骨架
        /// </summary>
        /// <remarks>和初始角色的骨架名稱匹配</remarks>
        private Dictionary<RendererType, List<string>> extraBone = new Dictionary<RendererType, List<string>>();

        /// <summary>
        /// 武器資訊
        /// </summary>
        private class WeaponInfo
        {
			/// <summary>
			/// 配戴點
			/// </summary>
			public AttachPointType WearingPoint;
			/// <summary>
			/// 配戴的武器
			/// </summary>
			public GameObject WearingObject;
			/// <summary>
			/// 手持的配戴點
			/// </summary>
			public AttachPointType HandheldPoint;
			/// <summary>
			/// 手持的武器
			/// </summary>
			public GameObject HandheldObject;
            /// <summary>
            /// 位移偏移值
            /// </summary>
            public Vector3 PositionOffset;
            /// <summary>
            /// 旋轉偏移值
            /// </summary>
            public Quaternion RotationOffset;
        }
        /// <summary>
        /// 武器資訊
        /// </summary>
        private WeaponInfo[] weaponInfos = new WeaponInfo[2];
        /// <summary>
        /// 等待銷毀的物件
        /// </summary>
        private GameObject waitDestory = null;
        /// <summary>
        /// 手持方向
        /// </summary>
        private enum HaneheldDirection
        {
			/// <summary>
			/// The value doubles as the index into weaponInfos, so Right is slot 0 and Left is slot
			/// 1.
			/// </summary>
			Right = 0,
            Left = 1
        }

        /// <summary>
        /// Only the first transform with a given name is indexed, so later objects with the same
        /// name cannot be reached by name. GetComponentsInChildren also returns go itself.
        /// </summary>
        public AvatarComponent(GameObject go)
        {
			transform.Clear();

            // 收集所有和本體的骨架，方便後續使用
            Transform[] transforms = go.transform.GetComponentsInChildren<Transform>();
            foreach (var item in transforms)
            {
                if (item == null)
                    continue;

                if (transform.ContainsKey(item.name))
                    continue;

                transform.Add(item.name, item);
            }

            emotion = go.GetComponent<ActorEmotion>();
            actorController = go.GetComponent<ActorController>();
            // extraBone gets an empty list only for renderer parts found here, and the private
            // ChangePart reads that list for the part it changes.
            var types = System.Enum.GetValues(typeof(RendererType));
            foreach (RendererType type in types)
            {
                var item = this[type];
                if (item == null)
                {
                    Logger.Log($"{"AvatarComponent"} : Can't find {type}");
                }
                else
                {
                    extraBone.Add(type, new List<string>());
                }
            }

            // Dictionary.Add throws on a second collider with the same name, so collider names
            // must be unique under go.
            var colliders = go.GetComponentsInChildren<DynamicBoneCollider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                dynamicBoneColliders.Add(colliders[i].name, colliders[i]);
            }
        }

        public void OnEnabled(Entity e)
        {
        }
        public void OnDisabled(Entity e)
        {
            // Unsubscribes from the current character's equip changes so a disabled avatar stops
            // reacting; Apply subscribes the same handler.
            var data = string.IsNullOrEmpty(infoId) ? null : Game.GameData.Character[infoId]?.Equip;
            if (data != null)
                data.ValueChanged -= OnEquipChanged;
        }

        /// <summary>
        /// 套用外觀
        /// </summary>
        /// <param name="appearance"></param>
        public void Apply(Appearance appearance)
        {
            // A null appearance is ignored. Otherwise hair, head and body are swapped in that
            // order and the face is reset to the general emotion.
            if (appearance == null)
                return;

            ChangePart(RendererType.hair, appearance);
            ChangePart(RendererType.head, appearance);
            ChangePart(RendererType.body, appearance);

            ChangeEmotion(EmotionType.General);
        }
        /// <summary>
        /// 套用外觀
        /// </summary>
        /// <param name="exteriorId">外觀ID</param>
        /// <param name="infoId">角色ID</param>
        public void Apply(string exteriorId, string infoId)
        {
            // An empty exterior id leaves the current character, its subscription and its weapon
            // untouched.
            if (string.IsNullOrEmpty(exteriorId))
                return;

            // 取消前一個角色的裝備改變通知
            var oldEquip = string.IsNullOrEmpty(this.infoId) ? null : Game.GameData.Character[this.infoId]?.Equip;
            if (oldEquip != null)
                oldEquip.ValueChanged -= OnEquipChanged;

            this.exteriorId = exteriorId;
            this.infoId = infoId;

            // 角色的裝備改變，更換外觀
            var data = Game.GameData.Character[infoId];
            if (data != null)
            {
                var equipData = Game.GameData.Character[infoId].Equip;
                if (equipData != null)
                {
                    equipData.ValueChanged += OnEquipChanged;
                }
            }

            ChangeEmotion(EmotionType.General);
            // ResetWeapon reads the new infoId, so it must run after the assignment above.
            ResetWeapon();
        }

        #region 全身換裝
        /// <summary>
        /// 更換部位
        /// </summary>
        /// <param name="part"></param>
        /// <param name="appearance">外觀</param>
        public void ChangePart(RendererType part, Appearance appearance)
        {
			string model = string.Empty;
			// Parts other than hair, head and body keep an empty model, and nothing changes.
			switch (part)
			{
				case RendererType.hair:
					model = appearance.Hair;
					break;
				case RendererType.head:
					model = appearance.Head;
					break;
				case RendererType.body:
					model = appearance.Body;
					break;
			}

			if (!string.IsNullOrEmpty(model))
			{
				// GameConfig.ModelPath is formatted with gender, size and model as arguments 0, 1
				// and 2.
				string path = string.Format(GameConfig.ModelPath, appearance.Gender, appearance.Size, model);
				ChangePart(part, path);
			}
        }
        /// <summary>
        /// 更換部位
        /// </summary>
        /// <param name="part"></param>
        /// <param name="path">物件路徑</param>
        public void ChangePart(RendererType part, string path)
        {
            if (string.IsNullOrEmpty(path))
                return;

            // A missing prefab leaves the part as it was.
            var go = Game.Resource.Load<GameObject>(path);
            if (go == null)
                return;
            ChangePart(part, go);
        }
        /// <summary>
        /// 更換部位
        /// </summary>
        private void ChangePart(RendererType part, GameObject go)
        {
            // Skips parts the avatar has no renderer for.
            if (transform == null || this[part] == null)
                return;

            // The new prefab must hold a child named after the part. If that child is missing, or
            // has no SkinnedMeshRenderer, the part's mesh is cleared, which hides the part instead
            // of keeping the old look.
            var newPart = go.transform.Find(part.ToString());
            var renderer = newPart?.GetComponent<SkinnedMeshRenderer>();
            if (newPart == null || renderer == null)
            {
                this[part].sharedMesh = null;
                return;
            }

            try
            {
                // Returns the names of the bones it had to create; those names replace this part's
                // extra-bone list below.
                var bones = CopySkinnedMeshRenderer(renderer, this[part], extraBone[part]);

                // 舊骨骼不存在新骨骼
                foreach (var extra in extraBone[part])
                {
                    // An old extra bone whose name was created again has already been replaced in
                    // the dictionary during copying, so only old extras that were not recreated
                    // are destroyed here. Example: old extras {A, B}, new bones {B, C}. A is
                    // destroyed here, B was swapped during copying, and C is kept.
                    bool isExist = false;
                    foreach (var bone in bones)
                    {
                        if (extra == bone)
                        {
                            isExist = true;
                        }
                    }

                    if (!isExist)
                    {
                        transform[extra].gameObject.Destroy();
                        transform.Remove(extra);
                    }
                }
                extraBone[part] = bones;
            }
            catch (System.Exception ex)
            {
                // Any failure while copying is logged and leaves extraBone[part] unchanged,
                // because the assignment above is skipped.
                Debug.Log(ex);
            }
        }
        /// <summary>
        /// 複製一個角色的骨架到另一個角色
        /// </summary>
        /// <param name="src">原始的角色骨架</param>
        /// <param name="dst">要複製的骨架</param>
        /// <param name="extraBone">多出來的骨骼</param>
        /// <returns>會直接影響角色骨架</returns>
        private List<string> CopySkinnedMeshRenderer(SkinnedMeshRenderer src, SkinnedMeshRenderer dst, List<string> extraBone)
        {
            // 驗證
            if (src == null) throw new System.ArgumentNullException(nameof(src));
            if (dst == null) throw new System.ArgumentNullException(nameof(dst));

            #region 尋找角色目前的骨骼
            // The character's current bones are gathered from the renderer parent's hierarchy by
            // name, keeping the first occurrence.
            var dstBones = new Dictionary<string, Transform>();
            foreach (var item in dst.transform.parent.GetComponentsInChildren<Transform>())
            {
                if (dstBones.ContainsKey(item.name))
                {
                    continue;
                }

                dstBones.Add(item.name, item.transform);
            }
            #endregion

            #region 建立新的骨架
            var srcBones = new Dictionary<string, Transform>();
            foreach (var item in src.bones)
            {
                if (srcBones.ContainsKey(item.name))
                {
                    continue;
                }

                srcBones.Add(item.name, item.transform);
            }

            var newBones = new Dictionary<string, Transform>();
            var newGameObjects = new List<Transform>();
            var newBonesList = new List<string>();
            foreach (var pair in srcBones)
            {
                // A source bone reuses the character's bone of the same name unless that bone is
                // missing or was itself created for this part last time. Those extra bones are
                // always rebuilt from the source's local transforms.
                bool isSameBone = true;
                // 判斷是否不一樣
                if (dstBones.ContainsKey(pair.Key))
                {
                    foreach (var bone in extraBone)
                    {
                        if (bone == pair.Key)
                        {
                            isSameBone = false;
                            break;
                        }
                    }
                }
                else
                {
                    isSameBone = false;
                }

                if (isSameBone)
                {
                    newBones.Add(pair.Key, dstBones[pair.Key]);
                    continue;
                }

                // A created bone replaces any same-named entry in the shared dictionary and
                // destroys the old object, so later name lookups reach the new bone.
                var go = new GameObject(pair.Key);
                newGameObjects.Add(go.transform);
                newBones.Add(pair.Key, go.transform);
                newBonesList.Add(pair.Key);

                if (transform.ContainsKey(pair.Key))
                {
                    transform[pair.Key].gameObject.Destroy();
                    transform.Remove(pair.Key);
                }
                transform.Add(pair.Key, go.transform);
            }
            foreach (var item in newGameObjects)
            {
                try
                {
                    // Each created bone is parented to the new bone named like its source parent,
                    // which can be a reused character bone or another created bone. All created
                    // objects exist before this loop, so creation order does not matter. If the
                    // parent name is not among the source bones, it is logged, the lookup's
                    // exception is caught, and the bone stays at the scene root.
                    var boneName = srcBones[item.name].parent.name;
                    if (!newBones.ContainsKey(boneName))
                    {
                        Logger.Log(boneName);
                    }

                    item.parent = newBones[boneName];
                    item.localPosition = srcBones[item.name].localPosition;
                    item.localRotation = srcBones[item.name].localRotation;
                    item.localScale = srcBones[item.name].localScale;
                }
                catch (System.Exception ex)
                {
                    Logger.Log(ex);
                }
            }
            #endregion

            #region 調整角色骨骼
            // 骨架的處理＝＝
            Transform[] fullBones = new Transform[src.bones.Length];
            // The bone order must match src.bones index for index, because the mesh's bone weights
            // refer to bones by index.
            for (int i = 0; i < fullBones.Length; i++)
            {
                fullBones[i] = newBones[src.bones[i].name];
            }
            dst.bones = fullBones;
            #endregion

            #region 複寫參數到目標上
            dst.sharedMesh = src.sharedMesh;
            dst.materials = src.sharedMaterials;
            dst.material = src.sharedMaterial;
            #endregion

            #region 複製所有骨架的碰撞器
            // Colliders under the source root bone are copied onto same-named objects in the
            // character, and a collider component is added where none exists; names the character
            // lacks are skipped. The collider table is updated so ChangeAccessory finds the new
            // components.
            var colliders = src.rootBone.GetComponentsInChildren<DynamicBoneCollider>();
            foreach (var collider in colliders)
            {
                if (!transform.ContainsKey(collider.name))
                {
                    continue;
                }

                var child = transform[collider.name].gameObject;
                var target = child.GetComponent<DynamicBoneCollider>() ?? child.AddComponent<DynamicBoneCollider>();
                collider.CopyMemberTo(target);

                if (dynamicBoneColliders.ContainsKey(child.name))
                {
                    dynamicBoneColliders[child.name] = target;
                }
                else
                {
                    dynamicBoneColliders.Add(child.name, target);
                }
            }
            #endregion

            #region 複製骨架的物理參數到角色身上
            var sourceDynamicBones = src.GetComponents<DynamicBone>();
            var targetDynamicBones = dst.GetComponents<DynamicBone>();
            // All DynamicBone components on the target renderer are destroyed and recreated from
            // the source, and the dynamicBones list is kept in step.
            foreach (var item in targetDynamicBones)
            {
                // 移除角色身體目前已配戴的物理參數
                dynamicBones.Remove(item);
                Object.Destroy(item);
            }
            foreach (var sourceBone in sourceDynamicBones)
            {
                if (!sourceBone)
                {
                    continue;
                }

                // 為角色身體增加骨架的物理參數
                var targetBone = dst.gameObject.AddComponent<DynamicBone>();
                if (targetBone) dynamicBones.Add(targetBone);

                // 複製物件的物理參數到角色身上
                sourceBone.CopyMemberTo(targetBone);

                // Copied references still point into the source prefab, so they are remapped by
                // name onto the character's own transforms. Root and reference object keep what
                // CopyMemberTo set when no name matches, while unmatched colliders and exclusions
                // are dropped from the rebuilt lists.
                if (sourceBone.m_Root && transform.ContainsKey(sourceBone.m_Root.name))
                {
                    targetBone.m_Root = transform[sourceBone.m_Root.name];
                }
                if (sourceBone.m_Colliders != null)
                {
                    targetBone.m_Colliders = new List<DynamicBoneColliderBase>();
                    foreach (var collider in sourceBone.m_Colliders)
                    {
                        if (collider == null || !transform.ContainsKey(collider.name))
                        {
                            continue;
                        }

                        var child = transform[collider.name];
                        var dynamicBoneCollider = child.GetComponent<DynamicBoneCollider>();

                        targetBone.m_Colliders.Add(dynamicBoneCollider);
                    }
                }
                if (sourceBone.m_Exclusions != null)
                {
                    targetBone.m_Exclusions = new List<Transform>();
                    foreach (var exclusion in sourceBone.m_Exclusions)
                    {
                        if (exclusion == null || !transform.ContainsKey(exclusion.name))
                        {
                            continue;
                        }

                        var childTransform = transform[exclusion.name];

                        targetBone.m_Exclusions.Add(childTransform);
                    }
                }

                if (sourceBone.m_ReferenceObject && transform.ContainsKey(sourceBone.m_ReferenceObject.name))
                {
                    targetBone.m_ReferenceObject = transform[sourceBone.m_ReferenceObject.name];
                }
            }
            #endregion

            // Only the names of created bones are returned; reused bones never enter the extra
            // list.
            return newBonesList;
        }
        #endregion

        #region 配件
        /// <summary>
        /// 卸下所有配件
        /// </summary>
        public void RemoveAllAccessory()
        {
            // Passing no prefab name destroys the first child of each attach point. That also
            // removes handheld weapons, because HandheldWeapon moves them to the first sibling
            // under the hand points.
            var types = System.Enum.GetValues(typeof(AttachPointType));
            foreach (AttachPointType type in types)
            {
                ChangeAccessory(type);
            }
        }
        /// <summary>
        /// 配件
        /// </summary>
        /// <param name="point">配戴點</param>
        /// <param name="prefabName">配件的預製物名稱</param>
        /// <returns>
        /// 配戴的預製物物件
        /// <para>* 有配戴相同武器時回傳舊的武器，否則回傳配戴的新武器</para>
        /// </returns>
        public GameObject ChangeAccessory(AttachPointType point, string prefabName = "", bool isMirror = false)
        {
            // A point missing from the character logs an error and returns null, which
            // ChangeWeapon then stores as the wearing object.
            if (this[point] == null)
            {
                Logger.LogError($"這隻腳色沒有配戴點{point.ToString()}");
                return null;
            }

            // 卸下裝備
            if (this[point].childCount > 0)
            {
                // Only the first child is treated as the worn accessory.
                var item = this[point].GetChild(0);

                // 參數設定不配戴時直接卸下
                if (prefabName.IsNullOrEmpty())
                {
                    // DestroyImmediate removes the child at once, so the point is empty before a
                    // new accessory is parented, and child 0 is the new accessory on the next
                    // call.
                    GameObject.DestroyImmediate(item.gameObject);
                    return null;
                }
                // 相同的配件不卸下
                else if (item.name == prefabName || item.name == prefabName + "(Clone)")
                {
                    // Instantiate names copies with a (Clone) suffix, so both name forms count as
                    // already worn, and the existing object is returned without reloading.
                    return item.gameObject;
                }
                // 不同配件時進入卸下流程
                else
                {
                    GameObject.DestroyImmediate(item.gameObject);
                }
            }

            // 不配戴
            if (prefabName.IsNullOrEmpty())
                return null;

            // 實例化腳本
            var path = string.Format("Character/All_Accessory/Prefab/{0}.prefab", prefabName);
            // A missing prefab leaves the point empty and returns null, because any old accessory
            // was already removed above.
            var prefab = Game.Resource.Load<GameObject>(path);
            if (prefab == null)
                return null;

            var Accessory = prefab.Instantiate();

            // 設置layer
            Accessory.transform.Traversal((child) =>
            {
                // Every object in the accessory takes the attach point's layer, so the accessory
                // shares the character's layer.
                child.gameObject.layer = this[point].gameObject.layer;
            });

            // 設置transform
            Accessory.transform.parent = this[point];
            Accessory.transform.localPosition = Vector3.zero;
            Accessory.transform.localRotation = Quaternion.identity;
            // 翻轉模型
            if (isMirror)
            {
                // Mirroring flips local X; ChangeWeapon uses it for left-side weapons.
                Accessory.transform.localScale = new Vector3(-1, 1, 1);
            }

            #region 配置物理參數
            var colliders = new List<DynamicBoneColliderBase>();
            void Add(string name)
            {
                if (dynamicBoneColliders.ContainsKey(name))
                {
                    colliders.Add(dynamicBoneColliders[name]);
                }
            }

            // Hand points get no colliders. Back and pelvis points collect the character's body
            // colliders by bone name, skipping names that are not in the table.
            switch (point)
            {
                case AttachPointType.ha_Hand_L:
                case AttachPointType.ha_Hand_R:
                    break;

                case AttachPointType.ha_Spine1_B:
                    Add("Bip001 Spine");
                    Add("Bip001 Spine1");
                    Add("Bip001 Pelvis");
                    break;

                case AttachPointType.ha_Pelvis_L:
                case AttachPointType.ha_Pelvis_R:
                    Add("Bip001 Pelvis");
                    Add("Bip001 Spine");
                    Add("Bip001 L Thigh");
                    Add("Bip001 R Thigh");
                    Add("Bip001 L Calf");
                    Add("Bip001 R Calf");
                    break;
            }

            // 配置骨架的碰撞器
            if (colliders.Count > 0)
            {
                // Every DynamicBone in the accessory gets the same list instance.
                var boneComponent = Accessory.GetComponentsInChildren<DynamicBone>();
                for (int j = 0; j < boneComponent.Length; j++)
                {
                    boneComponent[j].m_Colliders = colliders;
                }
            }
            #endregion

            return Accessory;
        }
        #endregion

        #region 手持武器
        /// <summary>
        /// 取得或設定手持模式
        /// </summary>
        public bool IsHandheld
        {
            get
            {
                return isHandheld;
            }
            set
            {
                // Only a real change moves weapons, so setting the same value twice does nothing.
                // The field is assigned before ChangeWeaponPoint runs because that method reads
                // it.
                if (isHandheld == value)
                    return;

                isHandheld = value;
                ChangeWeaponPoint();
            }
        }
        private bool isHandheld;
        /// <summary>
        /// 取得或設定是否有配戴
        /// </summary>
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                // 不做相同值的處理
                if (isActive == value)
                    return;

                isActive = value;
                // Shows or hides both the worn object and the held object of every weapon slot.
                WeaponActive();
            }
        }
        private bool isActive;
        /// <summary>
        /// 裝備資料改變
        /// </summary>
        public void OnEquipChanged(EquipType type, string id)
        {
            // 武器以外的武器不處裡
            if (type != EquipType.Weapon)
                return;

            // The id is resolved to item data and passed on; a null item makes ChangeWeapon remove
            // both weapons.
            var weapon = Game.Data.Get<Props>(id);
            ChangeWeapon(weapon);
        }
        /// <summary>
        /// 重設武器
        /// </summary>
        public void ResetWeapon()
        {
            // Every attach point is cleared first, so the re-equip below starts from empty points
            // and ChangeAccessory never returns a leftover matching accessory.
            RemoveAllAccessory();
            var equipData = Game.GameData.Character[infoId]?.Equip;
            if (equipData == null)
            {
                Logger.Log($"CharacterInfo : {infoId} 的資料是否沒建立 or 如果有建立在回報");
                return;
            }

            ChangeWeapon(equipData.GetEquip(EquipType.Weapon));
        }
        /// <summary>
        /// 更換武器
        /// </summary>
        /// <param name="weapon">武器道具資料</param>
        /// <remarks>武器為null時，卸下武器</remarks>
        public void ChangeWeapon(Props weapon, CharacterExteriorData exterior = null)
        {
            // The category stays empty when unequipping, so the animation override then gets no
            // weapon category.
            string category = string.Empty;
            if (weapon != null)
            {
                // 非武器不處裡
                if (weapon.PropsType != PropsType.Weapon)
                    return;

                var weaponCategory = weapon.PropsCategory;
                // 取得武器資訊
                for (int i = 0; i < weaponInfos.Length; i++)
                {
                    // Slot i maps to a direction: 0 is right and 1 is left. A single-hand weapon
                    // yields no left info, so slot 1 is cleared. Dual wielding fills both slots,
                    // with the right weapon on ha_Pelvis_L and the left on ha_Pelvis_R.
                    var direction = (HaneheldDirection)i;
                    var info = GetWeaponInfo(direction, weaponCategory);
                    if (info == null)
                    {
                        RemoveWeapon(i);
                        continue;
                    }

                    // 卸下前一個武器
                    if (IsHandheld && weaponInfos[i]?.HandheldObject != null)
                        GameObject.DestroyImmediate(weaponInfos[i].HandheldObject);
                    // The old objects are destroyed before ChangeAccessory runs, so the same model
                    // is instantiated fresh instead of the existing object being returned.
                    if (weaponInfos[i]?.WearingObject != null)
                        GameObject.DestroyImmediate(weaponInfos[i].WearingObject);

                    // 配戴
                    bool isMirror = direction == HaneheldDirection.Left;
                    info.WearingObject = ChangeAccessory(info.WearingPoint, weapon.Model, isMirror);
                    if (IsHandheld)
                        info.HandheldObject = HandheldWeapon(info);
                    if (info.WearingObject != null)
                    {
                        // New weapons follow the current IsActive state.
                        info.WearingObject.SetActive(IsActive);
                    }
                    weaponInfos[i] = info;
                }

                category = weapon.PropsCategory.ToString();
            }
            else
            {
                for (int i = 0; i < weaponInfos.Length; i++)
                    RemoveWeapon(i);
            }

            // Without a passed exterior, the stored exterior id is looked up. The controller then
            // gets the weapon category string, which is empty when unarmed.
            if (exterior == null && !exteriorId.IsNullOrEmpty())
                exterior = Game.GameData.Exterior[exteriorId];
            if (exterior != null)
                actorController.OverrideDefault(exterior, category);
        }
        /// <summary>
        /// 卸下指定方向的武器
        /// </summary>
        private void RemoveWeapon(int index)
        {
            // Destroys both objects of one slot and clears the slot; an empty slot is ignored.
            var info = weaponInfos[index];
            if (info == null)
                return;

            if (info.HandheldObject != null)
                GameObject.DestroyImmediate(info.HandheldObject);
            if (info.WearingObject != null)
                GameObject.DestroyImmediate(info.WearingObject);
            weaponInfos[index] = null;
        }
        /// <summary>
        /// 取得武器資訊
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        private WeaponInfo GetWeaponInfo(HaneheldDirection direction, PropsCategory category)
        {
            WeaponInfo info = null;
            // Right always gets info: worn at the left pelvis for Short and DualWielding, and on
            // the back otherwise. Left gets info only for DualWielding. Returning null tells
            // ChangeWeapon to clear that slot.
            if (direction == HaneheldDirection.Right)
            {
                info = new WeaponInfo
                {
                    HandheldPoint = AttachPointType.ha_Hand_R,
                    WearingPoint = category switch
                    {
                        PropsCategory.Short => AttachPointType.ha_Pelvis_L,
                        PropsCategory.DualWielding => AttachPointType.ha_Pelvis_L,
                        _ => AttachPointType.ha_Spine1_B
                    }
                };
            }
            else if (category == PropsCategory.DualWielding)
            {
                info = new WeaponInfo
                {
                    HandheldPoint = AttachPointType.ha_Hand_L,
                    WearingPoint = AttachPointType.ha_Pelvis_R
                };
            }

            return info;
        }
        /// <summary>
        /// 手持武器
        /// </summary>
        /// <param name="info">武器資訊</param>
        /// <returns>手持的武器</returns>
        private GameObject HandheldWeapon(WeaponInfo info)
        {
            if (info == null)
                return null;

            // Moves the first child of the worn model whose name starts with ha_Hand to the hand
            // point. Its local offset is recorded so WearingWeapon can put it back exactly. A
            // model without such a child returns null and stays fully worn.
            GameObject wearing = info.WearingObject;
            if (wearing == null)
            {
                Logger.LogError("配戴點沒有任何武器");
                return null;
            }

            for (int i = 0; i < wearing.transform.childCount; i++)
            {
                var weapon = wearing.transform.GetChild(i);
                // 不是武器
                if (!weapon.name.StartsWith("ha_Hand"))
                {
                    continue;
                }

                info.PositionOffset = weapon.localPosition;
                info.RotationOffset = weapon.localRotation;
                weapon.SetParent(this[info.HandheldPoint]);
                // As the first sibling, it becomes child 0 of the hand point, which is the child
                // ChangeAccessory and RemoveAllAccessory act on.
                weapon.SetAsFirstSibling();
                weapon.localPosition = Vector3.zero;
                weapon.localRotation = Quaternion.identity;
                weapon.gameObject.SetActive(IsActive);

                return weapon.gameObject;
            }

            return null;
        }
        /// <summary>
        /// 配戴武器
        /// </summary>
        /// <param name="info">武器資訊</param>
        /// <returns></returns>
        private void WearingWeapon(WeaponInfo info)
        {
            if (info == null)
                return;

            GameObject weapon = info.HandheldObject;
            if (weapon == null)
            {
                Logger.LogError("手上沒有任何武器");
                return;
            }
            // Reverses HandheldWeapon using the offsets it saved. WearingObject must still exist,
            // since its transform becomes the parent.
            weapon.transform.SetParent(info.WearingObject.transform);
            weapon.transform.SetAsFirstSibling();
            weapon.transform.localPosition = info.PositionOffset;
            weapon.transform.localRotation = info.RotationOffset;
            weapon.SetActive(true);
        }
        /// <summary>
        /// 改變武器配戴點
        /// </summary>
        private void ChangeWeaponPoint()
        {
            for (int i = 0; i < weaponInfos.Length; i++)
            {
                var info = weaponInfos[i];
                if (info == null)
                    continue;

                // Holding moves each slot's grip to its hand; stowing returns the grip to the worn
                // model and clears the handheld reference.
                if (isHandheld)
                {
                    weaponInfos[i].HandheldObject = HandheldWeapon(info);
                }
                else
                {
                    WearingWeapon(info);
                    weaponInfos[i].HandheldObject = null;
                }
            }
        }
        /// <summary>
        /// 使用武器
        /// </summary>
        private void WeaponActive()
        {
            for (int i = 0; i < weaponInfos.Length; i++)
            {
                if (weaponInfos[i] == null)
                    continue;

                if (weaponInfos[i].WearingObject != null)
                    weaponInfos[i].WearingObject.SetActive(IsActive);
                if (weaponInfos[i].HandheldObject != null)
                    weaponInfos[i].HandheldObject.SetActive(IsActive);
            }
        }
        #endregion

        #region 表情
        public void GetEmotion(Gender gender, Size size, string model)
        {

        }

        /// <summary>
        /// 表情替換
        /// </summary>
        /// <param name="type">表情類型</param>
        public void ChangeEmotion(EmotionType type)
        {
            // A character without an ActorEmotion component ignores emotion changes.
            emotion?.ChangeEmotion(type);
        }
        #endregion
    }
}
