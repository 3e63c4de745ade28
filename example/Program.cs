// The host: loads Boot, then plays the game by typed commands (show, map, tap, tapat, set, wait, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Main reads `--save PATH` as the save folder. Without it, or when `--save` is the last
    /// argument, the folder is "save", made absolute against the working directory and created if
    /// missing. After loading Boot, the host runs for one second before the first prompt.
    /// </summary>
    public static void Main(string[] args)
    {
        var a = args.ToList();
        int i = a.IndexOf("--save");
        Application.persistentDataPath = Path.GetFullPath(i >= 0 && i + 1 < a.Count ? a[i + 1] : "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Register(a.Contains("--debug"));
        SceneManager.LoadScene("Boot");
        Host.Run(1);
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + " (show, map, tap NAME, tapat X Z, set NAME VALUE, wait SECONDS, quit)");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line splits into at most two parts: the command word, and everything after it as
            // one argument.
            var w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            string arg = w.Length > 1 ? w[1].Trim() : "";
            try
            {
                var scene = SceneManager.GetActiveScene().name;
                // After each command the host runs another 0.1 seconds, so taps and set values
                // take effect before the scene name is compared and a change is printed.
                Console.WriteLine(Do(w[0], arg));
                Host.Run(0.1f);
                if (SceneManager.GetActiveScene().name != scene) Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
                if (Host.QuitAsked) { Console.WriteLine("the game quit"); break; }
            }
            catch (Exception e)
            {
                // A bad or missing number or any other failure prints only the innermost message,
                // and the loop reads the next line.
                Console.WriteLine("error: " + e.GetBaseException().Message);
            }
        }
    }

    /// <summary>
    /// Invariant culture, so "1.5" parses the same under any system locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static string Do(string cmd, string arg)
    {
        switch (cmd)
        {
            case "show": return Show();
            case "map": return Map();
            case "tap": return Tap(arg) ? "ok" : "nothing to tap: " + arg;
            case "tapat":
                // `tapat` needs two numbers; a missing one throws and is reported by `Main`'s
                // catch.
                var xz = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                return Host.TapAt(F(xz[0]), F(xz[1])) ? "ok" : "nothing there";
            case "set":
                var nv = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Takes a slider name and a value; the answer names the slider when `Host.Set`
                // returns false.
                return Host.Set(nv[0], F(nv[1])) ? "ok" : "no slider " + nv[0];
            case "wait":
                Host.Run(F(arg));
                return "ok";
            default: return "unknown command " + cmd;
        }
    }

    // Names as show prints them: a repeated name gets #2, #3, ...
    static List<(string, GameObject)> Named<T>() where T : class
    {
        var seen = new Dictionary<string, int>();
        var list = new List<(string, GameObject)>();
        // `Distinct` keeps an object with several matching components from being listed twice.
        // Order follows `Host.Active`, so three objects named Star become Star, Star#2 and Star#3.
        foreach (var g in Host.Active<T>().Select(c => (c as Component).gameObject).Distinct())
        {
            seen[g.name] = seen.TryGetValue(g.name, out var n) ? n + 1 : 1;
            list.Add((seen[g.name] > 1 ? g.name + "#" + seen[g.name] : g.name, g));
        }
        return list;
    }

    // A tap on NAME#N reaches the N-th of the objects that share a name.
    static bool Tap(string name)
    {
        // Click handlers are searched before down handlers. On no match `FirstOrDefault` gives a
        // default tuple, whose object is null. A name without '#' is passed to `Host.Tap` as
        // typed.
        var g = Named<IPointerClickHandler>().Concat(Named<IPointerDownHandler>()).FirstOrDefault(x => x.Item1 == name).Item2;
        if (g == null || !name.Contains('#')) return Host.Tap(name);
        var old = g.name;
        // The chosen object takes a placeholder name for the tap and gets its own name back in
        // `finally`, even when the tap throws.
        g.name = "\u0001";
        try { return Host.Tap(g.name); }
        finally { g.name = old; }
    }

    /// <summary>
    /// How many entries of `Host.Played` have already been printed by `show`.
    /// </summary>
    static int played;

    static string Show()
    {
        // Multi-line screen entries are indented under their first line.
        var s = Host.Screen().Select(x => x.Replace("\n", "\n    ")).ToList();
        string Names<T>(Func<GameObject, string> more = null) where T : class
            => string.Join(", ", Named<T>().Select(x => x.Item1 + (more == null ? "" : more(x.Item2))));
        s.Add("buttons: " + Names<Button>());
        s.Add("toggles: " + Names<Toggle>(g => g.GetComponent<Toggle>().isOn ? " [on]" : ""));
        s.Add("sliders: " + Names<Slider>(g => "=" + g.GetComponent<Slider>().value.ToString("0.##", CultureInfo.InvariantCulture)));
        // other tappable things on the screen (world objects are reached by tapat)
        var other = Named<IPointerClickHandler>().Where(x => x.Item2.GetComponent<Selectable>() == null && OnCanvas(x.Item2.transform));
        s.Add("taps: " + string.Join(", ", other.Select(x => x.Item1 + Tint(x.Item2.GetComponent<Image>()))));
        s.Add("sky: " + string.Join(", ", Host.Active<Skybox>().Select(x => x.material?.name ?? "default")));
        if (AdMgr.Instance != null) s.Add("ad banner: " + (AdMgr.Instance.banner.visible ? "shown" : "hidden"));
        s.Add("sounds since last show: " + string.Join(", ", Host.Played.Skip(played)));
        // Later calls print only the sounds played after this point.
        played = Host.Played.Count;
        return string.Join("\n", s);
    }

    // a dimmed image, as the tech tree greys what is not learned
    static string Tint(Image i) => i == null || i.color.r >= 1 ? "" : " [tint " + i.color.r.ToString("0.##", CultureInfo.InvariantCulture) + "]";

    /// <summary>
    /// Walks up the parents until one is named Canvas or the root is passed.
    /// </summary>
    static bool OnCanvas(Transform t) => t != null && (t.name == "Canvas" || OnCanvas(t.parent));

    static string Map()
    {
        var dm = DungeonMgr.Instance;
        // Answers "no dungeon" until `DungeonMgr`, its dungeon and that dungeon's map all exist.
        if (dm == null || dm.dungeon == null || dm.dungeon.map == null) return "no dungeon";
        var m = dm.dungeon.map;
        var marks = new Dictionary<(int, int), char>();
        var notes = new List<string>();
        // Marks are written as chests, then enemies, then goal, then player, so on a shared cell
        // the later mark wins.
        foreach (var t in m.treasurePositions)
        {
            marks[P(t.position)] = t.isRare ? 'R' : 'T';
            notes.Add((t.isRare ? "rare chest " : "chest ") + At(t.position));
        }
        foreach (var e in m.enemyPositions)
        {
            var row = DB.Instance.FindEnemy(e.enemyId);
            marks[P(e.position)] = row._isBoss ? 'B' : row._isElite ? 'e' : 'E';
            notes.Add((row._isBoss ? "boss " : row._isElite ? "elite " : "enemy ") + row._nameEn + " " + At(e.position));
        }
        marks[P(m.goalPosition)] = 'G';
        notes.Add("goal " + At(m.goalPosition));
        PlayerUnit player = null;
        // The player lookup can throw `NullReferenceException` before a player exists; the map is
        // then drawn without one.
        try { player = dm.mapGenerator.GetPlayer; } catch (NullReferenceException) { }
        if (player != null)
        {
            var pp = new Vector2(player.transform.position.x, player.transform.position.z);
            marks[P(pp)] = '@';
            // The player's note goes to the top of the notes. A null current HP or SP prints as
            // empty.
            notes.Insert(0, "player " + At(pp) + " HP " + player.CurrentHP?.Value + "/" + player.HP + " SP " + player.CurrentSP?.Value + "/" + player.SP);
        }
        var lines = new List<string> { dm.dungeon.place.title + " floor " + dm.dungeon.depth.Value + "/" + dm.dungeon.place.depth };
        // Rows print from the highest z down, so larger z is at the top.
        for (int z = m.Height - 1; z >= 0; z--)
        {
            var row = z.ToString().PadLeft(3) + " ";
            for (int x = 0; x < m.Width; x++)
                row += marks.TryGetValue((x, z), out var c) ? c : m.cells[x, z] == global::Map.NODE ? '.' : ' ';
            lines.Add(row);
        }
        // The axis shows x modulo 10, so column 12 is labelled '2'.
        lines.Add("z/x " + string.Concat(Enumerable.Range(0, m.Width).Select(x => (char)('0' + x % 10))));
        lines.Add("@ player, . cell, E enemy, e elite, B boss, T chest, R rare chest, G goal");
        lines.AddRange(notes);
        return string.Join("\n", lines);
    }

    /// <summary>
    /// `Math.Round` rounds halves to even by default, so 2.5 maps to 2 and 3.5 maps to 4.
    /// </summary>
    static (int, int) P(Vector2 v) => ((int)Math.Round(v.x), (int)Math.Round(v.y));
    /// <summary>
    /// Rounded with P, so the notes name the same cell as the grid mark.
    /// </summary>
    static string At(Vector2 v) => "at " + P(v).Item1 + " " + P(v).Item2;
}
