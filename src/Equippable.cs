using System;
using UnityEngine;

/// <summary>
/// An item the hero can put in a slot: equipment or a skill orb.
/// </summary>
public abstract class Equippable : IComparable
{
    public enum Rarity
    {
        Normal = 1,
        Magic,
        Rare,
        Unique
    }

    public Rarity rarity;
    // 0 when in no slot.
    public int equippedSlot;

    public abstract Sprite GetSprite { get; }

    /// <summary>
    /// "t" gives the title, "d" the description.
    /// </summary>
    public abstract string ToString(string format);

    public abstract int CompareTo(object obj);
}
