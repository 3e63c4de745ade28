// Not Unity API: the host's handle on the engine stand-in (scene builders, the frame loop, input, the screen).
// Register(scene, build) keeps a builder per scene name; SceneManager.LoadScene(name) runs it at the end
// of the frame (after destroying every root not kept by DontDestroyOnLoad). Tick(dt) runs one frame:
// posted continuations, Start, trigger overlaps, Update, coroutines, Frame, LateUpdate, destroys, scene load.
// Run(seconds) ticks frames of 1/30 s. Errors holds what Debug.LogError logged (exceptions from scripts
// included), Played the names of the clips that audio sources played, LastUrl/QuitAsked what
// Application.OpenURL/Quit asked for. Tap(name) clicks the first active object of that name with a pointer
// handler (a Button or Toggle acts on the click); TapAt(x, z) the topmost world object there, while an
// enabled PhysicsRaycaster exists; Set(name, value) moves a slider. They return whether they reached anything.
// Screen() gives "name: text" for each active text in hierarchy order; Active<T>() gives the active
// components of a type in hierarchy order (the host lists Button, Toggle and Slider with it).
// Reset() destroys everything (kept objects too), clears pending loads, posts, errors and the recorded
// URL/quit/sounds, resets Time and raises Resetting; the scene builders stay registered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static event Action Frame;
        internal static event Action Resetting;

        public static string LastUrl { get; internal set; }
        public static bool QuitAsked { get; internal set; }
        public static List<string> Errors { get; } = new List<string>();
        public static List<string> Played { get; } = new List<string>();

        public static void Register(string scene, Action build) => Engine.builders[scene] = build;

        static void Enter()
        {
            Engine.thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(Engine.context);
        }

        public static void Tick(float dt)
        {
            Enter();
            Time.frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.unscaledNow += dt;
            Engine.context.RunPosted();
            var monos = Engine.all.OfType<MonoBehaviour>().ToArray();
            foreach (var m in monos)
                if (!m.started && m.isActiveAndEnabled && !m.dead) { m.started = true; Engine.Send(m, "Start"); }
            Physics.Step();
            foreach (var m in monos)
                if (m.started && m.isActiveAndEnabled) Engine.Send(m, "Update");
            foreach (var r in Engine.routines.ToArray())
                if (r.Ready && !r.owner.dead) r.Step();
            foreach (var f in Frame?.GetInvocationList() ?? new Delegate[0])
            {
                try { ((Action)f)(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var m in monos)
                if (m.started && m.isActiveAndEnabled) Engine.Send(m, "LateUpdate");
            Engine.EndOfFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Ceiling(seconds * 30 - 1e-3); i < n; i++) Tick(1f / 30);
        }

        // pointer down, up, click and exit on every handler of the object (Button and Toggle handle the click)
        static bool Click(GameObject g)
        {
            var comps = g.comps.Where(c => !c.dead && (!(c is Behaviour b) || b.enabled)).ToArray();
            if (!Handler(comps)) return false;
            var e = new PointerEventData();
            void Each<T>(Action<T> call)
            {
                foreach (var c in comps.OfType<T>())
                {
                    try { call(c); }
                    catch (Exception x) { Debug.LogException(x); }
                }
            }
            Each<IPointerDownHandler>(c => c.OnPointerDown(e));
            Each<IPointerUpHandler>(c => c.OnPointerUp(e));
            Each<IPointerClickHandler>(c => c.OnPointerClick(e));
            Each<IPointerExitHandler>(c => c.OnPointerExit(e));
            return true;
        }

        public static bool Tap(string name)
        {
            Enter();
            var g = Engine.Walk().FirstOrDefault(x => x.name == name && Handler(x.comps));
            return g != null && Click(g);
        }

        public static bool TapAt(float x, float z)
        {
            Enter();
            if (!Engine.Live<PhysicsRaycaster>().Any(r => r.enabled)) return false;
            GameObject best = null;
            foreach (var g in Engine.Walk())
            {
                var col = g.GetComponent<Collider>();
                if (col != null ? !col.enabled || !col.Covers(x, z) : !Handler(g.comps) || g.transform is RectTransform || g.GetComponent<Selectable>() != null || Math.Abs(g.transform.position.x - x) > 0.5f || Math.Abs(g.transform.position.z - z) > 0.5f) continue;
                if (best == null || g.transform.position.y > best.transform.position.y) best = g;
            }
            for (var t = best?.transform; t != null; t = t.parent)
                if (Handler(t.go.comps)) return Click(t.go);
            return false;
        }

        static bool Handler(IEnumerable<Component> comps) => comps.Any(c => c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler);

        // moves a slider, then lets it go
        public static bool Set(string name, float value)
        {
            Enter();
            var s = Engine.Walk().Where(g => g.name == name).Select(g => g.GetComponent<Slider>()).FirstOrDefault(x => x != null);
            if (s == null || !s.IsInteractable()) return false;
            try { s.value = value; }
            catch (Exception e) { Debug.LogException(e); }
            Click(s.gameObject); // let go
            return true;
        }

        public static List<T> Active<T>() where T : class => Engine.Walk().SelectMany(g => g.comps.Where(c => !c.dead).OfType<T>()).ToList();

        public static List<string> Screen() => Active<Graphic>().Where(c => c.enabled && (c is Text || c is TMPro.TMP_Text))
            .Select(c => c.name + ": " + (c is Text t ? t.text : ((TMPro.TMP_Text)c).text)).ToList();

        public static void Reset()
        {
            Enter();
            foreach (var t in Engine.roots.ToArray()) Engine.Kill(t.go);
            Engine.Flush();
            Engine.roots.Clear();
            Engine.all.Clear();
            Engine.routines.Clear();
            Engine.pendingScene = null;
            Engine.sceneName = "";
            Engine.context.Clear();
            Physics.touching.Clear();
            Time.now = Time.unscaledNow = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Errors.Clear();
            Played.Clear();
            LastUrl = null;
            QuitAsked = false;
            Resetting?.Invoke();
        }
    }
}
