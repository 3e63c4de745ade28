using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// One side of a battle. Subclasses give the stats before buffs; the status effects in play raise
/// them here, the percent kinds as multipliers and the ADD kinds as flat amounts.
/// </summary>
public abstract class Unit : MonoBehaviour
{
  [System.NonSerialized] public List<StatusEffect> statusEffects = new List<StatusEffect>();

  public ReactiveProperty<int> CurrentHP { get; private set; }
  public ReactiveProperty<int> CurrentSP { get; private set; }
  public ReactiveProperty<bool> IsDead { get; private set; }

  protected Animator anim;

  public abstract IEnumerable<Act> Acts { get; }

  /// <summary>
  /// The stat of that kind before status effects (HP, SP, ATK, DEF, Evade, Guard, CritPer,
  /// CritDMG).
  /// </summary>
  protected abstract int Base(Effect.Kind kind);

  public int HP { get { return Calc(Effect.Kind.HP, Effect.Kind.HPADD); } }
  public int SP { get { return Calc(Effect.Kind.SP, Effect.Kind.SPADD); } }
  public int ATK { get { return Calc(Effect.Kind.ATK, Effect.Kind.ATKADD); } }
  public int DEF { get { return Calc(Effect.Kind.DEF, Effect.Kind.DEFADD); } }
  public int EVADE { get { return Base(Effect.Kind.Evade) + Buff(Effect.Kind.Evade); } }
  public int GUARD { get { return Base(Effect.Kind.Guard) + Buff(Effect.Kind.Guard); } }
  public int CRIT { get { return Base(Effect.Kind.CritPer) + Buff(Effect.Kind.CritPer); } }
  public int CRITDMG { get { return Base(Effect.Kind.CritDMG) + Buff(Effect.Kind.CritDMG); } }

  /// <summary>
  /// Starts the bars at the given values; IsDead follows CurrentHP, so setting it to 0 from
  /// anywhere ends the unit.
  /// </summary>
  protected void Init(int hp, int sp)
  {
    CurrentHP = new ReactiveProperty<int>(hp);
    CurrentSP = new ReactiveProperty<int>(sp);
    IsDead = CurrentHP.Select(x => x <= 0).ToReactiveProperty();
    SetAnim();
  }

  public virtual int EffectValue(Effect.Kind kind)
  {
    return Buff(kind);
  }

  /// <summary>
  /// False, and nothing spent, when SP is short; a negative amount restores, up to SP.
  /// </summary>
  public bool UseSP(int sp)
  {
    if (sp > CurrentSP.Value) {
      return false;
    }
    CurrentSP.Value = Mathf.Min(CurrentSP.Value - sp, SP);
    return true;
  }

  /// <summary>
  /// A negative amount heals. HP stays within 0 and HP, and a dead unit takes nothing more.
  /// </summary>
  public void ApplyDamage(int dmg)
  {
    if (IsDead.Value) {
      return;
    }
    CurrentHP.Value = Mathf.Clamp(CurrentHP.Value - dmg, 0, HP);
  }

  public void SetAnim()
  {
    anim = GetComponentInChildren<Animator>();
  }

  public void MotionAttack()
  {
    anim.Play("Attack");
  }

  public void MotionDeath()
  {
    anim.Play("Death");
  }

  public void MotionIdle()
  {
    anim.Play("Idle");
  }

  protected int Buff(Effect.Kind kind)
  {
    return statusEffects.Where(z => z.effect.kind == kind).Sum(z => z.effect.val);
  }

  int Calc(Effect.Kind kind, Effect.Kind add)
  {
    return (int)((Base(kind) + Buff(add)) * (1f + Buff(kind) / 100f));
  }
}
