using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle rules, through a real fight: a first run opens in the Dungeon, the hero touches an enemy
/// (re-made from the row wanted), status effects set the stats, and the auto acts fire over engine time.
/// </summary>
public class RuleBattleTests : GameTest
{
    PlayerUnit p;
    EnemyUnit e;

    void Meet(int enemyId, bool lastDay = false)
    {
        if (Scene != "Dungeon")
        {
            Boot();
            Host.Run(1.5f);
        }
        if (lastDay) GameMgr.Instance.day = GameMgr.Instance.LastDay;
        p = DungeonMgr.Instance.PlayerUnit;
        e = Host.Active<EnemyUnit>().First();
        e.Init(e.enemyPosition, DB.Instance.FindEnemy(enemyId), 1, new List<Effect>());
        p.OnInteractEnemy.OnNext(e);
    }

    static void Buff(Unit u, Effect.Kind kind, int val)
    {
        var se = new StatusEffect(1, 999, "a1");
        se.effect = new Effect(new EffectDBRow("", "0", ((int)kind).ToString(), "1", "1", val.ToString(), "0"));
        u.statusEffects.Add(se);
    }

    // The hero's ATK 1000 against DEF 0; the enemy cannot die and cannot hurt (ATK 0, every hit guarded).
    void Arena(int evade = 0, int guard = 0, int crit = 0, int critDmg = 150)
    {
        Buff(p, Effect.Kind.ATKADD, 1000 - p.ATK);
        Buff(p, Effect.Kind.CritPer, crit - p.CRIT);
        Buff(p, Effect.Kind.CritDMG, critDmg - p.CRITDMG);
        Buff(p, Effect.Kind.Guard, 100);
        Buff(e, Effect.Kind.DEF, -100);
        Buff(e, Effect.Kind.ATK, -100);
        Buff(e, Effect.Kind.Guard, guard - e.GUARD);
        Buff(e, Effect.Kind.Evade, evade);
        Buff(e, Effect.Kind.HPADD, 1000000);
        e.CurrentHP.Value = e.HP;
        Host.Set("OnChangeGameSpeedSlider", 3);
    }

    // What each of the hero's Attacks (VAL 100%, auto) took from the enemy: 0 when evaded.
    List<int> Hits(int attacks)
    {
        var icon = Host.Active<ActIcon>().First(i => i.transform.parent.name == "AutoActs");
        Assert.Equal(1, icon.act.id);
        var hits = new List<int>();
        float cd = icon.CurrentCd.Value;
        int hp = e.CurrentHP.Value;
        for (int t = 0; t < 60 * attacks && hits.Count < attacks; t++)
        {
            Host.Tick(1f / 30);
            if (icon.CurrentCd.Value < cd) hits.Add(hp - e.CurrentHP.Value);
            cd = icon.CurrentCd.Value;
            hp = e.CurrentHP.Value;
        }
        Assert.Equal(attacks, hits.Count);
        Assert.Equal(p.HP, p.CurrentHP.Value); // the enemy's hits of 1, guarded, deal 0
        Assert.Empty(Host.Errors);
        return hits;
    }

    // ATK 1000 * VAL 1 / 2 * roll 0.6..1 is 300..500; guard halves it (and wins over a crit), a crit
    // scales it by CRITDMG percent, the killer bonuses add their percent: elite/boss first, else last day.
    [Theory]
    [InlineData(11, false, 0, 0, 150, 0, 0, 300, 500)]
    [InlineData(11, false, 100, 0, 150, 0, 0, 150, 250)]
    [InlineData(11, false, 0, 100, 200, 0, 0, 600, 1000)]
    [InlineData(11, false, 100, 100, 200, 0, 0, 150, 250)]
    [InlineData(101, false, 0, 0, 150, 100, 0, 600, 1000)]
    [InlineData(201, false, 0, 0, 150, 100, 0, 600, 1000)]
    [InlineData(11, false, 0, 0, 150, 100, 100, 300, 500)]
    [InlineData(11, true, 0, 0, 150, 0, 100, 600, 1000)]
    [InlineData(201, true, 0, 0, 150, 0, 100, 300, 500)]
    public void Damage(int enemy, bool lastDay, int guard, int crit, int critDmg, int eliteKiller, int lastKiller, int min, int max)
    {
        Meet(enemy, lastDay);
        Arena(guard: guard, crit: crit, critDmg: critDmg);
        Buff(p, Effect.Kind.EliteAndBossKiller, eliteKiller);
        Buff(p, Effect.Kind.LastKiller, lastKiller);
        Assert.All(Hits(6), d => Assert.InRange(d, min, max));
    }

    [Fact]
    public void EvadeIsCappedAt70()
    {
        Meet(11);
        Arena(evade: 1000);
        var hits = Hits(60);
        Assert.Contains(0, hits);
        Assert.Contains(hits, d => d >= 300 && d <= 500);
    }

    void TapAct(int id) => Host.Active<ActIcon>().First(i => i.act.id == id && i.transform.parent.name == "ManualActs").btn.onClick.Invoke();

    // A tap short of SP spends nothing and does nothing; SP heals are a fraction of max SP; a negative
    // damage or SP cost restores up to the maximum; the dead take nothing.
    [Fact]
    public void HealsAndSP()
    {
        Meet(11);
        p.CurrentSP.Value = 5;
        int enemyHp = e.CurrentHP.Value;
        TapAct(2); // Power Strike: SP 10
        Assert.Equal((5, enemyHp), (p.CurrentSP.Value, e.CurrentHP.Value));
        Assert.False(p.UseSP(6));
        TapAct(5); // Meditate: SP 0, restores 30% of SP
        Assert.Equal(5 + (int)(p.SP * 0.3f), p.CurrentSP.Value);
        Assert.True(p.UseSP(-10000));
        Assert.Equal(p.SP, p.CurrentSP.Value);
        p.ApplyDamage(60);
        p.ApplyDamage(-10000);
        Assert.Equal(p.HP, p.CurrentHP.Value);

        e.ApplyDamage(10000);
        e.ApplyDamage(-50);
        Assert.Equal(0, e.CurrentHP.Value);
        Host.Run(1);
        Assert.Empty(Host.Errors);
    }

    // A win gives exp raised by the hero's ExpAdd and today's danger, both in percent (20 + 10: x1.3),
    // and restores HPRestore / SPRestore percent of the maxima.
    [Fact]
    public void WinExpBonusAndRestores()
    {
        Boot();
        Host.Run(1.5f);
        var core = GameMgr.Instance.core;
        foreach (var t in new[] { 4, 7, 8 }) core.talents.Add(DB.Instance.FindTalent(t)); // ExpAdd 20, HPRestore 20, SPRestore 20
        GameMgr.Instance.placeEffects = new List<Effect> { DB.Instance.FindEffect(51) }; // danger 10
        Meet(11);
        p.ApplyDamage(50);
        p.UseSP(20);
        int hp = p.CurrentHP.Value, sp = p.CurrentSP.Value, exp = core.job.lvStatusMgr.TotalExp;
        e.ApplyDamage(e.HP);
        Assert.Equal(exp + e.Exp * 13 / 10, core.job.lvStatusMgr.TotalExp);
        Assert.Equal(hp + p.HP * 20 / 100, p.CurrentHP.Value);
        Assert.Equal(sp + p.SP * 20 / 100, p.CurrentSP.Value);
        Host.Run(1);
        Assert.Empty(Host.Errors);
    }
}
