/*
 * Defines runtime forms of effect table rows: ActEffect for effects on acts and Effect for status,
 * talent and place effects. Each constructor copies a row and casts its integer columns to enums,
 * so the enum numbers must match the values in the tables. ToString(string) on both builds display
 * text and wraps the value in a colour tag by rarity. Effect also fetches localized labels through
 * LocalizeMgr.
 */
using Google2u;
using UnityEngine;

public class ActEffect{

    /// <summary>
    /// Numbers mirror the row's _kind column; DB.FindRandomActEffectByRarity filters out Value for
    /// buffs and SP for auto acts.
    /// </summary>
    public enum Kind{
        CD = 1,
        SP = 2,
        Value = 3
    }
    public enum Rarity{
        Normal = 1,
        Magic = 2,
        Rare = 3
    }
    public int id;
    public Kind kind;
    public int val;
    public Rarity rarity;

    public ActEffect(ActEffectDBRow r){
        id = r._uid;
        kind = (Kind)r._kind;
        val = r._value;
        rarity = (Rarity)r._rarity;
    }
        

    /// <summary>
    /// Format "t" gives only the kind name, "v" only the labelled value, and anything else gives
    /// both. Normal rarity leaves the number uncoloured.
    /// </summary>
    public string ToString(string f){
        string v = val.ToString();
        if(rarity == Rarity.Magic){
            v = "<color=" + MagicNum.RARE_MAGIC +">"+val+"</color>";
        }
        else if(rarity == Rarity.Rare){
            v = "<color=" + MagicNum.RARE_UNIQUE +">"+val+"</color>";
        }

        if( f== "t"){
            return kind.ToString();
        }
        if(f == "v"){
            return "効果:" + v;
        }
        return kind.ToString() + " 効果:" + v;
    }

}

public class Effect{
    /// <summary>
    /// Category decides where an effect can be rolled: the DB pickers take Status effects for
    /// equipment and Place effects for places.
    /// </summary>
    public enum Category{
        Status = 1,
        Talent = 2,
        Place = 3
    }
    /// <summary>
    /// Numbers mirror the _kind column. A number not listed here still casts, but it reaches the
    /// final branch of ToString and prints as its numeric value.
    /// </summary>
    public enum Kind {
        HP = 1,
        SP = 2,
        ATK =3,
        DEF =4,
        Evade = 5,
        Guard = 6,
        CritDMG = 7,
        CritPer = 8,
        HPRestore =11,
        SPRestore = 12,
        ExpAdd = 13,
        CDReduce = 14,
        OrbSlot1 = 51 ,
        OrbSlot2 =52,
        OrbSlot3 = 53,
        OrbSlot4 =54,
        OrbSlot5 = 55,
        LastKiller =61,
        EliteAndBossKiller = 62,
        ScoreAdd =63,
        EnemyNumAdd =101,
        ElitePercentAdd = 102,
        TreasureAdd = 103,
        RareTreasurePercentAdd = 104,
        SkillOrbAdd = 105,
        HPADD =201,
        SPADD = 202,
        ATKADD = 203,
        DEFADD = 204 
    }
    public enum Rarity{
        Normal = 1,
        Magic = 2,
        Rare = 3
    }
    public int id;
    public Kind kind;
    public Category category;
    public Rarity rarity;
    public int val;
    public int danger;

    public Effect(EffectDBRow r){
        id = r._uid;
        kind = (Kind)r._kind;
        val = r._value;
        rarity = (Rarity)r._rarity;
        category = (Category)r._category;
        danger = r._danger;
    }

    public bool IsStatus{
        get{
            return category == Category.Status;
        }
    }
    /// <summary>
    /// Same test as IsStatus: only Status-category effects are eligible for equipment.
    /// </summary>
    public bool EnableEquipment{
        get{
            return category == Category.Status;
        }
    }
    public bool EnablePlace{
        get{
            return category == Category.Place;
        }
    }

    public bool IsAddOrbSlot{
        get{
            return (kind == Kind.OrbSlot1 || kind == Kind.OrbSlot2 || kind == Kind.OrbSlot3 || kind == Kind.OrbSlot4 || kind == Kind.OrbSlot5);
        }
    }
    /// <summary>
    /// Maps orb slots 1–4 to Red, Green, Blue and Black. OrbSlot5 and every non-slot kind fall
    /// through to White, so callers should check IsAddOrbSlot first.
    /// </summary>
    public Act.Color GetActColor{
        get{
            if(kind == Kind.OrbSlot1){return Act.Color.Red;}
            if(kind == Kind.OrbSlot2){return Act.Color.Green;}
            if(kind == Kind.OrbSlot3){return Act.Color.Blue;}
            if(kind == Kind.OrbSlot4){return Act.Color.Black;}
            return Act.Color.White;
        }
    }

    /// <summary>
    /// Format "p" selects the EP_ localization key for the eight basic stats, and every other kind
    /// ignores f. The ADD kinds use fixed stat names, and unlisted kinds fall back to the enum
    /// name.
    /// </summary>
    public string ToString(string f){
        string k;
        if(kind == Kind.HP){
            if(f == "p"){
                k = SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("EP_HP");
            }
            else{
                k = SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_HP");
            }
        }
        else if(kind == Kind.SP){
            if(f == "p"){
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("EP_SP");
            }
            else{
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_SP");
            }
        }
        else if(kind == Kind.ATK){
            if(f == "p"){
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("EP_ATK");
            }
            else{
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_ATK");
            }
        }
        else if(kind == Kind.DEF){
            if(f == "p"){
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("EP_DEF");
            }
            else{
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_DEF");
            }
        }
        else if(kind == Kind.Evade){
            if(f == "p"){
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("EP_EVADE");
            }
            else{
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_EVADE");
            }
        }
        else if(kind == Kind.Guard){
            if(f == "p"){
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("EP_GUARD");
            }
            else{
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_GUARD");
            }
        }
        else if(kind == Kind.CritDMG){
            if(f == "p"){
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("EP_CRITDMG");
            }
            else{
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_CRITDMG");
            }
        }
        else if(kind == Kind.CritPer){
            if(f == "p"){
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("EP_CRITPER");
            }
            else{
                k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_CRITPER");
            }
        }
        else if(kind == Kind.HPRestore){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_HPRESTORE");
        }
        else if(kind == Kind.SPRestore){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_SPRESTORE");
        }
        else if(kind == Kind.ExpAdd){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_EXPADD");
        }
        else if(kind == Kind.OrbSlot1){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_ORB1");
        }
        else if(kind == Kind.OrbSlot2){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_ORB2");
        }
        else if(kind == Kind.OrbSlot3){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_ORB3");
        }
        else if(kind == Kind.OrbSlot4){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_ORB4");
        }
        else if(kind == Kind.OrbSlot5){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_ORB5");
        }
        else if(kind == Kind.LastKiller){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_LASTKILLER");
        }
        else if(kind == Kind.EliteAndBossKiller){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_ELITE");
        }
        else if(kind == Kind.ScoreAdd){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_SCORE");
        }
        else if(kind == Kind.TreasureAdd){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_TREASURE");
        }
        else if(kind == Kind.RareTreasurePercentAdd){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_RARE");
        }
        else if(kind == Kind.SkillOrbAdd){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_SKILL");
        }
        else if(kind == Kind.EnemyNumAdd){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_ENEMY");
        }
        else if(kind == Kind.ElitePercentAdd){
            k =SingletonMonoBehaviour<LocalizeMgr>.Instance.Get("E_ELITEP");
        }
        else if(kind == Kind.HPADD){
            k = "HP";
        }
        else if(kind == Kind.SPADD){
            k = "SP";
        }
        else if(kind == Kind.ATKADD){
            k = "ATK";
        }
        else if(kind == Kind.DEFADD){
            k = "DEF";
        }
        else{
            k =  kind.ToString();
        }


        // TreasureAdd and EnemyNumAdd show their value as a run of plus signs instead of a number.
        // For example, val 3 gives the label followed by "+++".
        if( kind == Kind.TreasureAdd || kind == Kind.EnemyNumAdd  ){
            return k + valueToPlus(val);
        }
        else{
            string v = val.ToString();
            if(rarity == Rarity.Magic){
                v = "<color=" + MagicNum.RARE_MAGIC +">"+val+"</color>";
            }
            else if(rarity == Rarity.Rare){
                v = "<color=" + MagicNum.RARE_UNIQUE +">"+val+"</color>";
            }
            // The flat kinds (the ADD stats and orb slots) print a bare number, and all others get
            // a percent sign. For example, a Magic CritPer of 5 renders as the label, " + " and a
            // coloured "5%".
            if( kind != Kind.HPADD 
                && kind != Kind.SPADD 
                && kind != Kind.ATKADD 
                && kind != Kind.DEFADD 
                && kind != Kind.OrbSlot1 
                && kind != Kind.OrbSlot2 
                && kind != Kind.OrbSlot3 
                && kind != Kind.OrbSlot4 
                && kind != Kind.OrbSlot5 ){
                v += "%";
            }

            return k + " + " + v;
        }
    }

    /// <summary>
    /// Repeats "+" v times, so a v of zero or below yields an empty string. Counts of 2 and 3 are
    /// wrapped in the RARE_UNIQUE colour tag.
    /// </summary>
    string valueToPlus(int v){
        string p = string.Empty;
        for (int i = 0; i < v; ++i){
            p += "+";
        }

        if(v==2){
            p = "<color=" + MagicNum.RARE_UNIQUE +">" + p + "</color>";
        }
        else if(v==3){
            p = "<color=" + MagicNum.RARE_UNIQUE +">" + p + "</color>";
        }
        return p;
    }

}
