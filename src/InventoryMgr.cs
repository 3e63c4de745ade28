/*
 * Keeps every carried equipment and act orb in one list. The typed views filter that list on each
 * enumeration, and the drop methods reset equippedSlot before discarding items.
 */
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InventoryMgr : MonoBehaviour {
	public List<Equippable> equips;

	public IEnumerable<Equipment> Equipments {
		get {
			return equips.OfType<Equipment>();
		}
	}

	public IEnumerable<ActOrb> ActOrbs {
		get {
			return equips.OfType<ActOrb>();
		}
	}

	public InventoryMgr() {
		this.equips = new List<Equippable>();
	}

	public void Add(Equippable e) {
		this.equips.Add(e);
	}

	public void Add(List<Equipment> e) {
		foreach (var z in e) {
			equips.Add(z);
		}
	}

	public void Add(List<ActOrb> e) {
		foreach (var z in e) {
			equips.Add(z);
		}
	}

	public void Remove(Equippable e) {
		equips.Remove(e);
	}
		
	/// <summary>
	/// AllDropEquipments
	/// </summary>
	public void AllDropEquipments() {
		foreach (var z in equips) {
			// Slots are reset to 0 before the list is replaced, so the dropped items carry no
			// slot.
			z.equippedSlot = 0;
		}
		equips = new List<Equippable>();
	}

	/// <summary>
	/// AllDropEquips
	/// </summary>
	public void AllDropEquips() {
		foreach (var z in equips.Where(z => z is Equipment)) {
			z.equippedSlot = 0;
		}
		// Only act orbs survive, and their equippedSlot is left as it was.
		equips = equips.Where(z => z is ActOrb).ToList();
	}

	public void AllUnequip() {
		foreach (var z in equips) {
			z.equippedSlot = 0;
		}
	}

	public bool IsOverweightActOrbs {
		get {
			// The test is strictly greater, so holding exactly ActOrbMaxNum orbs is allowed.
			return ActOrbs.Count() > MagicNum.ActOrbMaxNum;
		}
	}

}
