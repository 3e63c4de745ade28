/*
 * Drives the status screen where the player picks equipment and orbs for numbered slots. Start
 * wires every toggle: slot buttons call TapEquipmentBtn or TapActOrbBtn, which store selectSlot
 * and a filter query over the inventory. ShowEquippableTgls then rebuilds one toggle per item in
 * the currentSort order. Selecting an item shows it through SetDescription, which records it as
 * selectEquippableTgl, and TapEquip equips it into selectSlot and saves. TapAllActOrbTgl(true)
 * switches to destroy mode instead: it lists every orb ungrouped for multi-select, points the
 * shared button at TapDestroy, and shows actOrbNum, whose visibility TapSortTgl reads as the mode
 * flag.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

// ステータス表示を制御するクラス
public class StatusCtr : SingletonMonoBehaviour<StatusCtr>
{
    // 記述文Panel
    public GameObject descriptionPanel;
    // ステータステキスト
    public TMPro.TextMeshProUGUI statusTxt;
    public TMPro.TextMeshProUGUI descriptionTitle;
    public TMPro.TextMeshProUGUI description;
    public Image descriptionImg;
    // 装備品の色分け用トグルのプレハブ
    public GameObject actOrbTglPrefab;
    // 色分けトグルの親オブジェクト
    public GameObject actOrbTglParent;
    // 獲得装備選択用トグルのプレハブ
    public GameObject equippableTglPrefab;
    // 装備選択用トグルの親オブジェクト
    public GameObject equippableTglParent;
    // 色分けトグルのグループ
    public ToggleGroup tg;
    // 記述文パネルの装備品ボタン
    public List<EquipKindTgl> equipKindTgls;

    public Toggle sortTglNew;
    public Toggle sortTglRare;
    public Toggle sortTglPower;
    /// <summary>
    /// New is the enum's default value, so currentSort starts as New without being assigned.
    /// </summary>
    public enum Sort
    {
        New,
        Rare,
        Power
    }

    public Button equipOrDestroyBtn;

    public TMPro.TextMeshProUGUI actOrbNum;

    public FavoriteTgl favoriteTgl;

    Sort currentSort;

    List<ActOrbKindTgl> actOrbTgls = new List<ActOrbKindTgl>();
    // 現在表示されている獲得装備選択用トグル一覧
    List<EquippableTgl> equippableTgls = new List<EquippableTgl>();
    /// <summary>
    /// This is null when nothing is selected; TapEquip checks it and OVCFavoriteTgl dereferences
    /// it.
    /// </summary>
    EquippableTgl selectEquippableTgl;

    int selectSlot;

    /// <summary>
    /// This holds a deferred LINQ query, so each rebuild, including after a sort change or a
    /// destroy, re-reads the current inventory.
    /// </summary>
    IEnumerable<Equippable> selectedEquippable;

    // Use this for initialization
    void Start()
    {
        descriptionPanel.SetActive(false);

        // Equip mode is the starting state; ChangeEquipOrDestroyBtnMode later replaces this
        // listener.
        equipOrDestroyBtn.onClick.AddListener(() =>
        {
            TapEquip();
        });

        equipKindTgls.ForEach(kindTgl =>
        {
            kindTgl.GetComponent<Toggle>().OnValueChangedAsObservable()
            .Where(z => z)
            .Subscribe(_ =>
            {
                TapEquipmentBtn(kindTgl);
            });
        });

        // With no argument this hides the description panel until something is selected.
        SetDescription();

        // Orb slot toggles are numbered from 7 upward, one for each entry of core.OrbSlots.
        int i = 7;
        foreach (Act.Color color in GameMgr.Instance.core.OrbSlots)
        {
            var actOrbTglObj = Instantiate(actOrbTglPrefab);
            actOrbTgls.Add(actOrbTglObj.GetComponent<ActOrbKindTgl>());
            actOrbTglObj.transform.SetParent(actOrbTglParent.transform, false);
            actOrbTglObj.GetComponent<ActOrbKindTgl>().Init(i, color);
            actOrbTglObj.GetComponent<Toggle>().group = tg;
            // Every orb toggle shares the group tg, so only one colour is active at a time, and
            // Where(x => x) reacts only when a toggle turns on.
            actOrbTglObj.GetComponent<Toggle>().OnValueChangedAsObservable()
            .Where(x => x)
            .Subscribe(_ =>
                  {
                      TapActOrbBtn(actOrbTglObj.GetComponent<ActOrbKindTgl>());
                  });
            i++;
        }

        ShowStatus();

        // This is set before the sort subscriptions exist, so it calls nothing; currentSort
        // already equals New.
        sortTglNew.isOn = true;

        sortTglNew.OnValueChangedAsObservable()
            .Where(x => x)
            .Subscribe(_ =>
            {
                TapSortTgl(Sort.New);
            });

        sortTglRare.OnValueChangedAsObservable()
            .Where(x => x)
            .Subscribe(_ => { TapSortTgl(Sort.Rare); });

        sortTglPower.OnValueChangedAsObservable()
            .Where(x => x)
            .Subscribe(_ => { TapSortTgl(Sort.Power); });
    }


    // プレイヤーのステータスを表示する
    void ShowStatus()
    {
        PlayerCore core = GameMgr.Instance.core;

        statusTxt.text = core.ToString(string.Empty);

        ShowEquipmentChooseImg();
    }

    // 装備選択用ボタンに、現在装備している装備画像を表示する
    void ShowEquipmentChooseImg()
    {
        // One counter runs across both loops, so the orb toggles read the slots that follow the
        // equipment toggles. With six equipment toggles, the orb toggles show slots 7 and above.
        int i = 1;
        foreach (EquipKindTgl kindTgl in equipKindTgls)
        {
            kindTgl.Init(GameMgr.Instance.core.EquippedByslot(i));
            i++;
        }
        foreach (ActOrbKindTgl kindTgl in actOrbTgls)
        {
            kindTgl.Show(GameMgr.Instance.core.EquippedByslot(i));
            i++;
        }

    }

    void TapEquipmentBtn(EquipKindTgl tgl)
    {
        selectSlot = tgl.slot;

        // OfType<Equippable> only retypes the filtered equipment so it shares the query field with
        // orbs.
        selectedEquippable = GameMgr.Instance.im.Equipments.Where(x => x.kind == tgl.kind).OfType<Equippable>();


        ShowEquippableTgls(selectedEquippable);
    }

    void TapActOrbBtn(ActOrbKindTgl tgl)
    {
        selectSlot = tgl.slot;

        // White acts as "all colours" and lists every orb.
        if (tgl.kind == Act.Color.White)
        {
            selectedEquippable = GameMgr.Instance.im.ActOrbs.OfType<Equippable>();
        }
        else
        {
            selectedEquippable = GameMgr.Instance.im.ActOrbs
                        .Where(x => x.act.color == tgl.kind).OfType<Equippable>();
        }

        ShowEquippableTgls(selectedEquippable);
    }

    void ChangeEquipOrDestroyBtnMode(bool equipMode)
    {
        if (equipMode)
        {
            // RemoveAllListeners drops the runtime listener from Start or the previous mode, so
            // the button runs exactly one action.
            equipOrDestroyBtn.onClick.RemoveAllListeners();
            equipOrDestroyBtn.onClick.AddListener(() => { TapEquip(); });
            equipOrDestroyBtn
            .GetComponentInChildren<TMPro.TextMeshProUGUI>()
            .text = LocalizeMgr.Instance.Get("EQUIP");

            // A shared ToggleGroup allows one selection at a time, which is what TapEquip needs.
            equippableTgls.ForEach(z =>
            {
                z.GetComponent<Toggle>().group
            = equippableTglParent.GetComponent<ToggleGroup>();
            });
        }
        else
        {
            equipOrDestroyBtn.onClick.RemoveAllListeners();
            equipOrDestroyBtn.onClick.AddListener(
                () => { TapDestroy(); });
            equipOrDestroyBtn.GetComponentInChildren<TMPro.TextMeshProUGUI>()
            .text = LocalizeMgr.Instance.Get("DESTROY");

            // Without a group, several orbs can be ticked at once for a batch destroy.
            equippableTgls.ForEach(z => z.GetComponent<Toggle>().group
            = null);
        }
    }

    void TapDestroy()
    {
        // targets is lazy, so the count in the prompt and the set removed on OK are each read from
        // the toggle states at that moment.
        IEnumerable<ActOrb> targets = equippableTgls.Where(z =>
        z.GetComponent<Toggle>().isOn)
        .Select(z => z.equippable)
        .OfType<ActOrb>();

        var cw = NortificationMgr.Instance.Confirm(
            LocalizeMgr.Instance.Get("SKILLDESTROY")
             + " " + targets.Count());

        cw.ok.onClick.AddListener(() =>
        {
            // A single favourite among the ticked orbs cancels the whole batch.
            if (targets.Any(z => z.favorite))
            {
                NortificationMgr.Instance.Nortify(LocalizeMgr.Instance.Get("NOTDESTROY"));
                return;
            }
            foreach (ActOrb actOrb in targets)
            {
                GameMgr.Instance.im.Remove(actOrb);
            }

            SaveMgr.Instance.SaveActOrb();

            // The list is rebuilt in destroy mode from the current inventory, which drops the
            // removed orbs.
            TapAllActOrbTgl(true);
        });
    }

    public void TapAllActOrbTgl(bool isOn)
    {
        if (isOn)
        {
            selectedEquippable = GameMgr.Instance.im.ActOrbs.OfType<Equippable>();
            ShowEquippableTgls(selectedEquippable, false);
            ChangeEquipOrDestroyBtnMode(false);

            // The label shows the current orb count, then a slash, then MagicNum.ActOrbMaxNum.
            actOrbNum.text = GameMgr.Instance.im.ActOrbs.Count()
                             + "/" + MagicNum.ActOrbMaxNum;
            actOrbNum.gameObject.SetActive(true);
        }
        else
        {
            ChangeEquipOrDestroyBtnMode(true);
            actOrbNum.gameObject.SetActive(false);
        }
    }

    // 引数に与えられた装備品のボタンを表示する
    void ShowEquippableTgls(IEnumerable<Equippable> equippables
    , bool firstSelect = true)
    {
        // Destroy takes effect at the end of the frame; the OnSelected subscriptions tied through
        // AddTo end with their objects.
        equippableTgls.ForEach(x =>
        {
            Destroy(x.gameObject);
        });

        // 新規追加時は前のリストの初期化をか
        equippableTgls = new List<EquippableTgl>();

        foreach (Equippable equippable in
                SortEquippables(equippables, currentSort))
        {
            var equippableTglObj = Instantiate(equippableTglPrefab);
            equippableTglObj.transform.SetParent(equippableTglParent.transform, false);
            // Toggles always start grouped; in destroy mode TapAllActOrbTgl or TapSortTgl ungroups
            // them afterwards.
            equippableTglObj.GetComponent<Toggle>().group
                = equippableTglParent.GetComponent<ToggleGroup>();
            var equippableTgl = equippableTglObj.GetComponent<EquippableTgl>();
            equippableTgl.Init(equippable);
            equippableTgl.SetEquippedMark();

            // Selecting a toggle routes its EquippableTgl to SetDescription, which makes it the
            // equip target.
            equippableTgl.OnSelected.Subscribe(x => SetDescription(x))
                .AddTo(equippableTgl.gameObject);

            equippableTgls.Add(equippableTgl);
        }

        // 選択肢が0個じゃなければ先頭を選択させる
        if (equippableTgls.Count > 0 && firstSelect)
        {
            // Turning the first toggle on gives equip mode an initial selection. Destroy mode and
            // an empty list take the else branch and hide the panel.
            equippableTgls[0].GetComponent<Toggle>().isOn = true;
        }
        else
        {
            // なければ記述文の初期化
            SetDescription();
        }
    }

    void SetDescription(EquippableTgl tgl = null)
    {
        selectEquippableTgl = tgl;
        // A null argument clears the selection as well as hiding the panel, so TapEquip then
        // reports that nothing is selected.
        if (tgl == null)
        {
            descriptionPanel.SetActive(false);
            return;
        }

        descriptionPanel.SetActive(true);
        descriptionTitle.text = tgl.equippable.ToString("t");
        description.text = tgl.equippable.ToString("d");
        descriptionImg.sprite = tgl.equippable.GetSprite;
        descriptionImg.gameObject.SetActive(true);

        // The favourite toggle appears only for orbs, since only ActOrb carries a favourite flag.
        if (tgl.equippable is ActOrb)
        {
            favoriteTgl.gameObject.SetActive(true);
            ActOrb actOrb = (ActOrb)tgl.equippable;
            favoriteTgl.Init(actOrb.favorite);
        }
        else
        {
            favoriteTgl.gameObject.SetActive(false);
        }
    }

    public void OVCFavoriteTgl(bool isOn)
    {
        // This requires a current selection; the favourite toggle is shown only after
        // SetDescription has set one.
        Equippable equippable = selectEquippableTgl.equippable;
        if (equippable is ActOrb)
        {
            ActOrb actOrb = (ActOrb)equippable;
            actOrb.favorite = isOn;

            favoriteTgl.Init(isOn);

            selectEquippableTgl.fav.SetActive(isOn);
            // Saving the favourite flag makes it persist, and TapDestroy refuses to remove a
            // favourited orb.
            SaveMgr.Instance.SaveActOrb();
        }
        else
        {
            print("Target Equip ERROR");
        }
    }


    IEnumerable<Equippable> SortEquippables(IEnumerable<Equippable> eqs, Sort sort)
    {
        if (sort == Sort.Rare)
        {
            // OrderByDescending is stable, so items of equal rarity keep their inventory order.
            return eqs.OrderByDescending(z => z.rarity);
        }
        else if (sort == Sort.New)
        {
            // New is simply the inventory order reversed, with the last stored item first.
            return eqs.Reverse();
        }

        // Power has no orb-specific measure, so a list whose first item is an orb falls back to
        // rarity. Count and First each run the deferred query.
        if (eqs.Count() > 0
            && eqs.First() is ActOrb)
        {
            return eqs.OrderByDescending(z => z.rarity);
        }

        // Other lists use Equippable's own comparison through List.Sort and are then reversed into
        // descending order.
        List<Equippable> sorted = eqs.ToList();
        sorted.Sort();
        sorted.Reverse();
        return sorted;
    }

    IEnumerable<Equipment> SortPower(IEnumerable<Equipment> equipments
    , Equipment.Kind kind)
    {
        if (kind == Equipment.Kind.Weapon)
        {
            // Weapons rank by ATK, accessories by HP and the rest by DEF; ties go to the higher
            // rarity.
            return GameMgr.Instance.im.Equipments
                   .Where(x => x.kind == kind)
                   .OrderByDescending(z => z.ATK)
                   .ThenByDescending(z => z.rarity);
        }
        else if (kind == Equipment.Kind.Accessory)
        {
            return GameMgr.Instance.im.Equipments
                   .Where(x => x.kind == kind)
                    .OrderByDescending(z => z.HP)
                    .ThenByDescending(z => z.rarity);
        }
        else
        //防具
        {
            return GameMgr.Instance.im.Equipments
                   .Where(x => x.kind == kind)
                   .OrderByDescending(z => z.DEF)
                   .ThenByDescending(z => z.rarity);
        }
    }

    public void TapSortTgl(Sort sort)
    {
        // Re-tapping the active sort does nothing, so the list and selection are not rebuilt.
        if (sort == currentSort)
            return;
        currentSort = sort;

        // In destroy mode (the orb count shown) the list stays ungrouped with nothing ticked.
        var destroyMode = actOrbNum.gameObject.activeSelf;
        // In destroy mode no item is preselected. Because ShowEquippableTgls always groups its
        // toggles, the mode change that follows ungroups them again.
        ShowEquippableTgls(selectedEquippable, !destroyMode);
        if (destroyMode) ChangeEquipOrDestroyBtnMode(false);
    }

    bool IsEquipment()
    {
        if (equippableTgls.Count > 0)
        {
            // The first item decides the kind of the whole list; an empty list counts as
            // equipment.
            return equippableTgls[0].equippable is Equipment;
        }
        return true;
    }


    public void TapEquip()
    {
        if (selectEquippableTgl != null)
        {
            // The item goes into the slot of the last tapped slot button, not a slot chosen from
            // the item.
            GameMgr.Instance.core.Equip(selectEquippableTgl.equippable, selectSlot);

            equippableTgls.ForEach(z =>
            {
                z.SetEquippedMark();
            });

            ShowStatus();
            SaveMgr.Instance.SaveEquip();
            // Both saves are made because the slot may hold either equipment or an orb.
            SaveMgr.Instance.SaveActOrb();
        }
        else
        {
            NortificationMgr.Instance.Nortify(LocalizeMgr.Instance.Get("NOTFOUNDEQUIP"));
        }
    }

    public void TapAutoEquip()
    {
        foreach (EquipKindTgl kindTgl in equipKindTgls)
        {
            Equipment e;
            // Slot 6 is emptied first, then filled with the strongest accessory not already
            // equipped. When the slot 5 toggle comes earlier in the list, this keeps slot 6 from
            // repeating slot 5's pick.
            if (kindTgl.kind == Equipment.Kind.Accessory &&
            kindTgl.slot == 6)
            {
                // 一度はずした上で
                GameMgr.Instance.core.RemoveEquipment(kindTgl.slot);

                // つけていない装備を付ける
                e = SortPower(
                    GameMgr.Instance.im.Equipments, kindTgl.kind)
                    .
                    Where(z => !GameMgr.Instance.core.AlreadyEquipped(z))
                    .FirstOrDefault();
            }
            else if (kindTgl.kind == Equipment.Kind.Accessory &&
            kindTgl.slot == 5)
            {
                // Slot 5 always takes the single strongest accessory.
                e = SortPower(
                    GameMgr.Instance.im.Equipments, kindTgl.kind)
                    .FirstOrDefault();
            }
            else
            {
                e = SortPower(
                    GameMgr.Instance.im.Equipments, kindTgl.kind)
                    .FirstOrDefault();
            }

            // Slots whose kind has nothing in the inventory keep their current item.
            if (e != null)
            {
                GameMgr.Instance.core.Equip(e, kindTgl.slot, false);
            }
        }

        // Only equipment is saved here, since this loop touches only the equipment slots.
        SaveMgr.Instance.SaveEquip();

        equippableTgls.ForEach(z =>
        {
            z.SetEquippedMark();
        });

        ShowStatus();
    }
}
