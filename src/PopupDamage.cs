using TMPro;
using UnityEngine;

/// <summary>
/// The number that rises over a unit in battle, with the skill's name under it.
/// </summary>
public class PopupDamage : MonoBehaviour
{
  public TextMeshProUGUI damage;
  public TextMeshProUGUI skill;

  /// <summary>
  /// Only the skill's name, as for a buff.
  /// </summary>
  public void Init(string text)
  {
    damage.text = string.Empty;
    skill.text = text;
  }

  /// <summary>
  /// A negative damage is a heal and shows as "+" in green; the affix (EVADE, GUARD, CRITICAL)
  /// goes before the skill's name.
  /// </summary>
  public void Init(int damage, string skillName, string affix)
  {
    this.damage.text = damage < 0 ? "<color=\"green\">+" + -damage + "</color>" : damage.ToString();
    skill.text = affix == string.Empty ? skillName : affix + " " + skillName;
  }
}
