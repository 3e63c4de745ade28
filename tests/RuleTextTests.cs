/*
 * Checks random rarity draws against expected frequencies, and checks the display strings built
 * for effects, act effects, act orbs, jobs and equipment. Rate counts how often a value appears
 * among N draws and accepts a band around the binomial mean. RarityRolls samples ProbCalc
 * directly, then boots the game to generate equipment and orbs and check their effect counts.
 * Texts boots with the language set to EN, compares formatted strings, then switches to JP for one
 * effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Rarity rolls and the texts that items, skills, effects and places show.
/// </summary>
public class RuleTextTests : GameTest
{
    const int N = 20000;

    static void Rate<T>(IEnumerable<T> rolls, T value, double p)
    {
        // sd is the binomial standard deviation of the count. For p = 0.7, the mean is 14000 and
        // sd = √4200 ≈ 64.8.
        double sd = Math.Sqrt(N * p * (1 - p)), n = rolls.Count(r => r.Equals(value));
        // The extra 3 keeps very small rates passable. For p = 0.00075 the mean is 15 and the band
        // is about −11.2 to 41.2.
        Assert.InRange(n, N * p - 6 * sd - 3, N * p + 6 * sd + 3);
    }

    // Magic at 30%, then Rare at 5% of those (Unique at 5% of Rare for items); a rare chest makes its
    // first draw at 80%. Normal items get no effects, each rarity one more, as many as drawn.
    [Fact]
    public void RarityRolls()
    {
        var r = Enumerable.Range(0, N).Select(_ => ProbCalc.Rarity()).ToList();
        // Rarity returns plain ints, so 1 and 3 are compared as numbers rather than enum values.
        Rate(r, 1, 0.7);
        Rate(r, 3, 0.3 * 0.05);
        var chest = Enumerable.Range(0, N).Select(_ => ProbCalc.EquippableRarityByTreasure(false)).ToList();
        Rate(chest, Equippable.Rarity.Normal, 0.7);
        Rate(chest, Equippable.Rarity.Rare, 0.3 * 0.05 * 0.95);
        Rate(chest, Equippable.Rarity.Unique, 0.3 * 0.05 * 0.05);
        var rare = Enumerable.Range(0, N).Select(_ => ProbCalc.EquippableRarityByTreasure(true)).ToList();
        // A rare chest's first draw succeeds 80% of the time, so only 20% stay Normal.
        Rate(rare, Equippable.Rarity.Normal, 0.2);
        Rate(rare, Equippable.Rarity.Unique, 0.8 * 0.05 * 0.05);

        Boot();
        foreach (Equippable.Rarity k in Enum.GetValues(typeof(Equippable.Rarity)))
        {
            var e = Equipment.Generate(1, k);
            // This runs across every Rarity value, so each one is expected to carry its enum value
            // minus one effects.
            Assert.Equal((int)k - 1, e.Effects.Count);
            // Item 1 is expected to come out as id 16 exactly when generated as Unique.
            Assert.Equal(k == Equippable.Rarity.Unique, e.id == 16);
            Assert.All(e.Effects, z => Assert.True(z.EnableEquipment));
        }
        // Orbs are random, so 300 draws are checked against the auto and buff exclusions.
        for (int i = 0; i < 300; i++)
        {
            var o = ActOrb.Gen(1);
            Assert.Equal((int)o.rarity - 1, o.act.effects.Count);
            if (o.act.isAuto) Assert.DoesNotContain(o.act.effects, z => z.kind == ActEffect.Kind.SP);
            if (o.act.IsBuff) Assert.DoesNotContain(o.act.effects, z => z.kind == ActEffect.Kind.Value);
        }
    }

    [Fact]
    public void Texts()
    {
        Boot();
        GameMgr.Instance.lang = GameMgr.Lang.EN;
        string E(int id, string f = "") => DB.Instance.FindEffect(id).ToString(f);
        Assert.Equal("HP + 10", E(5));
        Assert.Equal("ATK + <color=green>10</color>%", E(8));
        Assert.Equal("Attack + <color=green>10</color>%", E(8, "p"));
        Assert.Equal("ATK + <color=orange>20</color>%", E(12));
        Assert.Equal("Red slot + 1", E(34));
        Assert.Equal("Chests+", E(52));
        Assert.Equal("Enemies<color=orange>++</color>", E(58));
        var ae = DB.Instance.FindActEffect(4);
        Assert.Equal(("CD", "効果:<color=green>10</color>", "CD 効果:<color=green>10</color>"), (ae.ToString("t"), ae.ToString("v"), ae.ToString("")));
        Assert.Equal("Value 効果:<color=orange>40</color>", DB.Instance.FindActEffect(9).ToString(""));

        // These are the prefixes ToString("d") puts before the CD, SP and Power lines.
        const string cd = "<size=110%><color=\"red\">CD</color></size> ", sp = "<size=110%><color=\"red\">SP</color></size> ",
            pow = "<size=110%><color=\"red\">Power</color></size> ";
        // Wind: CD 5, SP 15, power 250%; CD -10% -20%, SP -10%, power +20%
        var wind = new ActOrb(12, Equippable.Rarity.Rare, new List<int> { 4, 7, 5, 6 });
        Assert.Equal("<color=yellow>Wind</color>", wind.ToString("t"));
        // The expected numbers sum the percentages. CD is 5 × 0.7 = 3.5, SP is 15 × 0.9 = 13.5
        // shown as 13, and power is 250 × 1.2 = 300.
        Assert.Equal("Manual\nSlot Green\n" + cd + "<color=\"orange\">3.5 (-1.5)</color>\n" + sp + "<color=\"orange\">13 (-2)</color>\n"
            + pow + "<color=\"orange\">300% (+50)</color>", wind.ToString("d"));
        Assert.Equal("Manual\nSlot Black\n" + cd + "10\n" + sp + "10\nEffect ATK + 30%\nDuration 8", new ActOrb(14).ToString("d"));
        Assert.Equal("Auto\nJob skill\n" + cd + "2\n" + pow + "100%", new Job(DB.Instance.FindJob(1)).acts[0].ToString("d"));

        var helmet = new Equipment(2, Equippable.Rarity.Magic, new List<int> { 1 });
        // The Magic helmet's one drawn effect is effect 1, which appears after the base stats.
        Assert.Equal(("<color=green>Wooden Helmet</color>", "HP + 5\nDEF + 2\nHP + 5%"), (helmet.ToString("t"), helmet.ToString("d")));
        GameMgr.Instance.lang = GameMgr.Lang.JP;
        Assert.Equal("攻撃力 + <color=green>10</color>%", E(8));
    }
}
