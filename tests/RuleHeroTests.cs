using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero's rules: levels from total exp, stats per level, equip slots and the item list's sorts.
/// </summary>
public class RuleHeroTests : GameTest
{
    static readonly List<int> None = new List<int>();

    // Level rows 1: 0, 2: 20, 4: 120, 5: 200, 10: 900, 30 the last; job 1 gains 500/100 HP, 200/100 ATK,
    // 100/100 DEF and SP per level over 100 HP, 20 ATK, 10 DEF, 30 SP.
    [Fact]
    public void LevelsFromTotalExp()
    {
        Boot();
        var db = DB.Instance;
        Assert.Equal(new[] { 1, 1, 2, 4, 30 }, new[] { 0, 19, 20, 199, 100000 }.Select(db.FindLv));
        Assert.Equal(0.5f, db.NextLvExpRatio(160, 4));
        Assert.Equal(40, db.NextLvRemainExp(160, 4));
        Assert.Equal(0f, db.NextLvExpRatio(9000, 30));
        Assert.Equal(0, db.NextLvRemainExp(9000, 30));

        var l = new Job(db.FindJob(1)).lvStatusMgr;
        Assert.Equal((1, 105, 22, 11, 31), (l.Lv, l.HP, l.ATK, l.DEF, l.SP));
        Assert.False(l.AddExp(19));
        Assert.True(l.AddExp(1));
        Assert.Equal((2, 110, 24, 12, 32), (l.Lv, l.HP, l.ATK, l.DEF, l.SP));
        Assert.True(l.AddExp(900));
        Assert.Equal((10, 150, 20, 180), (l.Lv, l.HP, l.CurrentExp, l.NextLvRemainExp));
    }

    // An item sits in one slot at a time; a new item pushes the old one out; with canRemove the same item
    // on its own slot comes off, without it stays on; stats and acts follow what is worn.
    [Fact]
    public void EquipSlots()
    {
        Boot();
        var core = GameMgr.Instance.core;
        int hp = core.TotalHP;
        var ring = new Equipment(5, Equippable.Rarity.Normal, None); // HP 10
        var ring2 = new Equipment(10, Equippable.Rarity.Normal, None); // HP 20
        core.Equip(ring, 5);
        core.Equip(ring, 6);
        Assert.Null(core.EquippedByslot(5));
        Assert.Same(ring, core.EquippedByslot(6));
        Assert.Equal((6, hp + 10), (ring.equippedSlot, core.TotalHP));
        core.Equip(ring2, 6);
        Assert.Equal((0, 6, hp + 20), (ring.equippedSlot, ring2.equippedSlot, core.TotalHP));
        core.Equip(ring2, 6, true);
        Assert.Equal((0, hp), (ring2.equippedSlot, core.TotalHP));
        core.Equip(ring2, 6, true);
        core.Equip(ring2, 6);
        Assert.Same(ring2, core.EquippedByslot(6));
        Assert.Single(core.equipSlots);
        var orb = new ActOrb(11);
        core.Equip(orb, 7);
        Assert.Contains(orb.act, core.Acts);
    }

    // New lists the latest first, Rare by rarity, Power by HP + ATK + DEF, strongest first.
    [Fact]
    public void ItemSorts()
    {
        ES2.Save(1, SaveMgr.JOBID);
        Boot();
        var im = GameMgr.Instance.im;
        im.Add(new Equipment(6, Equippable.Rarity.Rare, None)); // ATK 10
        im.Add(new Equipment(1, Equippable.Rarity.Normal, None)); // ATK 5
        im.Add(new Equipment(11, Equippable.Rarity.Magic, None)); // ATK 15
        int[] Shown(string tap)
        {
            Tap(tap);
            Host.Tick(0.1f);
            return Host.Active<EquippableTgl>().Where(t => t.transform.parent.name == "Equippables")
                .Select(t => ((Equipment)t.equippable).id).ToArray();
        }
        Tap("StatusTab");
        Host.Tick(0.1f);
        Assert.Equal(new[] { 11, 1, 6 }, Shown("Slot1"));
        Assert.Equal(new[] { 6, 11, 1 }, Shown("SortRare"));
        Assert.Equal(new[] { 11, 6, 1 }, Shown("SortPower"));
        Assert.Equal(new[] { 11, 1, 6 }, Shown("SortNew"));
        Assert.Empty(Host.Errors);
    }
}
