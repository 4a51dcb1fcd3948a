/*
 * Tracks items as a dictionary from item id to InventoryData and turns item use into equipment
 * swaps and effect changes. Add, Assign, Remove and RemoveAll lock on the instance, change the
 * counts and then invoke OnInventoryChanged. The two UseProps overloads serve a battle unit and a
 * menu character. Each looks the item up through Game.Data, detaches the old slot piece's effects,
 * puts equipment into its slot, returns the old piece to the inventory, attaches the new item's
 * effects and consumes one unit. The menu version then plays a sound.
 */
using Newtonsoft.Json;
using MessagePack;
using System;
using System.Collections.Generic;
using Fenratro.Data.Converter;
using Fenratro.Battle;
using Fenratro.Utility;
using Fenratro.Events;

namespace Fenratro.Data
{
    [MessagePackFormatter(typeof(InheritableDictionaryFormatter<string, InventoryData, Inventory>))]
    public class Inventory : InheritableDictionary<string, InventoryData>
    {
        [IgnoreMember, JsonIgnore]
        public IDataProvider Data => Game.Data;
		/// <summary>
		/// A single public delegate field, invoked while the instance lock is held, so handlers run
		/// inside the lock.
		/// </summary>
		public Action OnInventoryChanged;

        public Inventory() : base()
        {
        }

		public override InventoryData this[string key]
		{
			get
			{
				if (!ContainsKey(key))
					return null;
				return dictionary[key];
			}
			set => base[key] = value;
		}

		/// <summary>
		/// Caps counts only in Assign; Add uses its own ceiling of 99999.
		/// </summary>
		const int MaxCount = 99;

		public void Add(string id, int count = 1, bool newItem = true)
		{
			lock (this)
			{
				if (ContainsKey(id))
				{
					// An existing entry keeps its IsNew flag. For example, 99990 plus 20 gives
					// 100010, which is clamped to 99999.
					this[id].Count += count;
					if (this[id].Count >= 99999)
						this[id].Count = 99999;
				}
				else
					base.Add(id, new InventoryData(Math.Min(count, 99999), newItem));
				OnInventoryChanged?.Invoke();
			}
		}

		public void Assign(string id, int count = 1)
		{
			lock (this)
			{
				if (ContainsKey(id))
				{
					// Overwrites rather than adds, then clamps: assigning 150 stores 99. A count
					// of zero or less is stored as is, and the entry stays.
					this[id].Count = count;
					if (this[id].Count >= MaxCount)
					{
						this[id].Count = MaxCount;
					}
				}
				else
				{
					base.Add(id, new InventoryData(Math.Min(count, MaxCount)));
				}

				OnInventoryChanged?.Invoke();
			}
		}

		public void Remove(string id, int count = 1)
		{
			lock (this)
			{
				if (ContainsKey(id))
				{
					this[id].Count -= count;
					// Removing 5 from a stack of 3 leaves -2, so the entry is deleted. An unknown
					// id changes nothing, but the event still fires.
					if (this[id].Count <= 0)
					{
						base.Remove(id);
					}
				}

				OnInventoryChanged?.Invoke();
			}
		}

		public void RemoveAll(string id)
		{
			lock (this)
			{
				base.Remove(id);
				OnInventoryChanged?.Invoke();
			}
		}

		public int PropsCount(string id)
		{
			if (ContainsKey(id))
				return this[id].Count;
			return 0;
		}

		/// <summary>
		/// Each effect in the item's PropsEffect list attaches itself to the user, and a null list
		/// means there is nothing to attach. The three helpers below use the same loop for the
		/// other target type or for detaching.
		/// </summary>
		private void AttachPropsEffect(Props porp, CharacterInfoData user)
		{
			if (porp.PropsEffect == null)
				return;
			for (int i = 0; i < porp.PropsEffect.Count; i++)
			{
				PropsEffect item = porp.PropsEffect[i];
				item.AttachPropsEffect(user);
			}
		}

		private void AttachPropsEffect(Props porp, Battle.WuxiaUnit user)
		{
			if (porp.PropsEffect == null)
				return;
			for (int i = 0; i < porp.PropsEffect.Count; i++)
			{
				PropsEffect item = porp.PropsEffect[i];
				item.AttachPropsEffect(user);
			}
		}

		private void DettachPropsEffect(Props porp, CharacterInfoData user)
		{
			if (porp.PropsEffect == null)
				return;
			for (int i = 0; i < porp.PropsEffect.Count; i++)
			{
				PropsEffect item = porp.PropsEffect[i];
				item.DettachPropsEffect(user);
			}
		}

		private void DettachPropsEffect(Props porp, Battle.WuxiaUnit user)
		{
			if (porp.PropsEffect == null)
				return;
			for (int i = 0; i < porp.PropsEffect.Count; i++)
			{
				PropsEffect item = porp.PropsEffect[i];
				item.DettachPropsEffect(user);
			}
		}

		/// <summary>
		/// 戰鬥中使用道具
		/// </summary>
		public void UseProps(string id, WuxiaUnit user)
		{
			Props props = GetProps(id);
			if (props == null)
				return;

			switch (props.PropsCategory)
			{
				case PropsCategory.Fist:
				case PropsCategory.Leg:
				case PropsCategory.Sword:
				case PropsCategory.Blade:
				case PropsCategory.Long:
				case PropsCategory.Short:
				case PropsCategory.Throwing:
				case PropsCategory.DualWielding:
				case PropsCategory.Special:
					// Reads the old weapon before the slot is overwritten, so its effects can be
					// detached and it can go back to the inventory marked as not new.
					Props weapon = user.info.Equip.GetEquip(EquipType.Weapon);
					if (weapon != null)
					{
						DettachPropsEffect(weapon, user);
					}
					user.info.Equip[EquipType.Weapon] = props.Id;
					if (weapon != null) Add(weapon.Id, 1, false);
					// Receives both the new weapon and the previous one; the previous one is null
					// when the slot was empty.
					user.ResetWeaponBuffer(props, weapon);
					break;

				case PropsCategory.Armor:
					Props armor = user.info.Equip.GetEquip(EquipType.Cloth);
					if (armor != null)
					{
						DettachPropsEffect(armor, user);
					}
					user.info.Equip[EquipType.Cloth] = props.Id;
					if (armor != null) Add(armor.Id, 1, false);
					break;

				case PropsCategory.Accessories:
					Props accessories = user.info.Equip.GetEquip(EquipType.Jewelry);
					if (accessories != null)
					{
						DettachPropsEffect(accessories, user);
					}
					user.info.Equip[EquipType.Jewelry] = props.Id;
					if (accessories != null) Add(accessories.Id, 1, false);
					break;
			}

			// Runs for every category, so items that match no equipment case only attach their
			// effects and are consumed.
			AttachPropsEffect(props, user);

			// Runs after the old piece was added back, so equipping a second copy of the same item
			// id leaves its count unchanged: Add gives +1 and this gives -1.
			Remove(props.Id, 1);
		}

		const string useEquip = "UISE_Equip01.wav";
		const string useMedicine = "UISE_Medicine01.wav";
		/// <summary>
		/// 選單中使用道具
		/// </summary>
		public void UseProps(string id, CharacterInfoData user)
		{
			Props props = GetProps(id);
			if (props == null)
				return;

			// Stays empty for categories without a case, so the sound path is then the UI sound
			// folder alone.
			string soundFile = string.Empty;
			switch (props.PropsCategory)
			{
				case PropsCategory.Fist:
				case PropsCategory.Leg:
				case PropsCategory.Sword:
				case PropsCategory.Blade:
				case PropsCategory.Long:
				case PropsCategory.Short:
				case PropsCategory.Throwing:
				case PropsCategory.DualWielding:
				case PropsCategory.Special:
					Props weapon = user.Equip.GetEquip(EquipType.Weapon);
					if (weapon != null)
					{
						DettachPropsEffect(weapon, user);
					}
					user.Equip[EquipType.Weapon] = props.Id;
					if (weapon != null) Add(weapon.Id, 1, false);
					soundFile = useEquip;
					break;

				case PropsCategory.Armor:
					Props armor = user.Equip.GetEquip(EquipType.Cloth);
					if (armor != null)
					{
						DettachPropsEffect(armor, user);
					}
					user.Equip[EquipType.Cloth] = props.Id;
					if (armor != null) Add(armor.Id, 1, false);
					soundFile = useEquip;
					break;

				case PropsCategory.Accessories:
					Props accessories = user.Equip.GetEquip(EquipType.Jewelry);
					if (accessories != null)
					{
						DettachPropsEffect(accessories, user);
					}
					user.Equip[EquipType.Jewelry] = props.Id;
					if (accessories != null) Add(accessories.Id, 1, false);
					soundFile = useEquip;
					break;

				case PropsCategory.Elixir:
				case PropsCategory.Herb:
					soundFile = useMedicine;
					break;
			}

			AttachPropsEffect(props, user);

			Remove(props.Id, 1);

			SoundEventArgs soundArgs = new SoundEventArgs()
			{
				Parent = Game.UI.Canvas.gameObject,
				SoundPath = GameConfig.UISoundFolder + soundFile,
				Delay = 0f,
				Is3D = false,
				SoundVolume = 1
			};
			Game.Event.Send(soundArgs);
		}

		public Props GetProps(string id)
		{
			return Data.Get<Props>(id);
		}

		public bool CheckCanUse(string id, string CharacterId)
		{
			Props props = GetProps(id);
			if (props == null)
				return false;
			if (props.Condition == null)
				return true;
			// The variable is written into the item's own condition graph and stays there after
			// the call. GetValue's result is unboxed to bool, which throws if it is null or of
			// another type.
			props.Condition.SetVariable("CharacterId", CharacterId);
			return (bool)props.Condition.GetValue();
		}
	}
}
