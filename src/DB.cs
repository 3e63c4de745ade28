/*
 * Gives singleton access to the game's Google2u table components on the same GameObject and
 * answers lookups and random picks over their rows. Init resolves each table component, then turns
 * every effect and act-effect row into Effect and ActEffect objects and caches them, so
 * FindEffect, FindActEffect and the random effect pickers depend on Init having run. Other queries
 * read table Rows directly on each call and wrap matches in objects such as Place, Tech, Act or
 * Talent. Random picks draw a rarity from ProbCalc, filter rows by it and pass the result to
 * PickRandom.
 */
using Google2u;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;


public class DB : SingletonMonoBehaviour<DB>
{
    /// <summary>
    /// Table components resolved in Init; every query below reads their Rows.
    /// </summary>
    PlaceDB placeDB;
    PlayerDB playerDB;
    LevelDB levelDB;
    EnemyDB enemyDB;
    ActDB actDB;
    EffectDB effectDB;
    ActEffectDB actEffectDB;
    EquipDB equipDB;
    TechDB techDB;
    TrophyDB trophyDB;
    TalentDB talentDB;
    PlayerGenerateDB playerGenerateDB;

    /// <summary>
    /// Caches filled once in Init from effectDB and actEffectDB; effect lookups scan these lists
    /// instead of the raw rows.
    /// </summary>
    List<Effect> effects = new List<Effect>();
    List<ActEffect> actEffects = new List<ActEffect>();

    protected override void Init(){
        base.Init();
        placeDB = GetComponent<PlaceDB>();
        playerDB = GetComponent<PlayerDB>();
        levelDB = GetComponent<LevelDB>();
        enemyDB = GetComponent<EnemyDB>();
        actDB = GetComponent<ActDB>();
        actEffectDB = GetComponent<ActEffectDB>();
        effectDB = GetComponent<EffectDB>();
        equipDB = GetComponent<EquipDB>();
        techDB = GetComponent<TechDB>();
        trophyDB = GetComponent<TrophyDB>();
        playerGenerateDB = GetComponent<PlayerGenerateDB>();
        talentDB = GetComponent<TalentDB>();

        // The caches are built after the components are resolved because both builders read
        // effectDB and actEffectDB.
        GenAllEffects();
        GenAllActEffects();
    }

    /// <summary>
    /// Builds a new Trophy from each trophy row on every call, so each caller gets its own objects.
    /// </summary>
    public List<Trophy> GenTrophies(){
        List<Trophy> trophies = new List<Trophy>();
        trophyDB.Rows.ForEach( (z)=> { 
            trophies.Add(new Trophy(z));
        });
        return trophies;
    }

    /// <summary>
    /// Linear search of the cached effects; an unknown id logs a message and returns null rather
    /// than throwing.
    /// </summary>
    public Effect FindEffect(int id){
        Effect e = effects.FirstOrDefault(z => z.id == id);
        if (e == null){
            print("null effect:" + id);
        }
        return e;
    }
    /// <summary>
    /// Unlike FindEffect, a miss returns null without logging.
    /// </summary>
    public ActEffect FindActEffect(int id){
        return actEffects.FirstOrDefault(z => z.id == id);
    }
    public Talent FindTalent(int id){
        return new Talent(talentDB.Rows.FirstOrDefault(z => z._uid == id));
    }
    /// <summary>
    /// Draws a rarity cap, then keeps talents at or below that rarity and at or below the given
    /// rank. For example, cap 2 and rank 3 keep rarity 1–2 talents of rank 1–3. If nothing
    /// qualifies, it falls back to rarity-1 talents within the rank.
    /// </summary>
    public Talent FindRandomTalent(int rank) {
        int rarity = ProbCalc.RarityTalent();
        var candidates = talentDB.Rows.Where(z => (z._rarity <= rarity && z._rank <= rank));
        if (candidates.Count() <= 0)
        {
            candidates = talentDB.Rows.Where(z => (z._rarity == 1 && z._rank <= rank));
        }
        return new Talent(candidates.PickRandom());
    }
    public PlayerDBRow FindJob(int id){
        return playerDB.Rows.FirstOrDefault(z => z._uid == id);
    }
    
    public Effect FindRandomPlaceEffect(){
        int rarity = ProbCalc.Rarity();
        return effects.Where(z=>z.EnablePlace).Where(z=> (int)z.rarity == rarity).PickRandom();
    }
    public Effect FindRandomEquipEffectByRarity(){
        int rarity = ProbCalc.Rarity();
        return effects.Where(z => z.EnableEquipment).Where(z => (int)z.rarity == rarity).PickRandom();
    }
    /// <summary>
    /// Returns an id, not an object. isBuff is checked first and excludes Value-kind effects.
    /// Otherwise isAuto excludes SP-kind effects. With both false, any kind of the drawn rarity may
    /// be returned.
    /// </summary>
    public int FindRandomActEffectByRarity(bool isAuto,bool isBuff){
        int rarity = ProbCalc.Rarity();
        if(isBuff){
            return actEffects.Where(z => (int)z.rarity == rarity && z.kind!= ActEffect.Kind.Value).Select(z => z.id).PickRandom();                
        }
        if(isAuto){
            return actEffects.Where(z => (int)z.rarity == rarity && z.kind != ActEffect.Kind.SP).Select(z => z.id).PickRandom();                
        }
        return actEffects.Where(z => (int)z.rarity == rarity).Select(z => z.id).PickRandom();
    }

    public Place FindPlace(int id)
    {
        // A missing id only logs; the null row is still passed on to the Place constructor.
        var pr = placeDB.Rows.FirstOrDefault(p => p._uid == id);
        if (pr == null)
        {
            print("Not found place");
        }
        
        return new Place(pr);
    }

    public Tech FindTech(int id)
    {
        var row = techDB.Rows.FirstOrDefault(z => z._uid == id);
        if (row == null)
        {
            MonoBehaviour.print("Not found tech ID:" + id);
        }

        return Tech.Gen(row);
    }

    public List<Tech> FindAllTech()
    {
        List<Tech> techs = new List<Tech>();
        foreach (var r in techDB.Rows)
        {
            techs.Add(Tech.Gen(r));
        }
        return techs;
    }

    public EquipDBRow GenEquip(int id)
    {
        return equipDB.Rows.FirstOrDefault(x => x._uid == id);
    }

    public List<int> GenAllEquipIds(){
        return equipDB.Rows.Select(z => z._uid).ToList();
    }

    /// <summary>
    /// First tries rows matching both item level and uniqueness. If that pick throws, the catch
    /// logs and picks among all rows of that level, ignoring uniqueness.
    /// </summary>
    public EquipDBRow GenRandomEquipmentByItemLv(int lv, bool isUnique=false)
    {
        try{
            return equipDB.Rows.Where(z => z._itemLv == lv && z._isUnique == isUnique).PickRandom();
        }
        catch{
            Debug.Log("Notfound unique Lv:" + lv);
            return equipDB.Rows.Where(z => z._itemLv == lv).PickRandom();
        }
    }

    public ActDBRow GenRandomActOrbByLowerEnemyLv(int lv)
    {
        // Rows with _dropEnemyLv of 0 or below never drop; others qualify once the enemy level
        // reaches their value. For example, lv 5 allows rows valued 1 to 5.
        return actDB.Rows.Where(z => 0 < z._dropEnemyLv && z._dropEnemyLv <= lv).PickRandom();
    }

    public List<ActOrb> GenAllActOrbs()
    {
        List<ActOrb> orbs = new List<ActOrb>();
        // Same drop filter as above, so non-dropping acts never become orbs here.
        var rows = actDB.Rows.Where(z => 0 < z._dropEnemyLv);
        foreach (var r in rows)
        {
            orbs.Add(new ActOrb(r._uid));
        }
        return orbs;
    }

    public Act GenAct(int id)
    {
        var r = actDB.Rows.FirstOrDefault(a => a._uid == id);
        if (r == null)
        {
            MonoBehaviour.print("not found act row:" + id);
        }
        return new Act(r);
    }

    public List<int> FindEnemiesByLv(List<int> lvs, bool isElite = false, bool isBoss = false)
    {
        // Elite and boss flags must match exactly, so the default call yields only plain enemies;
        // returns ids, not rows.
        return enemyDB.Rows.Where(r => lvs.Contains(r._enemyLv) && r._isElite == isElite && isBoss == r._isBoss).Select(x => x._uid).ToList();
    }

    public EnemyDBRow FindEnemy(int id)
    {
        // First throws when no row has the id, unlike the FirstOrDefault lookups elsewhere.
        return enemyDB.Rows.First(e => e._uid == id);
    }

    public int FindLv(int totalExp)
    {
        // Takes the last level row whose cumulative _totalExp has been reached, which relies on
        // rows being ordered by rising threshold. For example, thresholds 0, 100 and 250 with 120
        // exp give the level of the 100 row. Last throws if no row qualifies.
        return levelDB.Rows.Last(z => totalExp >= z._totalExp)._level;
    }
    public int NextLvRemainExp(int totalExp, int currentLv)
    {
        // No row for currentLv + 1 means the top of the table, reported as 0 remaining.
        var nextRow = levelDB.Rows.FirstOrDefault(z => z._level == (currentLv + 1));
        if (nextRow == null)
        {
            return 0;
        }
        return nextRow._totalExp - totalExp;
    }
    /// <summary>
    /// Progress through the current level as a fraction. With level rows at 100 and 250 and
    /// totalExp 160, the result is (160-100)/(250-100) = 0.4; at the top level it is 0.
    /// </summary>
    public float NextLvExpRatio(int totalExp, int currentLv)
    {
        var beforeRow = levelDB.Rows.FirstOrDefault(z => z._level == (currentLv ));
        var nextRow = levelDB.Rows.FirstOrDefault(z => z._level == (currentLv + 1));
        if (nextRow == null)
        {
            return 0;
        }
        int deltaExp = nextRow._totalExp - beforeRow._totalExp;
        int current = totalExp - beforeRow._totalExp;
        return (float)current / deltaExp;
    }
    /// <summary>
    /// Exp earned since reaching currentLv, measured from that level's cumulative threshold.
    /// </summary>
    public int CurrentExpFromTotalExp(int totalExp , int currentLv){
        var beforeRow = levelDB.Rows.FirstOrDefault(z => z._level == (currentLv));
        return totalExp - beforeRow._totalExp;
    }

    public PlayerGenerateDBRow FindPlayerGenerateRank(int rank){
        // The rank is matched against _uid, so rank numbers serve as row ids.
        return playerGenerateDB.Rows.FirstOrDefault(z => z._uid == rank);
    }

    private void GenAllEffects(){
        effectDB.Rows.ForEach((z)=> { 
            effects.Add(new Effect(z));
        });
    }

    private void GenAllActEffects(){
        actEffectDB.Rows.ForEach((z) => {
            actEffects.Add(new ActEffect(z));
        });
    }

}
