/*
 * Keeps one item id string per equipment slot, addressed by EquipType or by position, and reports
 * slot changes through ValueChanged. GetEquip resolves a slot's id to Props through Game.Data and
 * returns null for an empty slot.
 */
using MessagePack;

using Newtonsoft.Json;

using EnumsNET.Unsafe;

using Fenratro.Utility;
using Fenratro.Events;
using Fenratro.Data.Converter;

namespace Fenratro.Data
{
	[MessagePackFormatter(typeof(EnumArrayFormatter<EquipType, string, CharacterEquipData>))]
	public class CharacterEquipData : EventBasedEnumArray<EquipType, string>
	{
		public event System.Action<EquipType, string> ValueChanged = null;

		public override string this[int index]
		{
			get => base[index];
			set
			{
				EquipType key = UnsafeEnums.ToObject<EquipType>(indexToEnumMapping[index]);
				if (!base[index].IsNullOrEmpty())
				{
					// Fires first with the outgoing id and then with the incoming one, each only
					// when it is non-empty, so a swap raises two events with the same argument
					// shape.
					ValueChanged?.Invoke(key, base[index]);
				}
				base[index] = value;

				if (!base[index].IsNullOrEmpty())
				{
					ValueChanged?.Invoke(key, base[index]);
				}
			}
		}

		public override string this[EquipType key]
		{
			get => base[key];
			set
			{
				if (!base[key].IsNullOrEmpty())
				{
					ValueChanged?.Invoke(key, base[key]);
				}
				base[key] = value;
				if (!base[key].IsNullOrEmpty())
				{
					ValueChanged?.Invoke(key, base[key]);
				}
			}
		}

		public CharacterEquipData()
		{
			for (int i = 0; i < Count; i++)
			{
				// Nothing can subscribe to ValueChanged before construction ends, so filling slots
				// here raises no events.
				this[i] = "";
			}
		}

		public CharacterEquipData(EnumArray<EquipType, string> table)
		{
			if (table == null)
			{
				for (int i = 0; i < Count; i++)
				{
					this[i] = "";
				}
			}
			else
			{
				for (int i = 0; i < Count; i++)
				{
					this[i] = table[i];
				}
			}
		}

		public Props GetEquip(EquipType type)
		{
			if (this[type].IsNullOrEmpty()) return null;
			return Game.Data.Get<Props>(this[type]);
		}
	}
}
