// Stand-in for UnityEngine.Physics, the fixed step (Core's loop calls Physics.Step → Simulate): the
// Rigidbodies move (see Rigidbody.Step), stopped by colliders in their way and resting on those below
// them; then each pair of touching colliders where a body takes part sends, as Unity does,
// OnTriggerEnter/Stay/Exit(Collider) when either is a trigger, else OnCollisionEnter/Stay/Exit(Collision)
// when a body is not kinematic, to both sides' objects (and to the body's object when the collider
// sits on a child). A pair that stops touching, or whose collider is disabled or destroyed, gets Exit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        class Contact
        {
            public Collider a;
            public Collider b;
            public bool trigger;
            public int switched_off;
        }

        static partial void Simulate(float _dt)
        {
            Dictionary<Collider, Rigidbody> movers = new Dictionary<Collider, Rigidbody>();
            List<Rigidbody> live_bodies = new List<Rigidbody>();
            foreach (Rigidbody rb in bodies.ToArray())
            {
                if (rb.destroyed || !rb.Live) continue;
                live_bodies.Add(rb);
                foreach (Collider c in rb.Colliders()) movers[c] = rb;
            }
            if (live_bodies.Count == 0 && contacts.Count == 0) return;
            List<Collider> fixed_colliders = new List<Collider>();
            ForEachLive(AllLayers, QueryTriggerInteraction.Collide, c =>
            {
                if (!movers.ContainsKey(c)) fixed_colliders.Add(c);
            });
            BoxList index = new BoxList(fixed_colliders);

            // Bodies step one at a time, in the order they were registered. A body can only be
            // stopped or held up by other colliders and never pushes them. Unity's solver instead
            // resolves all bodies together, and they push one another.
            foreach (Rigidbody rb in live_bodies)
            {
                if (!rb.Live) continue;
                Rigidbody body = rb;
                rb.Step(_dt, (min, max, ceiling) => SupportFor(body, min, max, ceiling, index, movers),
                    (to_min, to_max, from_min, from_max) => BlockedFor(body, to_min, to_max, from_min, from_max, index, movers));
            }

            UpdateContacts(index, movers);
        }

        // The highest surface a body may rest on within [min.y, ceiling] under the x/z rectangle.
        static float SupportFor(Rigidbody _body, Vector3 _min, Vector3 _max, float _ceiling, BoxList _index, Dictionary<Collider, Rigidbody> _movers)
        {
            List<Collider> own = new List<Collider>();
            foreach (KeyValuePair<Collider, Rigidbody> pair in _movers)
                if ((object)pair.Value == _body) own.Add(pair.Key);
            float best = float.NegativeInfinity;
            foreach (Collider c in Candidates(_index, _movers, _min, _max))
            {
                if (c.isTrigger || !c.Live) continue;
                Rigidbody other_body;
                if (_movers.TryGetValue(c, out other_body) && (object)other_body == _body) continue;
                bool ignored = false;
                foreach (Collider o in own)
                    if (Ignored(o, c)) ignored = true;
                if (ignored) continue;
                float top;
                if (c.SupportUnder(_min, _max, _ceiling, out top) && top >= _min.y && top > best) best = top;
            }
            return best;
        }

        // Whether a body's box moved to [to_min, to_max] runs into a collider that it was clear of at
        // [from_min, from_max].
        static bool BlockedFor(Rigidbody _body, Vector3 _toMin, Vector3 _toMax, Vector3 _fromMin, Vector3 _fromMax, BoxList _index, Dictionary<Collider, Rigidbody> _movers)
        {
            List<Collider> own = new List<Collider>();
            foreach (KeyValuePair<Collider, Rigidbody> pair in _movers)
                if ((object)pair.Value == _body) own.Add(pair.Key);
            foreach (Collider c in Candidates(_index, _movers, _toMin, _toMax))
            {
                if (c.isTrigger || !c.Live) continue;
                Rigidbody other_body;
                if (_movers.TryGetValue(c, out other_body) && (object)other_body == _body) continue;
                bool ignored = false;
                foreach (Collider o in own)
                    if (Ignored(o, c)) ignored = true;
                if (ignored) continue;
                if (c.OverlapsBox(_toMin, _toMax) && !c.OverlapsBox(_fromMin, _fromMax)) return true;
            }
            return false;
        }

        static IEnumerable<Collider> Candidates(BoxList _index, Dictionary<Collider, Rigidbody> _movers, Vector3 _min, Vector3 _max)
        {
            foreach (Collider c in _index.Touching(_min, _max)) yield return c;
            foreach (Collider c in _movers.Keys) yield return c;
        }

        static void UpdateContacts(BoxList _index, Dictionary<Collider, Rigidbody> _movers)
        {
            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            foreach (KeyValuePair<Collider, Rigidbody> pair in _movers)
            {
                Collider m = pair.Key;
                if (!m.Live || !pair.Value.Live) continue;
                m.Refresh();
                float reach = 2f * CONTACT_OFFSET;
                Vector3 grow = Vector3.one * reach;
                foreach (Collider c in Candidates(_index, _movers, m.box_min - grow, m.box_max + grow))
                {
                    if ((object)c == m || !c.Live) continue;
                    Rigidbody other_body;
                    _movers.TryGetValue(c, out other_body);
                    if ((object)other_body == pair.Value) continue;
                    long key = PairKey(m, c);
                    if (now.ContainsKey(key) || Ignored(m, c)) continue;
                    bool trigger = m.isTrigger || c.isTrigger;
                    if (!trigger && pair.Value.isKinematic && ((object)other_body == null || other_body.isKinematic)) continue;
                    if (!Touching(m, c, trigger ? 0f : reach)) continue;
                    now[key] = new Contact { a = m, b = c, trigger = trigger, switched_off = m.switched_off + c.switched_off };
                }
            }

            List<KeyValuePair<Contact, string>> messages = new List<KeyValuePair<Contact, string>>();
            foreach (KeyValuePair<long, Contact> pair in contacts)
                if (!now.ContainsKey(pair.Key)) messages.Add(new KeyValuePair<Contact, string>(pair.Value, "Exit"));
            foreach (KeyValuePair<long, Contact> pair in now)
            {
                Contact before;
                bool kept = contacts.TryGetValue(pair.Key, out before);
                if (kept && before.switched_off != pair.Value.switched_off)
                {
                    messages.Add(new KeyValuePair<Contact, string>(before, "Exit"));
                    kept = false;
                }
                messages.Add(new KeyValuePair<Contact, string>(pair.Value, kept ? "Stay" : "Enter"));
            }
            contacts.Clear();
            foreach (KeyValuePair<long, Contact> pair in now) contacts[pair.Key] = pair.Value;

            foreach (KeyValuePair<Contact, string> m in messages)
            {
                Deliver(m.Key.a, m.Key.b, m.Key.trigger, m.Value);
                Deliver(m.Key.b, m.Key.a, m.Key.trigger, m.Value);
            }
        }

        static bool Touching(Collider _a, Collider _b, float _grow)
        {
            Vector3 grow = Vector3.one * _grow;
            if (_b is MeshCollider)
            {
                Bounds a = _a.WorldBounds();
                return _b.OverlapsBox(a.min - grow, a.max + grow);
            }
            Bounds b = _b.WorldBounds();
            return _a.OverlapsBox(b.min - grow, b.max + grow);
        }

        // Sends one side's message: to the collider's object, and to its body's object when that differs.
        static void Deliver(Collider _self, Collider _other, bool _trigger, string _phase)
        {
            if (_self.destroyed || (object)_self.gameObject == null) return;
            object arg = _trigger ? (object)_other : new Collision(_other, _phase == "Exit" ? new ContactPoint[0] : ContactsFor(_self, _other));
            string method = (_trigger ? "OnTrigger" : "OnCollision") + _phase;
            GameObject first = _self.gameObject;
            if (!first.destroyed && first.activeInHierarchy) Host.SendMessage(_self, method, arg);
            Rigidbody body = _self.attachedRigidbody;
            if ((object)body != null && (object)body.gameObject != first && !body.gameObject.destroyed && body.gameObject.activeInHierarchy)
                Host.SendMessage(body, method, arg);
        }

        // The contacts as _self sees them: normals point from _other toward _self.
        static ContactPoint[] ContactsFor(Collider _self, Collider _other)
        {
            List<ContactPoint> list = new List<ContactPoint>();
            Vector3 grow = Vector3.one * (2f * CONTACT_OFFSET);
            Bounds self_box = _self.WorldBounds();
            Bounds other_box = _other.WorldBounds();
            if (_self is MeshCollider && !(_other is MeshCollider))
            {
                _self.ContactsWith(other_box.min - grow, other_box.max + grow, list);
                for (int i = 0; i < list.Count; i++) list[i] = new ContactPoint(-list[i].normal);
            }
            else
            {
                _other.ContactsWith(self_box.min - grow, self_box.max + grow, list);
            }
            // When the shapes report no contact, a single normal is made up: it points from the
            // other box's center toward this one, or straight up if the centers coincide. Unity
            // takes its contacts from the shapes' surfaces.
            if (list.Count == 0)
            {
                Vector3 d = self_box.center - other_box.center;
                list.Add(new ContactPoint(d.sqrMagnitude > 0f ? d.normalized : Vector3.up));
            }
            return list.ToArray();
        }

        // The boxes of the colliders that do not move with a body, taken at the start of the step.
        class BoxList
        {
            readonly Collider[] items;
            readonly Vector3[] mins;
            readonly Vector3[] maxs;

            public BoxList(List<Collider> _colliders)
            {
                items = _colliders.ToArray();
                mins = new Vector3[items.Length];
                maxs = new Vector3[items.Length];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i].Refresh();
                    mins[i] = items[i].box_min;
                    maxs[i] = items[i].box_max;
                }
            }

            public IEnumerable<Collider> Touching(Vector3 _min, Vector3 _max)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    Vector3 lo = mins[i];
                    Vector3 hi = maxs[i];
                    if (lo.x <= _max.x && hi.x >= _min.x && lo.y <= _max.y && hi.y >= _min.y && lo.z <= _max.z && hi.z >= _min.z)
                        yield return items[i];
                }
            }
        }
    }
}
