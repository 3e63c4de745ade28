/*
 * Defines one battle action built from a spreadsheet database row, holding its base cooldown,
 * power and SP cost. The CD, SP and VAL properties apply percentage modifiers summed from the
 * effects list. The constructor leaves effects empty, so those properties equal the base values
 * until an owner such as ActOrb replaces the list. ToString either colours the name by rarity for
 * tooltips or builds a multi-line rich-text panel comparing base and modified numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google2u;
using UnityEngine;

public class Act
{
    public enum Color
    {
        Red = 1,
        Green = 2,
        Blue = 3,
        Black = 4,
        White = 5,
    }

    public enum Target
    {
        Opponent = 1,
        Self = 2,
        SelfSP = 3,
    }

    public int id;
    public Color color;
    public string name;
    public string img;
    private float cd;
    private int val;
    private int sp;
    public bool isAuto{ get; private set; }
    public Target target;
    public Equippable.Rarity rarity;
    public bool isJobSpecific;
    public StatusEffect statusEffect;
    public List<ActEffect> effects;

    /// <summary>
    /// The cooldown is cut by the summed CD-kind effect values as a percent, e.g. cd 5 with effects
    /// 10 and 20 gives 5 * (1 - 0.3) = 3.5.
    /// </summary>
    public float CD { get { return cd * (1 - effects.Where(z => z.kind == ActEffect.Kind.CD).Sum(z=>z.val) / 100f); } }

    /// <summary>
    /// The int cast truncates toward zero, e.g. sp 15 with a 10% reduction gives 13.5, shown as 13.
    /// </summary>
    public int SP { get { return (int)(sp * (1 - effects.Where(z => z.kind == ActEffect.Kind.SP).Sum(z => z.val) / 100f)); } }

    /// <summary>
    /// val is stored in whole percent and raised by Value-kind effects, then rounded to a whole
    /// percent and returned as a fraction, e.g. val 155 with +5% gives 162.75, then 163, then 1.63.
    /// </summary>
    public float VAL { 
        get { 
            float v = val * (1 + effects.Where(z => z.kind == ActEffect.Kind.Value).Sum(z => z.val) / 100f);

            // round
            v = Mathf.Round(v);
            return v / 100f;
        } 
    }

    /// <summary>
    /// A buff is any act whose row carried a status effect id; see the constructor.
    /// </summary>
    public bool IsBuff { get { return statusEffect != null; } }

    /// <summary>
    /// Format "t" yields only the name, coloured for Magic, Rare and Unique, and plain for other
    /// rarities; any other format yields the detailed panel.
    /// </summary>
    public string ToString(string format)
    {
        // Tooltip用
        if (format == "t")
        {
            string s = name;
            if (rarity == Equippable.Rarity.Magic)
            {
                s = "<color=" + MagicNum.RARE_MAGIC + ">" + name + "</color>";
            }
            else if (rarity == Equippable.Rarity.Rare)
            {
                s = "<color=" + MagicNum.RARE_RARE + ">" + name + "</color>";
            }
            else if(rarity == Equippable.Rarity.Unique)
            {
                s = "<color=" + MagicNum.RARE_UNIQUE + ">" + name + "</color>";
            }
            return s;
        }

        // Confirm用 + 変更後数値適用
        string jsp;
        if (isJobSpecific)
        {
            jsp = LocalizeMgr.Instance.Get("ACTJOB");
        }
        else
        {
            jsp = LocalizeMgr.Instance.Get("ACTSLOT") + " " + ColorToString(color);
        }

		string headder;

        string s_cd = "<size=110%><color=\"red\">CD</color></size> ";
        // Compared at tenths so float noise does not show a change, e.g. cd 5 and CD 3.5 give 50 -
        // 35 = 15, displayed in orange as "3.5 (-1.5)".
        float cdx = Mathf.Round(cd * 10);
        float cdy = Mathf.Round(this.CD * 10);
        float cd_abs = cdx - cdy;
        if (cd_abs > 0)
		{
			s_cd += "<color=\"orange\">" + cdy /10f+ " (-" + cd_abs /10f + ")</color>";
		}
		else
		{
			s_cd += CD;
		}

        string s_val = "<size=110%><color=\"red\">" + LocalizeMgr.Instance.Get("POW") + "</color></size> ";
        float val_x = val;
        // VAL is converted back to percent to match val, e.g. val 150 and VAL 1.65 give 165 - 150
        // = 15, shown as "165% (+15)".
        float val_y = Mathf.Round(VAL * 100);
        float val_abs = val_y - val_x;
        if (val_abs > 0)
        {
            s_val += "<color=\"orange\">" + val_y + "% (+" + val_abs + ")</color>";
        }
        else
        {
            s_val += Mathf.Round(VAL*100) + "%";
        }
		
        // Auto acts cost no SP, so their panel has no SP line.
        if (isAuto)
        {
            headder = "Auto";
            return headder + "\n" + jsp + "\n" + s_cd + "\n" + s_val;
        }
        else
        {
            headder = "Manual";
            string s_sp = "<size=110%><color=\"red\">SP</color></size> ";
            // Both values are ints, so this works in whole points, e.g. sp 15 and SP 13 give 150 -
            // 130 = 20, shown as "13 (-2)".
            float spx = Mathf.Round(sp * 10);
            float spy = Mathf.Round(SP * 10);
            float sp_abs = spx - spy;
            if (sp_abs > 0)
            {
                s_sp += "<color=\"orange\">" + spy/10f + " (-" + sp_abs/10f + ")</color>";
            }
            else
            {
                s_sp += SP;
            }

            // Buff acts show the status effect and its duration in place of the power line.
            if (IsBuff)
            {
                return headder + "\n" + jsp + "\n" + s_cd + "\n" + s_sp + "\n" + LocalizeMgr.Instance.Get("BUFF") + " " + statusEffect.effect.ToString(string.Empty) + "\n" + LocalizeMgr.Instance.Get("BUFFTIME") + " " + statusEffect.affectTime;

            }
            else
            {
                return headder + "\n" + jsp + "\n" + s_cd + "\n" + s_sp + "\n" + s_val;
            }
        }
    }

    public Sprite GetSprite
    {
        get
        {
            // Any exception from the lookup is swallowed, so a missing image yields a null sprite.
            Sprite sprite = null;
            try
            {
                sprite = ImageMgr.Instance.FindActByString(img);
            }
            catch (Exception)
            {
            }

            return sprite;
        }
    }

    #region PRIVATE
    private string ColorToString(Color col)
    {
        string  s;
        // Only 1 to 4 have their own keys; White and any other value fall to COL5.
        switch ((int)col)
        {
            case 1: s = "COL1"; break;
            case 2: s = "COL2"; break;
            case 3: s = "COL3"; break;
            case 4: s = "COL4"; break;
            default: s = "COL5"; break;
        }

        return LocalizeMgr.Instance.Get(s);
    }
    #endregion

    public Act(Google2u.ActDBRow r)
    {
        id = r._uid;
        color = (Color)r._color;

        // The name language is fixed when the act is built, so later language switches do not
        // rename it.
        if (LocalizeMgr.Instance.IsJP)
        {
            name = r._name;
        }
        else
        {
            name = r._name_en;
        }

        isAuto = r._isAuto;
        img = r._image2;
        cd = r._cd;
        val = r._value;
        sp = r._sp;
        effects = new List<ActEffect>();
        target = (Target)r._targetType;
        // With no effect id, statusEffect stays null and IsBuff is false.
        if (r._effectId > 0)
        {
            statusEffect = new StatusEffect(r._effectId, r._affectTime, img);
        }
    }
}
