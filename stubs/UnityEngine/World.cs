// Stand-in for Unity's player loop: the scene's objects, lifecycle messages, frames, coroutines, destroys, triggers, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class World
    {
        internal const float FrameTime = 0.02f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static double time;
        internal static double levelStart;
        internal static int frame;
        internal static string sceneName = "";

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<double, KeyValuePair<MonoBehaviour, string>>> invokes = new List<KeyValuePair<double, KeyValuePair<MonoBehaviour, string>>>();
        private static readonly List<KeyValuePair<double, Object>> destroys = new List<KeyValuePair<double, Object>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static HashSet<KeyValuePair<BoxCollider2D, BoxCollider2D>> touching = new HashSet<KeyValuePair<BoxCollider2D, BoxCollider2D>>();
        internal static readonly List<Event> mouseEvents = new List<Event>();
        private static string pendingScene;
        private static AsyncOperation pendingOperation;

        internal static void Clear()
        {
            // A new process: the old objects go without callbacks, as a killed app's do.
            foreach (GameObject root in roots)
            {
                MarkDestroyed(root, false);
            }
            roots.Clear();
            time = 0;
            levelStart = 0;
            frame = 0;
            sceneName = "";
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            touching.Clear();
            mouseEvents.Clear();
            pendingScene = null;
            pendingOperation = null;
        }

        // ---- objects ----

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, list);
            }
            return list;
        }

        private static void Collect(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelf || go.destroyed)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, list);
            }
        }

        /// <summary>Finds an active object by name or path; a path may start at any object.</summary>
        internal static GameObject Find(string path, bool includeInactive)
        {
            bool fromRoot = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                if (includeInactive)
                {
                    CollectAll(root, list);
                }
                else
                {
                    Collect(root, list);
                }
            }
            foreach (GameObject go in list)
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && (!fromRoot || t == null))
                {
                    return go;
                }
            }
            return null;
        }

        private static void CollectAll(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectAll(child.gameObject, list);
            }
        }

        internal static Component AttachComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            return c;
        }

        internal static void Reparent(Transform child, Transform parent)
        {
            if (child.parentTransform == parent)
            {
                return;
            }
            GameObject go = child.gameObject;
            bool was = go.activeInHierarchy;
            // Only the world position is restored once the new parent is set, so rotation and
            // scale are not kept. Unity's parent setter keeps the world rotation and scale as
            // well.
            Vector3 worldPosition = child.position;
            if (child.parentTransform != null)
            {
                child.parentTransform.children.Remove(child);
            }
            else
            {
                roots.Remove(go);
            }
            child.parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(child);
                go.isAsset = false;
            }
            else if (!go.isAsset)
            {
                roots.Add(go);
            }
            child.position = worldPosition;
            if (was != go.activeInHierarchy)
            {
                Propagate(go, !was);
            }
        }

        // ---- lifecycle ----

        /// <summary>go's activeInHierarchy became on; passes it down to children that are themselves active.</summary>
        internal static void Propagate(GameObject go, bool on)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.activeInHierarchy != on)
                {
                    return;
                }
                if (on)
                {
                    BecameActive(c);
                }
                else
                {
                    BecameInactive(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && !child.destroyed)
                {
                    Propagate(child.gameObject, on);
                }
            }
        }

        internal static void BecameActive(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
                if (mb.enabledState && mb.gameObject.activeInHierarchy)
                {
                    Send(mb, "OnEnable");
                }
            }
            else if (c is Animator animator)
            {
                animator.activatedAt = time;
                animator.fired = 0;
            }
        }

        internal static void BecameInactive(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                coroutines.RemoveAll(co => co.owner == mb);
                if (mb.awoken && mb.enabledState)
                {
                    Send(mb, "OnDisable");
                }
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledState == value)
            {
                return;
            }
            b.enabledState = value;
            if (b is MonoBehaviour mb && b.gameObject.activeInHierarchy)
            {
                if (value)
                {
                    BecameActive(mb);
                }
                else if (mb.awoken)
                {
                    Send(mb, "OnDisable");
                }
            }
        }

        /// <summary>Calls a message by name on a script, private methods and base classes included, like Unity.</summary>
        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            object[] callArgs = method.GetParameters().Length == 0 ? null : args;
            try
            {
                method.Invoke(mb, callArgs);
            }
            catch (TargetInvocationException e)
            {
                Host.Report(e.InnerException);
            }
        }

        /// <summary>The method taking argc arguments, else one taking none.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            Dictionary<string, MethodInfo> cache;
            if (!methods.TryGetValue(type, out cache))
            {
                cache = new Dictionary<string, MethodInfo>();
                methods[type] = cache;
            }
            string key = name + "/" + argc;
            MethodInfo found;
            if (cache.TryGetValue(key, out found))
            {
                return found;
            }
            MethodInfo fallback = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == argc)
                    {
                        found = m;
                        break;
                    }
                    if (count == 0 && fallback == null)
                    {
                        fallback = m;
                    }
                }
            }
            found = found ?? fallback;
            cache[key] = found;
            return found;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in ActiveObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        private static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledState && mb.gameObject.activeInHierarchy;
        }

        private static void SendAll(string message, bool startedOnly)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Live(mb) && (mb.started || !startedOnly))
                {
                    Send(mb, message);
                }
            }
        }

        /// <summary>Sends a message to every active script (application messages).</summary>
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (Live(mb))
                {
                    Send(mb, message, args);
                }
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            frame++;
            // Time moves by exactly one fixed step per frame, and FixedUpdate runs once per frame.
            // In Unity, frames follow real time and FixedUpdate may run zero or several times in a
            // frame.
            time = frame * (double)FrameTime;
            // Scripts made by a Start (e.g. the map tiles MapIns_script builds) start in the same
            // frame, before the physics step, as in Unity.
            bool starting = true;
            while (starting)
            {
                starting = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (Live(mb) && !mb.started)
                    {
                        mb.started = true;
                        starting = true;
                        Send(mb, "Start");
                    }
                }
            }
            SendAll("FixedUpdate", true);
            Triggers();
            SendAll("Update", true);
            RunInvokes();
            RunCoroutines();
            RunAnimations();
            SendAll("LateUpdate", true);
            // OnGUI is called only once for each queued mouse event, and not at all in frames with
            // none. Unity calls OnGUI several times every frame, for layout and repaint as well as
            // input.
            if (mouseEvents.Count > 0)
            {
                foreach (Event e in mouseEvents.ToArray())
                {
                    Event.current = e;
                    SendAll("OnGUI", true);
                }
                Event.current = null;
                mouseEvents.Clear();
            }
            RunDestroys();
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation operation = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                LoadSceneNow(name);
                // An async load finishes at the end of the frame it was requested in, just like
                // LoadScene. A Unity LoadSceneAsync completes over later frames.
                operation.done = true;
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string name, object value, bool hasValue)
        {
            MethodInfo method = FindMethod(mb.GetType(), name, hasValue ? 1 : 0);
            if (method == null)
            {
                throw new MissingMethodException(mb.GetType().Name, name);
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { hasValue ? value : null } : null;
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Host.Report(e.InnerException);
                return null;
            }
            return StartCoroutine(mb, routine);
        }

        private static void Step(Coroutine co)
        {
            co.lastFrame = frame;
            co.wait = null;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Host.Report(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    co.waitUntil = time + w.seconds;
                }
                co.wait = y;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            if (co.wait is WaitForSeconds)
            {
                return time + 1e-6 >= co.waitUntil;
            }
            if (co.wait is Coroutine other)
            {
                return other.done;
            }
            if (co.wait is AsyncOperation operation)
            {
                return operation.isDone;
            }
            // Any other yielded value, null included, resumes on the next frame. That includes
            // WaitForEndOfFrame, which Unity resumes at the end of the same frame, and
            // WaitForFixedUpdate, which Unity resumes after the next physics step.
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed)
                {
                    continue;
                }
                if (co.lastFrame != frame && Ready(co))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(co => co.done || co.owner.destroyed);
        }

        internal static void Invoke(MonoBehaviour mb, string name, float delay)
        {
            invokes.Add(new KeyValuePair<double, KeyValuePair<MonoBehaviour, string>>(time + delay, new KeyValuePair<MonoBehaviour, string>(mb, name)));
        }

        private static void RunInvokes()
        {
            foreach (var item in invokes.ToArray())
            {
                if (time + 1e-6 >= item.Key)
                {
                    invokes.Remove(item);
                    if (!item.Value.Key.destroyed)
                    {
                        Send(item.Value.Key, item.Value.Value);
                    }
                }
            }
        }

        // ---- animation events ----

        private static void RunAnimations()
        {
            foreach (GameObject go in ActiveObjects())
            {
                Animator animator = go.GetComponent<Animator>();
                if (animator == null || !animator.enabledState || animator.events == null)
                {
                    continue;
                }
                List<KeyValuePair<float, string>> list = animator.EventList();
                // Each event fires once per activation, in the list's order of times measured from
                // activatedAt. A looping clip in Unity fires its events again on every loop.
                while (animator.fired < list.Count && animator.enabledState && go.activeInHierarchy
                    && time + 1e-6 >= animator.activatedAt + list[animator.fired].Key)
                {
                    string method = list[animator.fired].Value;
                    animator.fired++;
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && !mb.destroyed)
                        {
                            Send(mb, method);
                        }
                    }
                }
            }
        }

        // ---- 2D triggers ----

        private static Rigidbody2D Body(BoxCollider2D box)
        {
            for (Transform t = box.transform; t != null; t = t.parent)
            {
                Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    return body;
                }
            }
            return null;
        }

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position;
            Vector3 pb = b.transform.position;
            // Boxes are compared as axis-aligned rectangles centred on the transforms' world
            // positions, with their sizes as given. Unity's BoxCollider2D also applies its offset
            // and the transform's rotation and scale.
            return Math.Abs(pa.x - pb.x) < (a.size.x + b.size.x) / 2 && Math.Abs(pa.y - pb.y) < (a.size.y + b.size.y) / 2;
        }

        /// <summary>
        /// Every overlapping pair of enabled boxes where at least one has a Rigidbody2D gets enter
        /// and exit messages, and no trigger flag is read. Unity sends these only when one of the
        /// two colliders is a trigger, and it also sends OnTriggerStay2D on every physics step
        /// while they overlap, which never happens here.
        /// </summary>
        private static void Triggers()
        {
            List<BoxCollider2D> all = new List<BoxCollider2D>();
            List<BoxCollider2D> bodies = new List<BoxCollider2D>();
            foreach (GameObject go in ActiveObjects())
            {
                foreach (Component c in go.components)
                {
                    if (c is BoxCollider2D box && box.enabledState && !box.destroyed)
                    {
                        all.Add(box);
                        if (Body(box) != null)
                        {
                            bodies.Add(box);
                        }
                    }
                }
            }
            HashSet<KeyValuePair<BoxCollider2D, BoxCollider2D>> now = new HashSet<KeyValuePair<BoxCollider2D, BoxCollider2D>>();
            HashSet<BoxCollider2D> withBody = new HashSet<BoxCollider2D>(bodies);
            foreach (BoxCollider2D a in bodies)
            {
                Rigidbody2D bodyA = Body(a);
                foreach (BoxCollider2D b in all)
                {
                    if (a == b || (withBody.Contains(b) && (Body(b) == bodyA || a.GetHashCode() > b.GetHashCode())))
                    {
                        continue;
                    }
                    if (Overlap(a, b))
                    {
                        now.Add(new KeyValuePair<BoxCollider2D, BoxCollider2D>(a, b));
                    }
                }
            }
            HashSet<KeyValuePair<BoxCollider2D, BoxCollider2D>> before = touching;
            touching = now;
            foreach (var pair in now)
            {
                if (!before.Contains(pair) && !before.Contains(new KeyValuePair<BoxCollider2D, BoxCollider2D>(pair.Value, pair.Key)))
                {
                    TriggerMessage(pair.Key, pair.Value, "OnTriggerEnter2D");
                    TriggerMessage(pair.Value, pair.Key, "OnTriggerEnter2D");
                }
            }
            foreach (var pair in before)
            {
                if (!now.Contains(pair) && !now.Contains(new KeyValuePair<BoxCollider2D, BoxCollider2D>(pair.Value, pair.Key)))
                {
                    TriggerMessage(pair.Key, pair.Value, "OnTriggerExit2D");
                    TriggerMessage(pair.Value, pair.Key, "OnTriggerExit2D");
                }
            }
        }

        /// <summary>Sends to the scripts of the collider's object and of its rigidbody's object, as Unity does.</summary>
        private static void TriggerMessage(BoxCollider2D self, BoxCollider2D other, string message)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = Body(self);
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && Live(mb))
                    {
                        Send(mb, message, other);
                    }
                }
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null)
            {
                return;
            }
            destroys.Add(new KeyValuePair<double, Object>(time + delay, obj));
        }

        private static void RunDestroys()
        {
            foreach (var item in destroys.ToArray())
            {
                if (time + 1e-6 >= item.Key)
                {
                    destroys.Remove(item);
                    DestroyNow(item.Value);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.activeState = false;
                    Propagate(go, false);
                }
                MarkDestroyed(go);
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                else
                {
                    roots.Remove(go);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole object here. Unity refuses to destroy
                // a Transform and logs an error instead.
                if (c is Transform)
                {
                    DestroyNow(c.gameObject);
                    return;
                }
                if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
                {
                    BecameInactive(mb);
                }
                if (c is MonoBehaviour awoken && awoken.awoken)
                {
                    Send(awoken, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Destroys every root, the last made first, kept ones included (the player quits).</summary>
        internal static void DestroyAll()
        {
            List<GameObject> all = new List<GameObject>(roots);
            for (int i = all.Count - 1; i >= 0; i--)
            {
                DestroyNow(all[i]);
            }
        }

        private static void MarkDestroyed(GameObject go, bool callbacks = true)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (callbacks && c is MonoBehaviour mb && mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
            {
                MarkDestroyed(child.gameObject, callbacks);
            }
        }

        // ---- scenes ----

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingOperation = operation;
        }

        internal static void LoadSceneNow(string name)
        {
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.dontDestroy)
                {
                    DestroyNow(root);
                }
            }
            touching.Clear();
            sceneName = name;
            levelStart = time;
            if (Host.SceneBuilder != null)
            {
                Host.SceneBuilder(name);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            roots.Add(copy);
            if (copy.activeSelf)
            {
                Propagate(copy, true);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.isAsset = false;
            copy.tag = source.tag;
            copy.activeState = source.activeSelf;
            map[source] = copy;
            Transform st = source.transform;
            Transform ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localScale = st.localScale;
            ct.rotation = st.rotation;
            ((RectTransform)ct).sizeDelta = ((RectTransform)st).sizeDelta;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = AttachComponent(copy, c.GetType());
                }
            }
            foreach (Transform child in st.children)
            {
                if (child.destroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = ct;
                ct.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>Copies serialized fields: public ones of game scripts, all of the stand-in's own components.</summary>
        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour sb)
            {
                ((Behaviour)target).enabledState = sb.enabledState;
            }
            bool engineType = source.GetType().Assembly == typeof(World).Assembly;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool ownType = t.Assembly == typeof(World).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Game scripts have only their public fields copied. Unity's Instantiate also
                    // copies private fields marked with SerializeField, which stay at their
                    // defaults here.
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || (!ownType && !field.IsPublic))
                    {
                        continue;
                    }
                    object value;
                    if (TryMap(field.GetValue(source), map, out value))
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static bool TryMap(object value, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                Object mapped;
                result = map.TryGetValue(o, out mapped) ? mapped : o;
                return true;
            }
            if (value is UnityEventBase e)
            {
                result = e.CloneWith(v =>
                {
                    object m;
                    TryMap(v, map, out m);
                    return m;
                });
                return true;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (TryMap(array.GetValue(i), map, out item))
                    {
                        copy.SetValue(item, i);
                    }
                }
                result = copy;
                return true;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object item;
                    TryMap(element, map, out item);
                    list.Add(item);
                }
                result = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(value is Delegate))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object item;
                        if (TryMap(field.GetValue(value), map, out item))
                        {
                            field.SetValue(copy, item);
                        }
                    }
                }
                result = copy;
                return true;
            }
            return false;
        }
    }
}
