/*
 * Runs battles between the player and one enemy at a time. Init(PlayerUnit) wires the HUD bars and
 * reacts when the player touches an enemy. That reaction opens the battle panel and calls
 * Init(EnemyUnit), which builds act icons for both sides. An icon fires DoAct on click (manual,
 * costs SP) or when its OnEnableAct turns true (auto), and DoAct dispatches to attack, buff or
 * heal. Win and Dead destroy the icons collected in actIcons, and Win closes the panel after a
 * delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.Events;
using Google2u;
using System.Linq;
using TMPro;
using DG.Tweening;

public class BattleMgr : MonoBehaviour
{
  public BattleView view;
  public GameObject battlePanel;
  public GameObject buffParent;
  public GameObject playerActIconPrefab;
  public GameObject playerActIconAutoParent;
  public GameObject playerActIconManualParent;
  public GameObject enemyActIconPrefab;
  public GameObject enemyActIconParent;
  public GameObject buffIconPrefab;
  public UnityEngine.EventSystems.PhysicsRaycaster physicsRaycaster;

  [System.NonSerialized] public PlayerUnit playerUnit;
  [System.NonSerialized] public EnemyUnit enemyUnit;

  /// <summary>
  /// The player's aura while any buff is active; the first buff creates it, and it is destroyed
  /// when the buff list empties or the battle is won.
  /// </summary>
  GameObject buffAura;

  /// <summary>
  /// Icons for both sides in the current battle; Win and Dead destroy these, and ChangeBattleMode
  /// starts a new list.
  /// </summary>
  List<GameObject> actIcons = new List<GameObject>();

  public void Init(PlayerUnit player)
  {
    playerUnit = player;
    view.SetExpBar(playerUnit.core);
    playerUnit.CurrentHP.Subscribe(x => {
      view.SetHPBar(x, playerUnit.HP);
    });
    playerUnit.CurrentSP.Subscribe(x => {
      view.SetSPBar(x, playerUnit.SP);
    });
    // Where keeps only true values, so Dead runs on the change to dead and not on the initial
    // false.
    playerUnit.IsDead.Where(x => x).Subscribe(x => {
      Dead();
    });
    playerUnit.OnInteractEnemy.Subscribe(x => {
      // The position is read before Stop so DungeonMgr gets where the player stood at contact.
      var pos = playerUnit.transform.position;
      playerUnit.GetComponent<Movable>().Stop();
      SingletonMonoBehaviour<DungeonMgr>.Instance.LookToPlayerAndMoveBack(x.gameObject, pos);
      // Disabling the enemy collider keeps the same enemy from triggering a second interaction
      // during the fight.
      x.GetComponent<Collider>().enabled = false;
      // ChangeBattleMode must run before Init(x) because it replaces actIcons; reversed, the new
      // icons would sit in the discarded list and Win would not destroy them.
      ChangeBattleMode(true);
      Init(x);
    });
  }

  public void Init(EnemyUnit enemy)
  {
    enemyUnit = enemy;
    view.enemyName.text = enemy.Name;
    // AddTo ties these subscriptions to the enemy GameObject, so they end when the enemy is
    // destroyed.
    enemy.CurrentHP.Subscribe(x => {
      view.SetEnemyBar(x, enemy.HP);
    }).AddTo(enemy.gameObject);
    enemy.IsDead.Where(x => x).Subscribe(x => {
      Win(enemy);
    }).AddTo(enemy.gameObject);

    InitActIcon(playerUnit, enemyUnit, playerActIconPrefab, playerActIconAutoParent, playerActIconManualParent);
    InitActIcon(enemyUnit, playerUnit, enemyActIconPrefab, enemyActIconParent);
  }

  /// <summary>
  /// Creates one icon per act of actor, aimed at target. Auto acts go under autoParent and fire by
  /// themselves; manual acts go under manualParent and start with CurrentCd set to the act's full
  /// CD.
  /// </summary>
  void InitActIcon(Unit actor, Unit target, GameObject prefab, GameObject autoParent, GameObject manualParent = null)
  {
    foreach (var act in actor.Acts) {
      var iconObj = Instantiate(prefab);
      var icon = iconObj.GetComponent<ActIcon>();
      icon.Init(act);
      var parent = act.isAuto ? autoParent : manualParent;
      if (!act.isAuto) {
        icon.CurrentCd.Value = icon.act.CD;
      }
      iconObj.transform.SetParent(parent.transform, false);
      iconObj.transform.rotation = Quaternion.Euler(0, 0, Random.Range(-15f, 15f));
      icon.btn.OnClickAsObservable().Subscribe(_ => {
        // A click acts only if the icon is enabled and UseSP succeeds, so SP is spent before the
        // act runs; a failed payment shows the localized NOTSP notice.
        if (icon.OnEnableAct.Value) {
          if (actor.UseSP(icon.act.SP)) {
            DoAct(actor, target, icon);  
          } else {
            SingletonMonoBehaviour<NortificationMgr>.Instance.Nortify(SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("NOTSP"));
          }
        }
      }).AddTo(iconObj);
      // Auto acts fire each time OnEnableAct becomes true; both subscriptions are bound to
      // iconObj, so destroying the icon stops them.
      icon.OnEnableAct.Where(x => icon.act.isAuto && x).Subscribe(x => {
        DoAct(actor, target, icon);
      }).AddTo(iconObj);
      actIcons.Add(iconObj);
    }
  }

  void DoAct(Unit actor, Unit target, ActIcon actIcon)
  {
    actIcon.ResetCd();
    var act = actIcon.act;
    // Self splits into buff or HP heal, SelfSP restores SP, and any other target means an attack
    // on the other unit.
    if (act.target == Act.Target.Self) {
      if (act.IsBuff) {
        DoBuff(actor, act);  
      } else {
        DoHeal(actor, act);
      }
    } else if (act.target == Act.Target.SelfSP) {
      DoHeal(actor, act, true);
    } else {
      DoAttack(actor, target, act);
    }
  }

  void DoAttack(Unit actor, Unit target, Act act)
  {
    actor.MotionAttack();
    var isEva = false;
    var isGuard = false;
    var isCrital = false;
    var affix = string.Empty;
    // Evasion chance is EVADE percent capped at 70%, so EVADE 90 gives 0.7. An evaded hit skips
    // the guard and critical rolls and deals 0.
    var evRate = Mathf.Clamp(target.EVADE / 100f, 0f, 0.7f);
    if (ProbCalc.Judge(evRate)) {
      isEva = true;
      affix = "EVADE";
      SingletonMonoBehaviour<SoundMgr>.Instance.PlayEvadeSE();
    } else {
      // Guard and critical are rolled independently, so both can hit; the affix then reads GUARD
      // CRITICAL.
      if (ProbCalc.Judge(target.GUARD / 100f)) {
        isGuard = true;
        affix = "GUARD";
      } 
      if (ProbCalc.Judge(actor.CRIT / 100f)) {
        isCrital = true;
        SingletonMonoBehaviour<SoundMgr>.Instance.PlayCliticalAttackSE();
        if (isGuard) {
          affix = "GUARD CRITICAL"; 
        } else {
          affix = "CRITICAL";  
        }
      } else {
        SingletonMonoBehaviour<SoundMgr>.Instance.PlayAttackSE();
      }
    }
    var random = Random.Range(0.6f, 1f);
    int dmg;
    if (isEva) {
      dmg = 0;      
    } else {
      // Clamped to 1..9999: VAL 2, ATK 50, random 0.8 and DEF 20 give 2*50/2*0.8 - 20/4 = 35.
      dmg = Mathf.Clamp((int)(act.VAL * actor.ATK / 2f * random - target.DEF / 4f), 1, 9999);
    }
    // Guard halves by integer division (35 becomes 17) and wins over critical, so CRITDMG is not
    // applied when both hit. A critical alone with CRITDMG 150 turns 35 into 52.
    if (isGuard) {
      dmg = dmg / 2;
    } else if (isCrital) {
      dmg = (int)(dmg * (actor.CRITDMG / 100f));
    }
    if (target is EnemyUnit) {
      var enemy = (EnemyUnit)target;
      var mul = 1f;
      // Only one killer effect can apply: an effect value of 30 makes mul 1.3, and 35 becomes 45.
      if (enemy.IsBoss || enemy.IsElite) {
        mul += actor.EffectValue(Effect.Kind.EliteAndBossKiller) / 100f;
      } else if (enemy.IsSyumatsu) {
        mul += actor.EffectValue(Effect.Kind.LastKiller) / 100f;
      }
      if (mul > 1f) {
        dmg = (int)(dmg * mul);
      }
    }
    // Damage lands at once; only the popup waits 0.2 s.
    target.ApplyDamage(dmg);
    StartCoroutine(Enhancer.DelayMethod(this, 0.2f, () => {
      view.PopupDamage(target, dmg, act.name, random, affix);
    }));
    view.HitEffect(target);
  }

  void DoBuff(Unit actor, Act act)
  {
    // A buff whose effect kind is already active is ignored, with no icon and no popup.
    if (actor.statusEffects.Any(z => z.effect.kind == act.statusEffect.effect.kind)) {
      return;
    }
    var buffObj = Instantiate(buffIconPrefab);
    buffObj.transform.SetParent(buffParent.transform, false);
    var buff = buffObj.GetComponent<BuffIcon>();
    var statusEffect = act.statusEffect;
    buff.Init(statusEffect);
    // Linking the icon lets RemoveBuff and Win find and destroy it.
    statusEffect.icon = buff;
    buff.OnDisableBuff.Where(z => z).Subscribe(z => {
      RemoveBuff(actor, statusEffect);
    }).AddTo(buffObj);
    actor.statusEffects.Add(statusEffect);
    StartCoroutine(Enhancer.DelayMethod(this, 0.2f, () => {
      view.PopupDamage(actor, 0, act.name, 0.6f);
    }));
    // Only the player gets an aura, and just one however many buffs stack.
    if (actor is PlayerUnit && buffAura == null) {
      buffAura = view.BuffEffect(actor);
    }
  }

  void RemoveBuff(Unit target, StatusEffect se)
  {
    Destroy(se.icon.gameObject);
    target.statusEffects.Remove(se);
    if (target.statusEffects.Count <= 0) {
      Destroy(buffAura);
      buffAura = null;
    }
  }

  void DoHeal(Unit actor, Act act, bool isSp = false)
  {
    int dmg;
    if (isSp) {
      // The amount is a fraction of the maximum: SP 80 with VAL 0.25 gives 20. It is passed
      // negated to UseSP or ApplyDamage, and the popup shows it as negative.
      dmg = Mathf.Clamp((int)(actor.SP * act.VAL), 1, 9999);
      actor.UseSP(-dmg);
      view.HealEffect(actor);
    } else {
      dmg = Mathf.Clamp((int)(actor.HP * act.VAL), 1, 9999);
      actor.ApplyDamage(-dmg);
      view.HealEffect(actor);
    }
    StartCoroutine(Enhancer.DelayMethod(this, 0.2f, () => {
      view.PopupDamage(actor, -dmg, act.name, 0.6f);
    }));
  }

  void ChangeBattleMode(bool isOn)
  {
    actIcons = new List<GameObject>();
    SingletonMonoBehaviour<DungeonMgr>.Instance.TapChangeCamera();
    // World raycasts are off while the panel is up and come back when it closes.
    physicsRaycaster.enabled = !isOn;
    battlePanel.SetActive(isOn);
    CanvasGroup cg = battlePanel.GetComponent<CanvasGroup>();
    float alpha;
    // Opening fades the panel from 0 to 1 over one second; closing fades from 1 to 0.
    if (isOn) {
      cg.alpha = 0f;
      alpha = 1f;
    } else {
      cg.alpha = 1f;
      alpha = 0f;
    } 
    battlePanel.GetComponent<CanvasGroup>().DOFade(alpha, 1f)
      .SetEase(Ease.OutCirc);
  }

  void Win(EnemyUnit enemy)
  {
    SingletonMonoBehaviour<SoundMgr>.Instance.PlayDeadSE();
    // Buffs end with the battle: icons are destroyed and the list replaced without RemoveBuff, so
    // the aura is cleared by hand below.
    foreach (var se in playerUnit.statusEffects) {
      Destroy(se.icon.gameObject); 
    }
    playerUnit.statusEffects = new List<StatusEffect>();
    if (buffAura != null) {
      Destroy(buffAura);
      buffAura = null;
    }
    actIcons.ForEach(x => {
      Destroy(x);
    });
    enemy.MotionDeath();
    view.DieEffect(enemy);
    playerUnit.MotionIdle();
    playerUnit.HPRestoreBattleEnd();
    playerUnit.SPRestoreBattleEnd();
    // Bonus percentages add: EXPEffectSum 20 plus danger 10 give mul 1.3, so enemy.Exp 100 yields
    // 130, shown with a bonus of 30.
    var mul = 1f + (playerUnit.core.EXPEffectSum + GameMgr.Instance.ExpModByTotalDanger()) / 100f;
    var gottenExp = (int)(enemy.Exp * mul);
    var isLv = playerUnit.AddExp(gottenExp);
    if (isLv) {
      view.SetHPBar(playerUnit.CurrentHP.Value, playerUnit.HP);
      view.SetSPBar(playerUnit.CurrentSP.Value, playerUnit.SP);
      view.LvupEffect(playerUnit);
    }
    view.SetDefeatEnemyExpTxt(gottenExp, gottenExp - enemy.Exp);
    view.SetExpBar(playerUnit.core);
    // Drop chance is the elite or normal base plus SkillOrbAdd percent; nothing drops on the last
    // day.
    var dropRate = enemy.IsElite ? MagicNum.EliteEnemyActOrbDrop : MagicNum.NormalEnemyActOrbDrop;
    var rate = dropRate + GameMgr.Instance.TotalDungeonEffectByKind(Effect.Kind.SkillOrbAdd) / 100f;
    if (!GameMgr.Instance.IsLastDay && ProbCalc.Judge(rate)) {
      SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.actOrbNum.Value += 1;
      SingletonMonoBehaviour<SoundMgr>.Instance.PlayDropSkillSE();
      SingletonMonoBehaviour<DungeonMgr>.Instance.MoveLightBall(enemy.gameObject.transform, 3);
    }
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveTotalExp();
    if (enemy.score > 0) {
      playerUnit.HealAll();
      SingletonMonoBehaviour<GameMgr>.Instance.RenewMaxPoint(enemy.score);
    }
    // The position is removed before SaveDungeon so the saved map no longer holds this enemy.
    SingletonMonoBehaviour<DungeonMgr>.Instance.dungeon.map.enemyPositions.Remove(enemy.enemyPosition);
    SingletonMonoBehaviour<SaveMgr>.Instance.SaveDungeon();
    var getPoint = GameMgr.Instance.trophy.Unlock(enemy.ID);
    if (getPoint > 0) {
      SingletonMonoBehaviour<NortificationMgr>.Instance.Trophy(enemy.Name, SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("POINT") + " " + getPoint);
      SingletonMonoBehaviour<SaveMgr>.Instance.SavePoint();
      SingletonMonoBehaviour<SaveMgr>.Instance.SaveTrophies();
      SingletonMonoBehaviour<SoundMgr>.Instance.PlayUniqueGetSE();
    }
    SingletonMonoBehaviour<GameMgr>.Instance.defeatEnemy++;
    SingletonMonoBehaviour<SaveMgr>.Instance.DefeatNum();
    // The panel closes 0.7 s after the win.
    StartCoroutine(Enhancer.DelayMethod(this, 0.7f, ChangeBattleMode, false));
  }

  void Dead()
  {
    actIcons.ForEach(x => {
      Destroy(x);
    });
    playerUnit.MotionDeath();
    SingletonMonoBehaviour<DungeonMgr>.Instance.EndDungeon(false);
    SingletonMonoBehaviour<DungeonMgr>.Instance.deadPanel.SetActive(true);
  }
}
