// Stand-in for Unity's host, written from what src/ calls: the scene, prefabs, loading, Instantiate and
// Destroy, and the frame loop that sends the scripts' messages, runs coroutines and sphere contacts.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // The scene's objects, roots and children, in the order they came into it.
        public static readonly List<GameObject> objects = new List<GameObject>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int resumeFrame;
            public float resumeTime;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static float fixedTime;
        static int frame;

        // A new scene, as loading one does: no objects, time and input back at their start.
        public static void Reset()
        {
            objects.ForEach(o => o.inScene = false);
            objects.Clear();
            routines.Clear();
            destroys.Clear();
            touching.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            Time.frameTime = 0.02f;
            fixedTime = 0;
            frame = 0;
            Input.Reset();
        }

        // An asset outside the scene: it and its children get no messages until instantiated.
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            Remove(prefab);
            return prefab;
        }

        // One frame in Unity's order.
        public static void Step()
        {
            Input.NextFrame();
            // No OnEnable is ever sent, here or on Awake, unlike Unity, which calls OnEnable after
            // Awake on active objects.
            foreach (var behaviour in Active<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Call("FixedUpdate");
                foreach (var body in Active<Rigidbody>())
                {
                    body.linearVelocity = body.linearVelocity * (1 / (1 + Time.fixedDeltaTime * body.linearDamping));
                    body.position = (body.moveTarget ?? body.position) + body.linearVelocity * Time.fixedDeltaTime;
                    body.moveTarget = null;
                }
                Contacts();
                Resume(r => r.body.Current is WaitForFixedUpdate);
            }
            Call("Update");
            Resume(r => !(r.body.Current is WaitForFixedUpdate) && frame >= r.resumeFrame && Time.time >= r.resumeTime);
            Call("LateUpdate");
            foreach (var due in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(due);
                Discard(due.target);
            }
            Time.time += Time.deltaTime;
            frame++;
        }

        // Coroutines that are due go on to their next yield; those that end or lost their object are dropped.
        static void Resume(System.Func<Routine, bool> due)
        {
            foreach (var routine in routines.ToList())
            {
                // Coroutines here stop only when they finish or their object leaves the scene.
                // Unity also stops them when the object is deactivated; here they keep resuming.
                if (!routine.owner.gameObject.inScene || due(routine) && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return objects.Where(o => o.activeInHierarchy);
        }

        internal static List<T> Active<T>()
        {
            return ActiveObjects().SelectMany(o => o.components).OfType<T>().ToList();
        }

        static void Call(string message)
        {
            foreach (var behaviour in Active<MonoBehaviour>().Where(b => b.started))
            {
                Send(behaviour, message);
            }
        }

        // A script's message is its own method of that name, public or not; its exceptions propagate.
        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void SendAll(GameObject target, string message, object arg)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, message, arg);
            }
        }

        internal static void Attach(Component component, GameObject target)
        {
            component.gameObject = target;
            target.components.Add(component);
            // Awake is sent even when the object is inactive, unlike Unity, which waits until it
            // is activated.
            if (target.inScene && component is MonoBehaviour behaviour)
            {
                Send(behaviour, "Awake");
            }
        }

        internal static void Remove(GameObject target)
        {
            target.inScene = false;
            objects.Remove(target);
            target.transform.children.ForEach(c => Remove(c.gameObject));
        }

        internal static void Destroy(GameObject target, float delay)
        {
            destroys.Add((target, Time.time + delay));
        }

        // A destroyed object leaves the scene with its children; their coroutines end.
        static void Discard(GameObject target)
        {
            // No OnDisable or OnDestroy is sent to the removed scripts, unlike Unity.
            if (target.inScene)
            {
                target.transform.parent?.children.Remove(target.transform);
                Remove(target);
            }
        }

        // A coroutine runs to its first yield at once; null waits a frame, WaitForSeconds scaled time,
        // WaitForFixedUpdate the next fixed step.
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            routine.resumeFrame = frame + 1;
            routine.resumeTime = Time.time + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0);
            return true;
        }

        // Pairs of spheres that start to overlap, under different roots and with a body on one side at least.
        static void Contacts()
        {
            // Only spheres take part and only Enter messages are sent, with no Stay or Exit,
            // unlike Unity. Overlapping bodies are not pushed apart. Colliders under one root
            // never meet, whereas Unity skips only colliders on one Rigidbody.
            var colliders = Active<SphereCollider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (Root(a.transform) == Root(b.transform) || Body(a.transform) == null && Body(b.transform) == null
                        || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        SendAll(a.gameObject, "OnTriggerEnter", b);
                        SendAll(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            }
            touching = now;
        }

        static Transform Root(Transform t)
        {
            return t.parent == null ? t : Root(t.parent);
        }

        static Rigidbody Body(Transform t)
        {
            return t == null ? null : t.GetComponent<Rigidbody>() ?? Body(t.parent);
        }

        // Clones the original and its children into the scene, then copies the serialized fields as
        // Unity does and sends Awake to the clones.
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(original, map);
            root.name = original.name + "(Clone)";
            root.transform.parent = parent;
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            // Awake reaches every clone, including scripts on inactive objects, which Unity would
            // leave until activation.
            foreach (var behaviour in map.Values.OfType<MonoBehaviour>())
            {
                Send(behaviour, "Awake");
            }
            return root;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag };
            clone.SetActive(original.activeSelf);
            clone.transform.localScale = original.transform.localScale;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)System.Activator.CreateInstance(component.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in original.transform.children)
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.parent = clone.transform;
                childClone.transform.localPosition = child.localPosition;
                childClone.transform.localRotation = child.localRotation;
            }
            return clone;
        }

        // Public or [SerializeField] fields of a type Unity serializes; the engine's own base fields are left out.
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && Serialized(field.FieldType))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        static bool Serialized(System.Type type)
        {
            if (type.IsArray)
            {
                return Serialized(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition() == typeof(List<>) && Serialized(type.GetGenericArguments()[0]);
            }
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || type.IsDefined(typeof(System.SerializableAttribute), false);
        }

        // References inside the original point to their clones, other Unity objects stay shared,
        // lists, arrays and [Serializable] objects are copied deeply.
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                case string:
                case System.ValueType:
                    return value;
                case Object reference:
                    return map.TryGetValue(reference, out var clone) ? clone : reference;
                case IList list:
                    var copy = list is System.Array array ? (IList)array.Clone() : (IList)System.Activator.CreateInstance(list.GetType(), list);
                    for (int i = 0; i < copy.Count; i++)
                    {
                        copy[i] = CopyValue(copy[i], map);
                    }
                    return copy;
                default:
                    var instance = System.Activator.CreateInstance(value.GetType());
                    CopyFields(value, instance, map);
                    return instance;
            }
        }
    }
}
