/*
 * Stores a character's traits keyed by trait id and derives numbers from their effects. AddTrait
 * and RemoveTrait add or remove one trait at a time and also apply chain rules. Once every trait
 * in a trait's check list is present, the traits in its add list are granted, and removing that
 * trait takes them away again. The GetTraitEffect overloads walk every trait's effect list and
 * then either sum matching values, as a flat integer or as a percentage multiplier, or collect
 * buff ids.
 */
using System.Collections.Generic;
using MessagePack;
using MessagePack.Formatters;
using Fenratro.Utility;

namespace Fenratro.Data
{

    [MessagePackFormatter(typeof(GenericDictionaryFormatter<string,TraitData,CharacterTraitData>))]
    public class CharacterTraitData : EventBasedDictionary<string, TraitData>
    {
        public CharacterTraitData()
        {
        }

        /// <summary>
        /// Builds the set from a list of trait ids, keying each by the Id that TraitData reports
        /// and skipping repeats; a null list gives an empty set, and no chain rules run here.
        /// </summary>
        public CharacterTraitData(List<string> table)
        {
            if (table == null) return;
            for (int i = 0; i < table.Count; i++)
            {
                TraitData traitData = new TraitData(table[i]);
                if (!ContainsKey(traitData.Id))
                    Add(traitData.Id, traitData);
            }
        }

        public void AddTrait(string id)
        {
            if (!ContainsKey(id))
            {
                TraitData traitData = new TraitData(id);
                Add(traitData.Id, traitData);

                // Chain rules run only when the trait's definition has both lists; the check
                // happens after the add, so a check list naming this trait can pass.
                if (traitData.Item != null && traitData.Item.CheckChainTraitList != null && traitData.Item.AddChainTraitList != null)
                    check_add_chain_trait(traitData.Item.CheckChainTraitList, traitData.Item.AddChainTraitList);
            }
        }

        public void RemoveTrait(string id)
        {
            if (ContainsKey(id))
            {
                // The entry is read before removal because its chain lists are still needed after
                // it is gone.
                TraitData traitData = this[id];
                Remove(id);

                if (traitData.Item != null && traitData.Item.CheckChainTraitList != null && traitData.Item.AddChainTraitList != null)
                    check_remove_chain_trait(traitData.Item.CheckChainTraitList, traitData.Item.AddChainTraitList);
            }
        }

        void check_remove_chain_trait(List<string> checklist, List<string> addlist)
        {
            // Every id in the add list is removed if present, whether it came from the chain or
            // was added on its own.
            for (int i = 0; i < addlist.Count; i++)
            {
                if (ContainsKey(addlist[i]))
                {
                    Remove(addlist[i]);
                }
            }
        }

        void check_add_chain_trait(List<string> checklist, List<string> addlist)
        {
            // Example: check list [A, B] with add list [C]; if A and B are both present, C is
            // added, and if B is missing nothing changes.
            bool hasAll = true;
            for (int i = 0; i < checklist.Count; i++)
            {
                string _trait = checklist[i];
                if (!ContainsKey(_trait))
                {
                    hasAll = false;
                    break;
                }
            }

            if (!hasAll) return;

            for (int i = 0; i < addlist.Count; i++)
            {
                if (!ContainsKey(addlist[i]))
                {
                    TraitData traitData = new TraitData(addlist[i]);
                    Add(traitData.Id, traitData);
                }
            }
        }
        #region 計算公式，取得特性對武功的影響
        public int GetTraitEffect(CharacterUpgradableProperty prop)
        {
            int finalValue = 0;
            foreach (var pair in this)
            {
                if (pair.Value.Item == null) continue;
                TraitEffect fx;
                for (int i = 0; i < pair.Value.Item.TraitEffects.Count; i++)
                {
                    fx = pair.Value.Item.TraitEffects[i];
                    if (fx.Type != TraitEffectType.BaseProperty) continue;
                    if (fx.Property != prop) continue;
                    // Each value is truncated to int before summing, so effects of 2.7 and 3.5
                    // give 5, not 6; an empty set gives 0.
                    finalValue += (int)fx.Value;
                }
            }
            return finalValue;
        }

        public float GetTraitEffect(TraitEffectType type, CharacterUpgradableProperty prop)
        {
            float finalValue = 0;
            foreach (var pair in this)
            {
                if (pair.Value.Item == null) continue;
                TraitEffect fx;
                for (int i = 0; i < pair.Value.Item.TraitEffects.Count; i++)
                {
                    fx = pair.Value.Item.TraitEffects[i];
                    // Only UpgradableProperty effects for the given property count, and the sum is
                    // read as a percent: effects of 10 and 5 return 1.15, and no match returns 1.
                    if (fx.Type != TraitEffectType.UpgradableProperty) continue;
                    if (fx.Property != prop) continue;
                    finalValue += fx.Value;
                }
            }
            return 1 + finalValue / 100;
        }

        public float GetTraitEffect(TraitEffectType type, int skilltype)
        {
            float finalValue = 0;
            // Effects are matched by comparing their Id with the decimal text of skilltype, so 3
            // matches the Id "3".
            string skill = skilltype.ToString();
            foreach (var pair in this)
            {
                if (pair.Value.Item == null) continue;
                TraitEffect fx;
                for (int i = 0; i < pair.Value.Item.TraitEffects.Count; i++)
                {
                    fx = pair.Value.Item.TraitEffects[i];
                    if (fx.Type != type) continue;
                    if (fx.Id != skill) continue;
                    finalValue += fx.Value;
                }
            }
            return 1 + finalValue / 100;
        }

        public float GetTraitEffect(TraitEffectType type)
        {
            float finalValue = 0;
            foreach(var pair in this)
            {
                if (pair.Value.Item == null) continue;
                TraitEffect fx;
                for (int i = 0; i < pair.Value.Item.TraitEffects.Count; i++)
                {
                    fx = pair.Value.Item.TraitEffects[i];
                    // Sums every effect of the given type across all traits, added as a percent to
                    // a multiplier of 1.
                    if (fx.Type != type) continue;
                    finalValue += fx.Value;
                }
            }
            return 1 + finalValue / 100;
        }

        public List<string> GetTraitEffect()
        {
            List<string> finalBufferIds = new List<string>();
            foreach(var pair in this)
            {
                if (pair.Value.Item == null) continue;
                TraitEffect fx;
                for (int i = 0; i < pair.Value.Item.TraitEffects.Count; i++)
                {
                    fx = pair.Value.Item.TraitEffects[i];
                    if (fx.Type != TraitEffectType.SelfBuffer) continue;
                    // Ids are collected in iteration order and repeats are kept, so two traits
                    // granting the same buff list it twice.
                    finalBufferIds.Add(fx.Id);
                }
            }
            return finalBufferIds;
        }
        #endregion
    }
    
}
