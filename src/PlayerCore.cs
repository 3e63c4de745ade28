/*
 * Computes a player's stats and manages equipped items. Stat getters combine level base values,
 * sums over equipped Equipment and effect values from enabled talents, equipment effects and job
 * tech effects, then pass them through StatusCalc. The shared state is equipSlots: Equip,
 * RemoveEquipment and ResetEquips change it and keep each item's equippedSlot in step, while
 * Equipments, ActOrbs, Effects and Acts are rebuilt from it on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class PlayerCore
{

	public Job job;
	public List<Talent> talents;
	public int avatorId;

    public PlayerCore(Job job, int avatorId, List<Talent> talents)
	{
        this.job = job;
        this.talents = talents;
		this.avatorId = avatorId;
	}


    // Status---------------------------------------
    public int BaseHP { get { return LvStatus.HP; } }
    public int EquipsHP { get { return Equipments.Sum(x => x.HP); } }
    public int HP { get { return StatusCalc(BaseHP + EquipsHP); } }
	public int TotalHP { 
		get {
			// For example, base 100, equips 20, HPADD 30 and HP 10 give (120 + 30) * 1.1 = 165.
			return StatusCalc(BaseHP + EquipsHP, EffectValue(Effect.Kind.HPADD), EffectValue(Effect.Kind.HP));
		} 
	}
		
	public int BaseSP { get { return LvStatus.SP; } }
	public int SP { get { return StatusCalc(BaseSP); } }

	public int TotalSP { 
		get {
			return StatusCalc(BaseSP, EffectValue(Effect.Kind.SPADD), EffectValue(Effect.Kind.SP));
		} 
	}

    public int BaseATK { get { return LvStatus.ATK; } }
	public int EquipsATK { get { return Equipments.Sum(x => x.ATK); } }
	public int ATK {get {return StatusCalc(BaseATK + EquipsATK);}}
	public int TotalATK { 
		get {
			return StatusCalc(BaseATK + EquipsATK, EffectValue(Effect.Kind.ATKADD), EffectValue(Effect.Kind.ATK));
		} 
	}

    public int BaseDEF { get { return LvStatus.DEF; } }
	public int EquipsDEF { get { return Equipments.Sum(x => x.DEF); } }
	public int DEF { get { return StatusCalc(BaseDEF + EquipsDEF); } }
	public int TotalDEF { 
		get {
			return StatusCalc(BaseDEF + EquipsDEF, EffectValue(Effect.Kind.DEFADD), EffectValue(Effect.Kind.DEF));
		} 
	}

	/// <summary>
	/// With no effects StatusCalc returns its base unchanged, so these return fixed values (0, 10,
	/// 10, 150).
	/// </summary>
	public int EVADE { get { return StatusCalc(0); } }
	public int GUARD {get {return StatusCalc(10);}}
	public int CRIT {get {return StatusCalc(10);}}
    public int CRITDMG { get { return StatusCalc(150);}}

	public int TotalEVADE {
		get {
			// Evade is clamped to 0..70 after effects are applied.
			return Mathf.Clamp(StatusCalc(0, EffectValue(Effect.Kind.Evade)), 0, 70);
		}
	}

	public int TotalGUARD {
		get {
			return StatusCalc(10, EffectValue(Effect.Kind.Guard));
		}
	}

	public int TotalCRIT {
		get {
			return StatusCalc(10, EffectValue(Effect.Kind.CritPer));
		}
	}

	public int TotalCRITDMG {
		get {
			return StatusCalc(150, EffectValue(Effect.Kind.CritDMG));
		}
	}

    public List<Act.Color> OrbSlots { 
		get {
            // The job's own orb slots come first, then one color for each enabled talent that adds
            // an orb slot.
            return job.orbSlots.Concat(EnableTalents.Where(z => z.IsAddOrbSlot).Select(z => z.GetActColor)).ToList();
		}
	}

    public List<EquipSlot> equipSlots = new List<EquipSlot>();

    public IEnumerable<Equipment> Equipments
    {
		// OfType keeps only Equipment and skips null entries, so slots holding other Equippable
		// kinds add no stats.
		get { return equipSlots.Select(x => x.equip).OfType<Equipment>(); }
    }

    public IEnumerable<ActOrb> ActOrbs
    {
		get { return equipSlots.Select(x => x.equip).OfType<ActOrb>(); }
    }

	public LvStatusMgr LvStatus {get{return job.lvStatusMgr;}}

    public IEnumerable<Effect> EnableTalents
    {
        get
        {
			// Only talents enabled at the current level count, so leveling up can add effects and
			// orb slots.
			return talents.Where(z => z.IsEnable(LvStatus.Lv)).Select(z=>z.effect);
        }
    }
    public IEnumerable<Effect> TechEffects {
		get { return SingletonMonoBehaviour<GameMgr>.Instance.tech.GetJobEffects(job.kind); }
    }

	public int EXPEffectSum { get { return EffectValue(Effect.Kind.ExpAdd); } }

    public IEnumerable<Act> Acts
    {
        get
        {
            return job.acts.Concat(ActOrbs.Select(z => z.act)).ToList();
        }
    }

	public int EffectValue(Effect.Kind kind)
	{
		// Adds val over every effect of the kind, giving 0 if none match; negative values lower
		// the total.
		return Effects.Where(x=>x.kind == kind).Sum(z=>z.val);
	}

    public IEnumerable<Effect> Effects
    {
        get
        {
			var equipEffects = Equipments.SelectMany(x => x.Effects);
			return EnableTalents.Concat(equipEffects).Concat(TechEffects);
        }
    }


	/// <summary>
	/// effectMultiplier is a percentage and the cast truncates toward zero: base 7 with 10% gives
	/// 7.7, which becomes 7.
	/// </summary>
	int StatusCalc(int baseVal, int effectAdd = 0, int effectMultiplier = 0)
	{
		return (int)((baseVal + effectAdd) * (1f + effectMultiplier / 100f));

	}

    /// <summary>
    /// "t" gives the level, "j" the job name, and any other format the multi-line summary.
    /// </summary>
    public string ToString(string f)
    {
		if(f == "t"){
			return "Lv" + job.lvStatusMgr.Lv;
        }
		if(f == "j"){
            return Job.ToStringKind(job.kind);
		}
		return string.Format ("Job:{8} Lv:{6} (Next:{7})\nHP:{0}(+{1})\nSP:{9}(Base:{10})\nATK:{2}(+{3})\nDEF:{4}(+{5})",
			TotalHP, EquipsHP, TotalATK, EquipsATK, TotalDEF, EquipsDEF, job.lvStatusMgr.Lv, job.lvStatusMgr.NextLvRemainExp , Job.ToStringKind(job.kind), TotalSP, SP);
    }

    public void Equip(Equippable e, int slot, bool canRemove = false)
    {
        // The slot is emptied first; with canRemove, picking the item already there leaves the
        // slot empty, acting as a toggle.
        var prev = RemoveEquipment(slot);

        if(canRemove && prev != null && prev.Equals(e)){
            return;
        }

        // An item occupies at most one slot, so if it is already equipped elsewhere it is moved
        // here.
        var equippedAnother = equipSlots.FirstOrDefault(z => z.equip.Equals(e));
        if(equippedAnother != null){
            RemoveEquipment(equippedAnother.slot);
        }

        e.equippedSlot = slot;
		equipSlots.Add(new EquipSlot(e, slot));
    }

    public Equippable RemoveEquipment(int slot){
        var prev = equipSlots.FirstOrDefault(x => x.slot == slot);
        if(prev != null){
            // equippedSlot is reset to 0 when the item leaves its slot.
            prev.equip.equippedSlot = 0;
            equipSlots.Remove(prev);
            return prev.equip;
        }
        return null;
    }

    public Equippable EquippedByslot(int slot){
        var equipSlot = equipSlots.FirstOrDefault(z => z.slot == slot);
		if (equipSlot != null)
		{
            return equipSlot.equip;
		}
		return null;
    }

    public bool AlreadyEquipped(Equippable e)
    {
		return equipSlots.Any(z => z.equip.Equals(e));
    }

	public bool AddExp(int exp)
	{
		return job.lvStatusMgr.AddExp(exp);
	}

	public void ResetEquips()
	{
        // Slot numbers are copied first because RemoveEquipment removes entries from equipSlots
        // during the loop.
        var slots = equipSlots.Select(z => z.slot).ToList();
        foreach (var slot in slots)
        {
			RemoveEquipment(slot);
        }
		equipSlots = new List<EquipSlot>();
	}
}

public class EquipSlot{

    public int slot;
    public Equippable equip;

    public EquipSlot(Equippable e, int slot)
    {
        equip = e;
		this.slot = slot;
    }

	/// <summary>
	/// This constructor leaves slot at its default of 0.
	/// </summary>
	public EquipSlot(Equipment e){
        equip = e;
	}
}
