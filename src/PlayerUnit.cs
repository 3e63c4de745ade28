using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// The hero on the floor. Its stats are the core's totals, so level and gear apply at once; what
/// it touches goes out on the three streams.
/// </summary>
public class PlayerUnit : Unit
{
  [System.NonSerialized] public PlayerCore core;

  public Subject<TreasureObject> OnInteractTreasure = new Subject<TreasureObject>();
  public Subject<Goal> OnInteractGoal = new Subject<Goal>();
  public Subject<EnemyUnit> OnInteractEnemy = new Subject<EnemyUnit>();

  public void Init(PlayerCore core, int hp, int sp)
  {
    this.core = core;
    Init(hp, sp);
  }

  public override IEnumerable<Act> Acts { get { return core.Acts; } }

  protected override int Base(Effect.Kind kind)
  {
    switch (kind) {
      case Effect.Kind.HP: return core.TotalHP;
      case Effect.Kind.SP: return core.TotalSP;
      case Effect.Kind.ATK: return core.TotalATK;
      case Effect.Kind.DEF: return core.TotalDEF;
      case Effect.Kind.Evade: return core.TotalEVADE;
      case Effect.Kind.Guard: return core.TotalGUARD;
      case Effect.Kind.CritPer: return core.TotalCRIT;
      default: return core.TotalCRITDMG;
    }
  }

  /// <summary>
  /// Talents, gear and techs, plus the buffs in play.
  /// </summary>
  public override int EffectValue(Effect.Kind kind)
  {
    return core.EffectValue(kind) + base.EffectValue(kind);
  }

  public void HealAll()
  {
    CurrentHP.Value = HP;
    CurrentSP.Value = SP;
  }

  /// <summary>
  /// HPRestore is a percent of HP: 10 with HP 200 heals 20.
  /// </summary>
  public void HPRestoreBattleEnd()
  {
    ApplyDamage(-HP * EffectValue(Effect.Kind.HPRestore) / 100);
  }

  public void SPRestoreBattleEnd()
  {
    UseSP(-SP * EffectValue(Effect.Kind.SPRestore) / 100);
  }

  /// <summary>
  /// True on a level up.
  /// </summary>
  public bool AddExp(int exp)
  {
    return core.AddExp(exp);
  }

  public void MotionIdle2()
  {
    anim.Play("Idle2");
  }

  void OnTriggerEnter(Collider other)
  {
    var treasure = other.GetComponent<TreasureObject>();
    if (treasure != null) {
      OnInteractTreasure.OnNext(treasure);
    }
    var goal = other.GetComponent<Goal>();
    if (goal != null) {
      OnInteractGoal.OnNext(goal);
    }
    var enemy = other.GetComponent<EnemyUnit>();
    if (enemy != null) {
      OnInteractEnemy.OnNext(enemy);
    }
  }
}
