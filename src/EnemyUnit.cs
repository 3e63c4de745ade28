using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;

/// <summary>
/// An enemy on the floor. Its stats are the row's, raised by today's place effects of stat kinds
/// and by 10% for each floor below the first; its acts fire on their own.
/// </summary>
public class EnemyUnit : Unit
{
  [System.NonSerialized] public EnemyPosition enemyPosition;
  public int score;

  public string Name { get; private set; }
  public int ID { get; private set; }
  public int Exp { get; private set; }
  public bool IsBoss { get; private set; }
  public bool IsElite { get; private set; }
  // Met on the last day, which the LastKiller effect is for.
  public bool IsSyumatsu { get; private set; }

  List<Act> acts;
  Dictionary<Effect.Kind, int> stats = new Dictionary<Effect.Kind, int>();

  public void Init(EnemyPosition position, EnemyDBRow row, int depth, List<Effect> effects)
  {
    enemyPosition = position;
    ID = row._uid;
    Name = SingletonMonoBehaviour<LocalizeMgr>.Instance.IsJP ? row._name : row._nameEn;
    Exp = row._exp;
    score = row._score;
    IsBoss = row._isBoss;
    IsElite = row._isElite;
    IsSyumatsu = SingletonMonoBehaviour<GameMgr>.Instance.IsLastDay;
    acts = row._actIds.Select(z => SingletonMonoBehaviour<DB>.Instance.GenAct(z)).Where(z => z.isAuto).ToList();

    // Example: ATK 40 at depth 3 with an ATK +50 effect gives 40 * 1.2 * 1.5 = 72.
    var d = 1f + (depth - 1) / 10f;
    stats[Effect.Kind.HP] = Raise(row._hp * d, effects, Effect.Kind.HP, Effect.Kind.HPADD);
    stats[Effect.Kind.SP] = Raise(0, effects, Effect.Kind.SP, Effect.Kind.SPADD);
    stats[Effect.Kind.ATK] = Raise(row._atk * d, effects, Effect.Kind.ATK, Effect.Kind.ATKADD);
    stats[Effect.Kind.DEF] = Raise(row._def * d, effects, Effect.Kind.DEF, Effect.Kind.DEFADD);
    stats[Effect.Kind.Evade] = Sum(effects, Effect.Kind.Evade);
    stats[Effect.Kind.Guard] = 10 + Sum(effects, Effect.Kind.Guard);
    stats[Effect.Kind.CritPer] = 10 + Sum(effects, Effect.Kind.CritPer);
    stats[Effect.Kind.CritDMG] = 150 + Sum(effects, Effect.Kind.CritDMG);
    Init(HP, SP);
  }

  public override IEnumerable<Act> Acts { get { return acts; } }

  protected override int Base(Effect.Kind kind)
  {
    return stats[kind];
  }

  static int Raise(float v, List<Effect> effects, Effect.Kind kind, Effect.Kind add)
  {
    return (int)((v + Sum(effects, add)) * (1f + Sum(effects, kind) / 100f));
  }

  static int Sum(List<Effect> effects, Effect.Kind kind)
  {
    return effects.Where(z => z.kind == kind).Sum(z => z.val);
  }
}
