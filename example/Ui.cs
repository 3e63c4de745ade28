// Small builders that the scene builders share.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Ui
{
    static GameObject prefabRoot;

    public static GameObject Go(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component, new()
        => Go(name, parent).AddComponent<T>();

    public static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        var b = Img(name, parent).gameObject.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Toggle Tgl(string name, Transform parent, ToggleGroup group = null, UnityAction<bool> onChange = null)
    {
        var t = Add<Toggle>(name, parent);
        t.group = group;
        if (onChange != null) t.onValueChanged.AddListener(onChange);
        return t;
    }

    // onChange runs on every value change, onUp when the slider is let go (an EventTrigger's PointerUp in the scene)
    public static Slider Sld(string name, Transform parent, float min, float max, UnityAction<float> onChange, UnityAction onUp = null)
    {
        var s = Add<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        if (onChange != null) s.onValueChanged.AddListener(onChange);
        if (onUp != null) s.gameObject.AddComponent<PointerUpTrigger>().onUp = onUp;
        return s;
    }

    public static TextMeshProUGUI Tmp(string name, Transform parent) => Add<TextMeshProUGUI>(name, parent);
    public static Image Img(string name, Transform parent, Sprite sprite = null)
    {
        var i = Add<Image>(name, parent);
        i.sprite = sprite;
        return i;
    }

    // Inactive root under which prefabs live; it is made anew in each scene.
    public static GameObject PrefabRoot()
    {
        if (prefabRoot == null)
        {
            prefabRoot = new GameObject("Prefabs");
            prefabRoot.SetActive(false);
        }
        return prefabRoot;
    }

    // A text that TextLocalizer fills from the words table at Start.
    public static TextMeshProUGUI Label(Transform parent, string id)
    {
        var t = Tmp("Label", parent);
        t.gameObject.AddComponent<TextLocalizer>().id = id;
        return t;
    }

    // Sets a field the inspector would (public or [SerializeField] private).
    public static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    // The debug panel (inactive): a DebugCtr with a button for each of its methods; those that act
    // on a floor only in the Dungeon's, which passes objectParent.
    public static GameObject DebugPanel(Transform parent, GameObject objectParent = null)
    {
        var p = Go("DebugPanel", parent);
        p.SetActive(false);
        var d = p.AddComponent<DebugCtr>();
        d.objectParent = objectParent;
        var t = p.transform;
        var buttons = new (string, UnityAction)[] {
            ("SendFirebase1", () => d.SendFirebase(1)), ("SendFirebase2", () => d.SendFirebase(2)),
            ("SendFirebase3", () => d.SendFirebase(3)), ("ShowPoint", d.ShowPoint), ("Review", d.Review), ("CM", d.CM),
            ("TapTweet", d.TapTweet), ("AddEquipment", () => d.AddEquipment(1)), ("AddAllEquipment", d.AddAllEquipment),
            ("AddActOrbs", d.AddActOrbs), ("AddRareActOrb", () => d.AddRareActOrb(1)), ("AddActOrb", () => d.AddActOrb(1)),
            ("RemoveActOrbs", d.RemoveActOrbs),
            ("DeleteSave", d.DeleteSave), ("DeleteTech", d.DeleteTech), ("AllTech", d.AllTech),
            ("AddPoint1000", () => d.AddPoint(1000)), ("AddDay1", () => d.AddDay(1)), ("AllPlaceClear", d.AllPlaceClear),
            ("ResetPlaceClear", d.ResetPlaceClear), ("AddRandomPlaceEffect", () => d.AddRandomPlaceEffect(3)),
        };
        var floor = new (string, UnityAction)[] {
            ("InstantKill", d.InstantKill),
            ("AllKillSameFloorEnemyFromBtn", d.AllKillSameFloorEnemyFromBtn), ("AddExpInAllMap", d.AddExpInAllMap),
            ("AddTreasure", () => d.AddTreasure(false)), ("AddRareTreasure", () => d.AddTreasure(true)),
            ("AddSkillTreasure", d.AddSkillTreasure), ("AddTreasureInAllMap", d.AddTreasureInAllMap),
            ("Exp100", () => d.Exp(100)), ("NextFloor", d.NextFloor), ("InstantClear", d.InstantClear), ("AllHeal", d.AllHeal),
        };
        foreach (var (name, call) in objectParent == null ? buttons : buttons.Concat(floor)) Btn(name, t, call);
        return p;
    }

    // Blank placeholder art and sound, named as the data names them.
    public static Sprite Spr(string name) => new Sprite { name = name };
    public static AudioClip Clip(string name) => new AudioClip { name = name };
}

public class PointerUpTrigger : MonoBehaviour, IPointerUpHandler
{
    public UnityAction onUp;
    public void OnPointerUp(PointerEventData eventData) => onUp();
}
