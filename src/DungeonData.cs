/*
 * Holds the state of one dungeon run: place, map, HP and SP, plus reactive counters for treasures,
 * act orbs and depth that observers can subscribe to.
 */
using UniRx;

public class DungeonData
{
    public Place place { get; private set; }

    public Map map;
    public int currentHp;
    public int currentSp;

    public ReactiveProperty<int> normalTreasureNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> rareTreasureNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> actOrbNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> depth = new ReactiveProperty<int>();

    /// <summary>
    /// Starts at the core's full HP and SP and at depth 1; the parameterless constructor leaves
    /// everything at defaults.
    /// </summary>
    public DungeonData(Place p)
    {
        currentHp = SingletonMonoBehaviour<GameMgr>.Instance.core.TotalHP;
        currentSp = SingletonMonoBehaviour<GameMgr>.Instance.core.TotalSP;
        place = p;
        depth.Value = 1;
    }
    public DungeonData()
    {
    }

    /// <summary>
    /// Reads the player unit's live value from DungeonMgr instead of currentHp, so it reflects the
    /// unit's current value.
    /// </summary>
    public int SaveCurrentHP
    {
        get
        {
            return SingletonMonoBehaviour<DungeonMgr>.Instance.PlayerUnit.CurrentHP.Value;
        }
    }
    public int SaveCurrentSP
    {
        get
        {
            return SingletonMonoBehaviour<DungeonMgr>.Instance.PlayerUnit.CurrentSP.Value;
        }
    }

    public void SetPlace(Place p)
    {
        place = p;
    }
    /// <summary>
    /// Resolves the id through DB.FindPlace, which only logs on an unknown id.
    /// </summary>
    public void SetPlace(int id){
        place = SingletonMonoBehaviour<DB>.Instance.FindPlace(id);
    }

    public void SetDepth(int d)
    {
        depth.Value = d;
    }
}
