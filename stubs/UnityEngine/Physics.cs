// Stands in for Unity's physics, plainly: colliders are boxes at their objects' positions that raise OnTriggerEnter.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        // a unit box at the object's position
        internal bool Covers(float x, float z) => System.Math.Abs(transform.position.x - x) <= 0.5f && System.Math.Abs(transform.position.z - z) <= 0.5f;

        internal bool Overlaps(Collider o)
        {
            Vector3 d = transform.position - o.transform.position;
            return System.Math.Abs(d.x) < 1 && System.Math.Abs(d.y) < 1 && System.Math.Abs(d.z) < 1;
        }
    }

    public class BoxCollider : Collider { }

    internal static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // an enabled collider on an active object is a box at its position; when two start to overlap, both
        // objects' scripts get OnTriggerEnter(other). Only objects with such a script are checked against the rest.
        internal static void Step()
        {
            var cols = Engine.Live<Collider>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in cols)
            {
                if (!a.gameObject.comps.Any(m => m is MonoBehaviour && Engine.Method(m.GetType(), "OnTriggerEnter") != null)) continue;
                foreach (var b in cols)
                    if (a.gameObject != b.gameObject && a.Overlaps(b))
                        now.Add(a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a));
            }
            foreach (var (a, b) in now.ToArray())
            {
                if (touching.Contains((a, b))) continue;
                foreach (var m in a.gameObject.comps.ToArray()) Engine.Send(m, "OnTriggerEnter", b);
                foreach (var m in b.gameObject.comps.ToArray()) Engine.Send(m, "OnTriggerEnter", a);
            }
            touching = now;
        }
    }
}
