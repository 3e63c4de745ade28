/// <summary>
/// A buff from a skill: its effect for affectTime seconds, with the skill's image and, while it
/// runs, its icon.
/// </summary>
public class StatusEffect
{
    public Effect effect;
    public float affectTime;
    public string sprite;
    public BuffIcon icon;

    public StatusEffect(int effectId, float affectTime, string img)
    {
        effect = SingletonMonoBehaviour<DB>.Instance.FindEffect(effectId);
        this.affectTime = affectTime;
        sprite = img;
    }
}
