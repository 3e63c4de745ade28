using UnityEngine;

/// <summary>
/// The random rolls: chances, rarities and how many effects an item gets.
/// </summary>
public static class ProbCalc
{
    /// <summary>
    /// True with probability p (0 to 1).
    /// </summary>
    public static bool Judge(float p)
    {
        return Random.Range(0f, 1f) < p;
    }

    /// <summary>
    /// Effect rarity 1 to 3 (Normal, Magic, Rare): a Magic draw draws again for Rare.
    /// </summary>
    public static int Rarity()
    {
        if (!Judge(MagicNum.EquipmentMagic)) return 1;
        if (!Judge(MagicNum.EquipmentRare)) return 2;
        return 3;
    }

    /// <summary>
    /// Talent rarity 1 to 3, drawn as Rarity.
    /// </summary>
    public static int RarityTalent()
    {
        return Rarity();
    }

    /// <summary>
    /// Each Magic or Rare draw draws again for the next rarity, up to Unique; a rare chest makes its
    /// first draw at EquipmentRareFromRareTreasure.
    /// </summary>
    public static Equippable.Rarity EquippableRarityByTreasure(bool isRare)
    {
        if (!Judge(isRare ? MagicNum.EquipmentRareFromRareTreasure : MagicNum.EquipmentMagic)) return Equippable.Rarity.Normal;
        if (!Judge(MagicNum.EquipmentRare)) return Equippable.Rarity.Magic;
        if (!Judge(MagicNum.EquipmentRare)) return Equippable.Rarity.Rare;
        return Equippable.Rarity.Unique;
    }

    /// <summary>
    /// Normal 0, Magic 1, Rare 2, Unique 3.
    /// </summary>
    public static int EquippableEffectNum(Equippable.Rarity rarity)
    {
        return (int)rarity - 1;
    }
}
