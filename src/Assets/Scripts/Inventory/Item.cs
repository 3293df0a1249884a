/*
 * Holds one inventory item's account ID, table index, name, rating, category, equip flag and its
 * active and passive ability lists.
 */
using System;
using System.Collections.Generic;


public class Item
{
    public int ItemAccountID = 0;
    public int Index = 0;
    public string Name = string.Empty;
    public EUtil.ItemRating Rating = EUtil.ItemRating.Normal;
    public EUtil.ItemCategory Category = EUtil.ItemCategory.AttackRune;
    public int IsEquip = 0;

    public List<ItemAbilityData.AbilityInfo> AbilitySets = new List<ItemAbilityData.AbilityInfo>();
    public List<ItemAbilityData.AbilityInfo> PassiveAbilitySets = new List<ItemAbilityData.AbilityInfo>();

    /// <summary>
    /// Empties and nulls both lists, so the item must not be read after this.
    /// </summary>
    public void Delete()
    {
        AbilitySets.Clear();
        AbilitySets = null;
        PassiveAbilitySets.Clear();
        PassiveAbilitySets = null;
    }   
}
