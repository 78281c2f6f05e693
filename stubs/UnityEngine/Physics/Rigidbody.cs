// Stand-in for UnityEngine.Rigidbody: keeps its settings; each physics step a non-kinematic, awake body
// takes its forces and gravity into its velocity, loses some to drag, and moves by it (frozen axes
// stay): it stops in contact with a non-trigger collider in its way and comes to rest on the one below;
// ground that stands inside it (a rising platform) pushes it out the shortest way, up on top or
// sideways. MovePosition/MoveRotation land at the next step. It falls asleep after resting a few steps.
// No rotation, friction, pushing of other bodies or joints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        const float SLEEP_SPEED = 0.1f;
        const int SLEEP_STEPS = 10;
        const float STEP_OFFSET = 0.05f;

        Vector3 body_velocity;
        Vector3 body_angular_velocity;
        bool is_kinematic;
        RigidbodyConstraints body_constraints;
        Vector3 pending_acceleration;
        Vector3 pending_velocity_change;
        Vector3? pending_position;
        Quaternion? pending_rotation;
        bool sleeping;
        int rest_steps;

        public Rigidbody()
        {
            Physics.Register(this);
        }

        public Vector3 velocity
        {
            get { return body_velocity; }
            set
            {
                body_velocity = value;
                if (value != Vector3.zero) WakeUp();
            }
        }

        public Vector3 angularVelocity
        {
            get { return body_angular_velocity; }
            set
            {
                body_angular_velocity = value;
                if (value != Vector3.zero) WakeUp();
            }
        }

        public bool isKinematic
        {
            get { return is_kinematic; }
            set
            {
                if (value == is_kinematic) return;
                is_kinematic = value;
                WakeUp();
            }
        }

        public bool useGravity { get; set; } = true;

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public RigidbodyConstraints constraints
        {
            get { return body_constraints; }
            set { body_constraints = value; }
        }

        public bool freezeRotation
        {
            get { return (body_constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value) body_constraints |= RigidbodyConstraints.FreezeRotation;
                else body_constraints &= ~RigidbodyConstraints.FreezeRotation;
            }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void MovePosition(Vector3 _position)
        {
            pending_position = _position;
            WakeUp();
        }

        public void MoveRotation(Quaternion _rotation)
        {
            pending_rotation = _rotation;
            WakeUp();
        }

        public void AddForce(Vector3 _force, ForceMode _mode)
        {
            float m = mass > 0f ? mass : 1f;
            if (_mode == ForceMode.Impulse) pending_velocity_change += _force / m;
            else pending_acceleration += _force / m;
            WakeUp();
        }

        public void AddForceAtPosition(Vector3 _force, Vector3 _position, ForceMode _mode) { AddForce(_force, _mode); }

        public void Sleep()
        {
            sleeping = true;
            body_velocity = Vector3.zero;
            body_angular_velocity = Vector3.zero;
        }

        public void WakeUp()
        {
            sleeping = false;
            rest_steps = 0;
        }

        public bool IsSleeping() { return sleeping; }

        // ---------------- physics side ----------------

        internal bool Live
        {
            get { return !destroyed && (object)owner != null && !owner.destroyed && !owner.is_asset && owner.activeInHierarchy; }
        }

        /// <summary>The live colliders that move with this body: on its object or its children, up to
        /// a child that has its own Rigidbody.</summary>
        internal List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            Gather(transform, list);
            return list;
        }

        void Gather(Transform _t, List<Collider> _list)
        {
            if (!_t.gameObject.activeInHierarchy) return;
            foreach (Component c in _t.gameObject.components)
            {
                Collider col = c as Collider;
                if ((object)col != null && col.Live) _list.Add(col);
            }
            foreach (Transform child in _t.children)
                if ((object)child.gameObject.GetComponent<Rigidbody>() == null) Gather(child, _list);
        }

        /// <summary>One fixed step of this body. _support answers the highest surface under a box
        /// (foot min, foot max, ceiling); _blocked whether a box moved from the second box's place runs
        /// into a collider it was clear of.</summary>
        internal void Step(float _dt, Func<Vector3, Vector3, float, float> _support, Func<Vector3, Vector3, Vector3, Vector3, bool> _blocked)
        {
            if (pending_position.HasValue)
            {
                transform.position = pending_position.Value;
                pending_position = null;
            }
            if (pending_rotation.HasValue)
            {
                transform.rotation = pending_rotation.Value;
                pending_rotation = null;
            }
            if (is_kinematic)
            {
                pending_acceleration = pending_velocity_change = Vector3.zero;
                return;
            }

            bool have_box = false;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            foreach (Collider c in Colliders())
            {
                if (c.isTrigger) continue;
                c.Refresh();
                min = have_box ? PhysicsShapes.Min(min, c.box_min) : c.box_min;
                max = have_box ? PhysicsShapes.Max(max, c.box_max) : c.box_max;
                have_box = true;
            }

            if (sleeping)
            {
                // A sleeping body wakes when what held it is gone or has come up into it.
                if (!useGravity || !have_box) return;
                float held = SupportHeight(min, max, 0f, _support);
                if (held > float.NegativeInfinity && held <= min.y + TOLERANCE) return;
                WakeUp();
            }

            Vector3 v = body_velocity;
            if (useGravity) v += Physics.gravity * _dt;
            v += pending_acceleration * _dt + pending_velocity_change;
            pending_acceleration = pending_velocity_change = Vector3.zero;
            v *= Mathf.Clamp01(1f - drag * _dt);
            v = Frozen(v);

            Vector3 move = v * _dt;
            bool landed = false;
            if (have_box)
            {
                // Sideways one axis at a time, with the box's bottom lifted a little so that the ground
                // it stands on does not hold it; then up, or down onto the surface below.
                float lift = Math.Min(STEP_OFFSET, (max.y - min.y) * 0.5f);
                for (int axis = 0; axis < 3; axis += 2)
                {
                    if (move[axis] == 0f) continue;
                    Vector3 d = Vector3.zero;
                    d[axis] = move[axis];
                    Vector3 low = new Vector3(min.x, min.y + lift, min.z);
                    if (_blocked(low + d, max + d, low, max))
                    {
                        d = Clear(low, max, d, _blocked);
                        move[axis] = d[axis];
                        v[axis] = 0f;
                    }
                    min += d;
                    max += d;
                }
                if (move.y > 0f)
                {
                    Vector3 d = new Vector3(0f, move.y, 0f);
                    if (_blocked(min + d, max + d, min, max))
                    {
                        move.y = Clear(min, max, d, _blocked).y;
                        v.y = 0f;
                    }
                }
                else if (move.y < 0f)
                {
                    float top = SupportHeight(min, max, -move.y, _support);
                    // Ground inside the body above its feet (it came up into the body, or the body grew
                    // into it) is left the shortest way: up on top of it, or sideways off it.
                    float inside = _support(new Vector3(min.x + INSET, min.y, min.z + INSET), new Vector3(max.x - INSET, max.y, max.z - INSET), max.y - TOLERANCE);
                    if (inside > top) top = inside;
                    if (top - min.y > TOLERANCE)
                    {
                        Vector3 side = Sideways(min, max, top - min.y, _blocked);
                        if (side != Vector3.zero)
                        {
                            move.x += side.x;
                            move.z += side.z;
                            min += side;
                            max += side;
                            top = SupportHeight(min, max, -move.y, _support);
                        }
                    }
                    if (top > float.NegativeInfinity)
                    {
                        // A surface that came up into the feet (a collider moved into the body) lifts it on top.
                        move.y = top - min.y > TOLERANCE ? top - min.y : Math.Min(0f, top - min.y);
                        v.y = 0f;
                        landed = true;
                    }
                }
            }
            body_velocity = v;
            if (move != Vector3.zero) transform.position = transform.position + move;

            if ((landed || !useGravity) && v.magnitude < SLEEP_SPEED)
            {
                rest_steps++;
                if (rest_steps >= SLEEP_STEPS) Sleep();
            }
            else
            {
                rest_steps = 0;
            }
        }

        // The shortest push along x or z, under _up, that leaves the box (its bottom lifted off the
        // ground under it) clear of every collider; zero when none is shorter than _up. _blocked is
        // asked with an empty box as the place the box came from, so every collider it overlaps counts.
        static Vector3 Sideways(Vector3 _min, Vector3 _max, float _up, Func<Vector3, Vector3, Vector3, Vector3, bool> _blocked)
        {
            Vector3 none = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 low = new Vector3(_min.x, _min.y + TOLERANCE, _min.z);
            Vector3 best = Vector3.zero;
            float shortest = _up;
            foreach (Vector3 dir in new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back })
            {
                if (_blocked(low + dir * shortest, _max + dir * shortest, none, -none)) continue;
                float clear = shortest;
                float blocked = 0f;
                for (int i = 0; i < 14; i++)
                {
                    float mid = (clear + blocked) * 0.5f;
                    if (_blocked(low + dir * mid, _max + dir * mid, none, -none)) blocked = mid;
                    else clear = mid;
                }
                shortest = clear;
                best = dir * clear;
            }
            return best;
        }

        // The part of a blocked move _d that stays clear (halved down to a ten-thousandth of it), so
        // that the body stops in contact with what blocks it.
        static Vector3 Clear(Vector3 _min, Vector3 _max, Vector3 _d, Func<Vector3, Vector3, Vector3, Vector3, bool> _blocked)
        {
            float clear = 0f;
            float blocked = 1f;
            for (int i = 0; i < 14; i++)
            {
                float mid = (clear + blocked) * 0.5f;
                if (_blocked(_min + _d * mid, _max + _d * mid, _min, _max)) blocked = mid;
                else clear = mid;
            }
            return _d * clear;
        }

        const float TOLERANCE = 0.02f;
        const float INSET = 1e-3f;

        // The highest surface within _drop below the box's bottom, or above it by less than the box's
        // half width and height (one that came up into it: the engine pushes the body out the shortest
        // way, here up), or -infinity.
        static float SupportHeight(Vector3 _min, Vector3 _max, float _drop, Func<Vector3, Vector3, float, float> _support)
        {
            float rise = Math.Max(TOLERANCE, Math.Min(_max.y - _min.y, Math.Min(_max.x - _min.x, _max.z - _min.z)) * 0.5f);
            Vector3 foot_min = new Vector3(_min.x + INSET, _min.y - _drop - TOLERANCE, _min.z + INSET);
            Vector3 foot_max = new Vector3(_max.x - INSET, _min.y + rise, _max.z - INSET);
            return _support(foot_min, foot_max, _min.y + rise);
        }

        Vector3 Frozen(Vector3 _v)
        {
            if ((body_constraints & RigidbodyConstraints.FreezePositionX) != 0) _v.x = 0f;
            if ((body_constraints & RigidbodyConstraints.FreezePositionY) != 0) _v.y = 0f;
            if ((body_constraints & RigidbodyConstraints.FreezePositionZ) != 0) _v.z = 0f;
            return _v;
        }
    }
}
