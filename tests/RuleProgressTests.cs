using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Points, days, re-rolls, techs and trophies, through GameMgr and its TechMgr and TrophyMgr.
/// </summary>
public class RuleProgressTests : GameTest
{
    // Points are spent only when they reach the price (a negative price adds); a re-roll costs its count
    // times 10 (short: nothing spent or rolled) and keeps the day's number of effects; each day after the
    // first brings one more place effect; the last day is 10 (plus AddDay techs); a reset brings day 1,
    // no effects, re-roll 1.
    [Fact]
    public void PointsDaysAndRerolls()
    {
        ES2.Save(1, SaveMgr.JOBID);
        ES2.Save(3, SaveMgr.DAY);
        ES2.Save(new List<int> { 51, 52 }, SaveMgr.PLACEEFFECT);
        ES2.Save(9, SaveMgr.POINT);
        Boot();
        var gm = GameMgr.Instance;
        Tap("TapRerollBtn"); // price 10
        Tap("OK");
        Assert.Equal((9, 1), (gm.point, gm.rerollCount));
        Assert.Equal(new[] { 51, 52 }, gm.placeEffects.Select(e => e.id));
        gm.point = 15;
        gm.Reroll();
        Assert.Equal((2, 2), (gm.rerollCount, gm.placeEffects.Count));

        Assert.False(gm.SpentPoint(16));
        Assert.True(gm.SpentPoint(15));
        Assert.True(gm.SpentPoint(-7));
        Assert.Equal(7, gm.point);

        Assert.Equal((3, 10, 7), (gm.day, gm.LastDay, gm.RemainDay));
        gm.SpentDay();
        Assert.Equal(3, gm.placeEffects.Count);
        Assert.All(gm.placeEffects, e => Assert.True(e.EnablePlace));
        Assert.Equal(gm.placeEffects.Select(e => e.id), ES2.Load<List<int>>(SaveMgr.PLACEEFFECT));
        gm.GoLastDay();
        Assert.Equal((true, false, 9), (gm.IsLastDay, gm.OverLastDay, gm.placeEffects.Count));
        gm.SpentDay();
        Assert.Equal((false, true), (gm.IsLastDay, gm.OverLastDay));
        gm.ResetDay();
        Assert.Equal((1, 1, 0), (gm.day, gm.rerollCount, gm.placeEffects.Count));
        Assert.Empty(Host.Errors);
    }

    // A tech is learnable once its opener is learned and until it is learned itself; learned techs add
    // tiers, heroes per batch, talents (each later one 10 levels further), and job effects for
    // their own job only.
    [Fact]
    public void TechsOpenAndApply()
    {
        Boot();
        var gm = GameMgr.Instance;
        var tm = gm.tech;
        Tech T(int id) => DB.Instance.FindTech(id);
        Assert.Equal((true, false, false), (tm.CanLearn(T(2)), tm.CanLearn(T(3)), tm.CanLearn(T(1))));
        tm.Add(T(2));
        Assert.Equal((false, true), (tm.CanLearn(T(2)), tm.CanLearn(T(3))));

        Assert.Equal((2, 3), (tm.EnablePlayerGenTier, tm.GenerateCharacterNum));
        Assert.Equal(2, gm.GenTalents(1).Count);
        tm.Add(T(3));
        tm.Add(T(4));
        tm.Add(T(5));
        Assert.Equal((3, 4), (tm.EnablePlayerGenTier, tm.GenerateCharacterNum));
        var talents = gm.GenTalents(1);
        Assert.Equal(new[] { 0, 10, 20 }, talents.Select(t => t.requireLv));
        Assert.All(talents, t => Assert.Equal(1, t.rank));

        int atk = gm.core.TotalATK, hp = gm.core.TotalHP;
        tm.Add(T(8)); // job 3: HP +10%
        Assert.Equal((atk, hp), (gm.core.TotalATK, gm.core.TotalHP));
        tm.Add(T(7)); // job 1: ATK +10%
        Assert.Equal(atk * 110 / 100, gm.core.TotalATK);
    }

    // A trophy (enemy and the hero's job) gives its points once.
    [Fact]
    public void TrophiesOnceOnly()
    {
        Boot();
        var gm = GameMgr.Instance;
        int p = gm.point;
        Assert.Equal(1, gm.trophy.Unlock(11));
        Assert.Equal(0, gm.trophy.Unlock(11));
        Assert.Equal(0, gm.trophy.Unlock(103));
        Assert.Equal(p + 1, gm.point);
        gm.core = new PlayerCore(new Job(DB.Instance.FindJob(3)), 0, new List<Talent>());
        Assert.Equal(10, gm.trophy.Unlock(101));
        Assert.Equal(0, gm.trophy.Unlock(101));
        Assert.Equal(p + 11, gm.point);
    }
}
