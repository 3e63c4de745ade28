/*
 * An equippable orb that wraps one Act. Each constructor fetches the Act from the database and
 * runs Init, which copies the orb's rarity and effects onto the Act. This makes the Act's CD, SP
 * and VAL reflect the orb. Gen rolls a random orb: a row by enemy level, then rarity, effect count
 * and that many effect ids.
 */
using System.Collections.Generic;
using UnityEngine;
using Google2u;

public class ActOrb : Equippable
{
    public Act act;
    public bool favorite;
    public ActOrb(int id)
    {
        act = DB.Instance.GenAct(id);
        // This form gives Normal rarity, no effects and slot 0, while the other constructor
        // defaults the slot to -1.
        Init(act, Equippable.Rarity.Normal, new List<ActEffect>(), 0);
    }

    public ActOrb(int id, Equippable.Rarity rare, List<int> effectIds, int equipSlot = -1, bool favorite = false)
    {
        act = DB.Instance.GenAct(id);
        this.favorite = favorite;
        var efs = new List<ActEffect>();
        // Effect ids are resolved in the given order, one ActEffect per id.
        effectIds.ForEach(z => { efs.Add(DB.Instance.FindActEffect(z)); });
        Init(act, rare, efs, equipSlot);
    }

    public static ActOrb Gen(int enemyLv, bool isDebug = false)
    {
        // アクトオーブテーブルの読み込み
        var row = DB.Instance.GenRandomActOrbByLowerEnemyLv(enemyLv);

        // rarityを決める
        Equippable.Rarity rare;
        if (isDebug)
        {
            rare = Equippable.Rarity.Rare;
        }
        else
        {
            rare = ProbCalc.EquippableRarityByTreasure(false);
        }

        // ステータスの数を決める
        int statusNum = ProbCalc.EquippableEffectNum(rare);

        // ステータスの種類を決める
        var efs = new List<int>();
        for (int i = 0; i < statusNum; i++)
        {
            // Each effect is drawn from the pool that fits the row's auto flag and whether it has
            // a status effect.
            efs.Add(DB.Instance.FindRandomActEffectByRarity(row._isAuto, row._effectId > 0));
        }
        return new ActOrb(row._uid, rare, efs, -1, false);
    }

    void Init(Act newAct, Equippable.Rarity rare, List<ActEffect> efs, int equipSlot = 0)
    {
        act = newAct;

        rarity = rare;
        act.rarity = rare;
        act.effects = efs;
        equippedSlot = equipSlot;
    }

    #region OVERRIDE
    public override Sprite GetSprite
    {
        get
        {
            return act.GetSprite;
        }
    }

    public override string ToString(string format)
    {
        return act.ToString(format);
    }

    public override int CompareTo(object obj)
    {
        return 0;
    }
    #endregion
}
