using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Google2u;

/// <summary>
/// A piece of gear built from one EquipDB row, with the random effects of its rarity.
/// </summary>
public class Equipment : Equippable
{
    // Slot 1 weapon, 2 to 4 armour, 5 and 6 accessories.
    public enum Kind
    {
        Weapon = 1,
        Helmet = 2,
        Armor = 3,
        Shield = 4,
        Accessory = 5
    }

    public int id;
    public Kind kind;
    public string name;
    public string img;
    public int HP;
    public int ATK;
    public int DEF;
    public List<Effect> Effects;

    public Equipment(int id, Equippable.Rarity rare, List<int> effectIds, int equipSlot = 0)
    {
        var r = DB.Instance.GenEquip(id);
        this.id = r._uid;
        kind = (Kind)r._kind;
        // The language is picked once here, as for Act.
        name = LocalizeMgr.Instance.IsJP ? r._name : r._name_en;
        img = r._image;
        HP = r._hp;
        ATK = r._atk;
        DEF = r._def;
        rarity = rare;
        Effects = effectIds.Select(z => DB.Instance.FindEffect(z)).ToList();
        equippedSlot = equipSlot;
    }

    /// <summary>
    /// A random piece of the item level (a unique one for Unique rarity) with as many random status
    /// effects as the rarity gives.
    /// </summary>
    public static Equipment Generate(int itemLv, Equippable.Rarity rare)
    {
        var row = DB.Instance.GenRandomEquipmentByItemLv(itemLv, rare == Equippable.Rarity.Unique);
        var efs = new List<int>();
        for (int i = 0; i < ProbCalc.EquippableEffectNum(rare); i++)
        {
            efs.Add(DB.Instance.FindRandomEquipEffectByRarity().id);
        }
        return new Equipment(row._uid, rare, efs);
    }

    // Power for sorting: the three stats summed.
    public int Power { get { return HP + ATK + DEF; } }

    #region OVERRIDE
    public override Sprite GetSprite
    {
        get
        {
            if (kind == Kind.Weapon)
            {
                return ImageMgr.Instance.FindWeapon(img);
            }
            return ImageMgr.Instance.FindGear(img);
        }
    }

    /// <summary>
    /// "t" gives the name coloured by rarity; any other format gives the stats and the effects, a
    /// line each.
    /// </summary>
    public override string ToString(string format)
    {
        if (format == "t")
        {
            if (rarity == Equippable.Rarity.Magic) return "<color=" + MagicNum.RARE_MAGIC + ">" + name + "</color>";
            if (rarity == Equippable.Rarity.Rare) return "<color=" + MagicNum.RARE_RARE + ">" + name + "</color>";
            if (rarity == Equippable.Rarity.Unique) return "<color=" + MagicNum.RARE_UNIQUE + ">" + name + "</color>";
            return name;
        }
        var lines = new List<string>();
        if (HP != 0) lines.Add("HP + " + HP);
        if (ATK != 0) lines.Add("ATK + " + ATK);
        if (DEF != 0) lines.Add("DEF + " + DEF);
        lines.AddRange(Effects.Select(z => z.ToString(string.Empty)));
        return string.Join("\n", lines);
    }

    /// <summary>
    /// By power, weakest first.
    /// </summary>
    public override int CompareTo(object obj)
    {
        var e = obj as Equipment;
        if (e == null) return 0;
        return Power.CompareTo(e.Power);
    }
    #endregion
}
