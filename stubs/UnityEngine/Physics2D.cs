// Stand-in for UnityEngine's 2D physics: axis-aligned BoxCollider2D boxes (rotation and scale ignored),
// Physics2D.Raycast (slab test) and the OnTriggerEnter2D/Stay2D/Exit2D messages sent each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        public Vector2 offset { get; set; } = Vector2.zero;

        internal void GetBox(out float minX, out float maxX, out float minY, out float maxY)
        {
            Vector3 p = transform.position;
            Vector2 o = offset, s = size;
            float hx = Math.Abs(s.x) * 0.5f, hy = Math.Abs(s.y) * 0.5f;
            minX = p.x + o.x - hx; maxX = p.x + o.x + hx;
            minY = p.y + o.y - hy; maxY = p.y + o.y + hy;
        }

        internal int slot = -1, seenStamp;   // trigger bookkeeping: matrix slot, last step seen live
        internal float[] seenBox = new float[4];
        internal bool seenListen;

        internal override void ResetAsCopy(GameObject owner)
        {
            base.ResetAsCopy(owner);
            slot = -1;
            seenStamp = 0;
            seenBox = new float[4];
        }

        internal bool IsLive { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// Only the collider, distance and point are carried here; Unity's RaycastHit2D also reports
    /// the normal, fraction, transform and rigidbody.
    /// </summary>
    public struct RaycastHit2D
    {
        Collider2D hitCollider;
        public float distance;
        public Vector2 point;

        internal RaycastHit2D(Collider2D c, float distance, Vector2 point) { hitCollider = c; this.distance = distance; this.point = point; }

        public Collider2D collider { get { return hitCollider; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.hitCollider != null; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            double len = Math.Sqrt((double)direction.x * direction.x + (double)direction.y * direction.y);
            if (len == 0) return default(RaycastHit2D);
            double dx = direction.x / len, dy = direction.y / len;
            BoxCollider2D best = null;
            double bestT = double.PositiveInfinity;
            foreach (BoxCollider2D c in Engine.colliders)
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.IsLive) continue;
                float minX, maxX, minY, maxY;
                c.GetBox(out minX, out maxX, out minY, out maxY);
                double t0 = 0, t1 = distance;
                if (!Slab(origin.x, dx, minX, maxX, ref t0, ref t1) || !Slab(origin.y, dy, minY, maxY, ref t0, ref t1)) continue;
                if (t0 < bestT) { bestT = t0; best = c; }
            }
            if (best == null) return default(RaycastHit2D);
            return new RaycastHit2D(best, (float)bestT, new Vector2((float)(origin.x + dx * bestT), (float)(origin.y + dy * bestT)));
        }

        static bool Slab(double o, double d, double min, double max, ref double t0, ref double t1)
        {
            if (Math.Abs(d) < 1e-12) return o >= min && o <= max;
            double a = (min - o) / d, b = (max - o) / d;
            if (a > b) { double tmp = a; a = b; b = tmp; }
            if (a > t0) t0 = a;
            if (b < t1) t1 = b;
            return t0 <= t1;
        }

        // ---- trigger messages, run by Engine in each fixed step ----
        // Live boxes are sorted by their bottom edge and swept upwards, so only boxes that overlap
        // vertically are compared. Each collider gets a slot; matrix[slot pair] is non-zero while the
        // pair overlaps (the step it was last confirmed). A pair whose two boxes are "steady" (live at the
        // previous step, same bounds, same listeners) keeps its state without being re-tested.

        struct Pair { public BoxCollider2D a, b; public int index, slotA, slotB; }

        static readonly List<Pair> overlapping = new List<Pair>();
        static readonly List<Pair> enters = new List<Pair>(), stays = new List<Pair>(), exits = new List<Pair>();
        static readonly List<MonoBehaviour> receivers = new List<MonoBehaviour>();
        static readonly List<BoxCollider2D> slotted = new List<BoxCollider2D>();
        static readonly Stack<int> freeSlots = new Stack<int>();
        static int slotCount, capacity = 256, stepStamp = 1;
        static int[] matrix = new int[256 * 256], steadyStamp = new int[256];
        static BoxCollider2D[] live = new BoxCollider2D[256];
        static float[] minX = new float[256], maxX = new float[256], minY = new float[256], maxY = new float[256], sortKey = new float[256];
        static int[] order = new int[256], slots = new int[256];
        static GameObject[] owners = new GameObject[256];
        static bool[] listens = new bool[256], steady = new bool[256];
        internal static bool anyDestroyed;

        internal static void ResetTriggers()
        {
            foreach (BoxCollider2D c in slotted) c.slot = -1;
            slotted.Clear(); freeSlots.Clear(); overlapping.Clear();
            slotCount = 0;
            Array.Clear(matrix, 0, matrix.Length);
        }

        static int TakeSlot(BoxCollider2D c)
        {
            int s = freeSlots.Count > 0 ? freeSlots.Pop() : slotCount++;
            if (s >= capacity)
            {
                int old = capacity, cap = capacity * 2;
                int[] grown = new int[cap * cap];
                for (int r = 0; r < old; r++) Array.Copy(matrix, r * old, grown, r * cap, old);
                matrix = grown; capacity = cap;
                Array.Resize(ref steadyStamp, cap);
            }
            for (int k = 0; k < capacity; k++) { matrix[s * capacity + k] = 0; matrix[k * capacity + s] = 0; }
            c.slot = s;
            c.seenStamp = 0;
            slotted.Add(c);
            return s;
        }

        internal static void StepTriggers()
        {
            List<BoxCollider2D> all = Engine.colliders;
            if (live.Length < all.Count)
            {
                int size = all.Count * 2;
                live = new BoxCollider2D[size]; minX = new float[size]; maxX = new float[size]; minY = new float[size];
                maxY = new float[size]; sortKey = new float[size]; order = new int[size]; listens = new bool[size];
                slots = new int[size]; owners = new GameObject[size]; steady = new bool[size];
            }
            int stamp = ++stepStamp, n = 0;
            foreach (BoxCollider2D c in all)
            {
                if (!c.IsLive) continue;
                float x0, x1, y0, y1;
                c.GetBox(out x0, out x1, out y0, out y1);
                GameObject go = c.gameObject;
                bool listen = go.triggerScripts > 0;
                int s = c.slot >= 0 ? c.slot : TakeSlot(c);
                bool same = c.seenStamp == stamp - 1 && x0 == c.seenBox[0] && x1 == c.seenBox[1]
                    && y0 == c.seenBox[2] && y1 == c.seenBox[3] && listen == c.seenListen;
                c.seenStamp = stamp; c.seenListen = listen;
                c.seenBox[0] = x0; c.seenBox[1] = x1; c.seenBox[2] = y0; c.seenBox[3] = y1;
                if (same) steadyStamp[s] = stamp;
                live[n] = c; owners[n] = go; slots[n] = s; listens[n] = listen; steady[n] = same;
                minX[n] = x0; maxX[n] = x1; minY[n] = y0; maxY[n] = y1; sortKey[n] = y0; order[n] = n;
                n++;
            }
            Array.Sort(sortKey, order, 0, n);

            int cap = capacity;
            int[] pairState = matrix, ord = order, slot = slots;
            float[] keyY = sortKey, loX = minX, hiX = maxX, loY = minY, hiY = maxY;
            bool[] listen_ = listens, steady_ = steady;
            GameObject[] owner = owners;
            enters.Clear(); stays.Clear(); exits.Clear();
            for (int a = 0; a < n; a++)
            {
                int i = ord[a];
                bool li = listen_[i], si_steady = steady_[i];
                float top = hiY[i], bottom = loY[i], x0 = loX[i], x1 = hiX[i];
                GameObject gi = owner[i];
                for (int b = a + 1; b < n; b++)
                {
                    if (keyY[b] >= top) break;
                    int j = ord[b];
                    // isTrigger is never read, and no Rigidbody2D is needed, so any two
                    // overlapping boxes whose objects have trigger scripts exchange trigger
                    // messages; Unity sends them only when one collider is a trigger and one of
                    // the objects has a Rigidbody2D.
                    if (!li && !listen_[j]) continue;
                    if (si_steady && steady_[j] && gi.stayScripts == 0 && owner[j].stayScripts == 0) continue;
                    if (x0 >= hiX[j] || loX[j] >= x1 || hiY[j] <= bottom) continue;
                    GameObject gj = owner[j];
                    if (ReferenceEquals(gi, gj)) continue;
                    int si = slot[i], sj = slot[j];
                    int index = si < sj ? si * cap + sj : sj * cap + si;
                    Pair p;
                    p.a = live[i]; p.b = live[j]; p.index = index; p.slotA = si; p.slotB = sj;
                    if (pairState[index] == 0)
                    {
                        overlapping.Add(p);
                        if (gi.enterScripts > 0 || gj.enterScripts > 0) enters.Add(p);
                    }
                    else if (gi.stayScripts > 0 || gj.stayScripts > 0) stays.Add(p);
                    pairState[index] = stamp;
                }
            }
            // A pair not confirmed this step has ended unless both its boxes are steady.
            for (int k = overlapping.Count - 1; k >= 0; k--)
            {
                Pair p = overlapping[k];
                if (pairState[p.index] == stamp || (steadyStamp[p.slotA] == stamp && steadyStamp[p.slotB] == stamp)) continue;
                pairState[p.index] = 0;
                exits.Add(p);
                overlapping[k] = overlapping[overlapping.Count - 1];
                overlapping.RemoveAt(overlapping.Count - 1);
            }
            exits.Reverse();
            Array.Clear(live, 0, n);
            Array.Clear(owner, 0, n);
            if (anyDestroyed)
            {
                // Destroyed colliders are in no pair any more, so their slots can be reused.
                anyDestroyed = false;
                for (int k = slotted.Count - 1; k >= 0; k--)
                    if (slotted[k].destroyed) { freeSlots.Push(slotted[k].slot); slotted[k].slot = -1; slotted.RemoveAt(k); }
            }

            foreach (Pair p in enters) { Send(p.a, p.b, 0); Send(p.b, p.a, 0); }
            foreach (Pair p in stays) { Send(p.a, p.b, 1); Send(p.b, p.a, 1); }
            foreach (Pair p in exits) { Send(p.a, p.b, 2); Send(p.b, p.a, 2); }
        }

        // kind: 0 enter, 1 stay, 2 exit. Disabled scripts get the message too, as in Unity.
        static void Send(BoxCollider2D self, BoxCollider2D other, int kind)
        {
            GameObject go = self.gameObject;
            if (go.destroyed || (kind == 0 ? go.enterScripts : kind == 1 ? go.stayScripts : go.exitScripts) == 0) return;
            receivers.Clear();
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb && mb.methods.hasTrigger) receivers.Add(mb);
            foreach (MonoBehaviour mb in receivers)
            {
                if (mb.destroyed) continue;
                Action<Collider2D> call = kind == 0 ? mb.triggerEnter : kind == 1 ? mb.triggerStay : mb.triggerExit;
                if (call == null) continue;
                try { call(other); }
                catch (Exception e) { Engine.LogException(e, mb, kind == 0 ? "OnTriggerEnter2D" : kind == 1 ? "OnTriggerStay2D" : "OnTriggerExit2D"); }
            }
        }
    }
}
