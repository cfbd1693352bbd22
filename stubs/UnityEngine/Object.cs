// Stand-in for the Unity engine: the object model (Object with Unity's null rule, GameObject,
// Component, Behaviour, MonoBehaviour, Transform, RectTransform) and Instantiate, which clones a
// hierarchy and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed, pendingDestroy;

        public virtual string name { get => objName; set => objName = value; }

        // A destroyed object, or a component that was never attached, counts as null.
        internal virtual bool Alive => !destroyed;
        static bool IsNull(Object o) => ReferenceEquals(o, null) || !o.Alive;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, (position, rotation));

        // Destroyed at the end of the frame, as Unity does.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj) || obj.pendingDestroy) return;
            if (t > 0f) { Host.DestroyLater(obj, t); return; }
            obj.pendingDestroy = true;
            Host.pendingDestroys.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // This stub moves the root of the whole hierarchy even when target sits under a
            // parent, whereas Unity applies DontDestroyOnLoad only to a root GameObject (or a
            // component on one) and otherwise logs a warning and leaves it in place.
            if (go != null) SceneManagement.SceneManager.MoveRoot(go.transform.root.gameObject, SceneManagement.SceneManager.dontDestroy);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>().Concat(g is T t ? new[] { t } : new T[0])).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal SceneManagement.SceneData scene;
        bool active = true;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = types.Any(t => t == typeof(RectTransform));
            tr = rect ? new RectTransform() : new Transform();
            tr.Attach(this);
            components.Add(tr);
            SceneManagement.SceneManager.AddRoot(this, SceneManagement.SceneManager.TargetScene);
            foreach (var t in types) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        internal bool InWorld => !transform.root.gameObject.isAsset;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.Refresh(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) { EnsureRect(); return tr; }
            if (typeof(UI.Graphic).IsAssignableFrom(type) || typeof(Canvas).IsAssignableFrom(type)) EnsureRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (c is MonoBehaviour mb) { mb.fromScene = Host.building > 0; Host.behaviours.Add(mb); }
            Host.Refresh(this, c);
            return c;
        }

        internal RectTransform EnsureRect()
        {
            if (tr is RectTransform r) return r;
            r = new RectTransform();
            r.Attach(this);
            r.TakeOver(tr);
            components[components.IndexOf(tr)] = r;
            tr = r;
            return r;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => c.Alive && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => c.Alive).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            if (!inactive && !g.activeInHierarchy) return;
            list.AddRange(g.GetComponents<T>());
            foreach (var ch in g.transform.children.ToArray()) Collect(ch.gameObject, inactive, list);
        }
        /// <summary>
        /// This stub checks every parent whatever its active state, whereas Unity's
        /// GetComponentInParent without includeInactive skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Component : Object
    {
        GameObject owner;
        internal void Attach(GameObject go) { owner = go; }
        internal override bool Alive => !destroyed && owner is not null && !owner.destroyed;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name; set { if (owner != null) owner.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string t) => owner.tag == t;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; if (this is MonoBehaviour && gameObject != null) Host.Refresh(gameObject, this); }
        }
        public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, running, fromScene;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Host.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Host.StartRoutine(this, routine, methodName);
        }
        public void StopCoroutine(string methodName) => Host.StopRoutines(this, c => c.methodName == methodName);
        public void StopCoroutine(IEnumerator routine) => Host.StopRoutines(this, c => c.Holds(routine));
        public void StopCoroutine(Coroutine routine) => Host.StopRoutines(this, c => c == routine);
        public void StopAllCoroutines() => Host.StopRoutines(this, c => true);

        public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time });
        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == (object)this);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero, localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        internal Transform() { }

        internal virtual void TakeOver(Transform old)
        {
            localPos = old.localPos; localRot = old.localRot; localScl = old.localScl;
            parentTr = old.parentTr;
            if (parentTr != null) parentTr.children[parentTr.children.IndexOf(old)] = this;
            foreach (var c in old.children) { children.Add(c); c.parentTr = this; }
            old.children.Clear();
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentTr == null ? localPos : parentTr.TransformPoint(localPos);
            set => localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTr == null ? localRot : parentTr.rotation * localRot;
            set => localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
        }

        public void Rotate(Vector3 euler) => localRot = localRot * Quaternion.Euler(euler);

        public Transform parent { get => parentTr; set => SetParent(value, true); }
        public Transform root => parentTr == null ? this : parentTr.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == this || parentTr == p) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            if (parentTr != null) parentTr.children.Remove(this);
            else SceneManagement.SceneManager.RemoveRoot(gameObject);
            parentTr = p;
            if (p != null) p.children.Add(this);
            else SceneManagement.SceneManager.AddRoot(gameObject, SceneManagement.SceneManager.TargetScene);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            Host.Refresh(gameObject);
        }

        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (var part in path.Split('/'))
            {
                cur = cur.children.FirstOrDefault(c => c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        internal RectTransform() { }
        /// <summary>
        /// In this stub anchoredPosition is just localPosition's x and y, whereas Unity measures it
        /// from the anchors, so there it generally differs from localPosition.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public static class RectTransformUtility
    {
        // Screen space overlay: the rectangle's world position is its screen position.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // This stub ignores cam and always returns true, whereas Unity projects through cam
            // when one is given and returns false when the screen ray misses the rectangle's
            // plane.
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
    }

    // Copies a GameObject hierarchy: each component gets a new instance of its type, and its
    // serialized fields are copied, with references inside the copied hierarchy pointed at the copy.
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, (Vector3 pos, Quaternion rot)? at)
        {
            // This stub returns the same asset object, whereas Unity's Instantiate makes a new
            // copy of a ScriptableObject, material or other asset as well.
            if (original is not GameObject && original is not Component)
                return original; // an asset (sprite, clip, material) is shared
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Host.building++;
            GameObject copy;
            try
            {
                copy = CopyTree(src, parent, map);
                copy.name = src.name + "(Clone)";
                if (at != null) { copy.transform.position = at.Value.pos; copy.transform.rotation = at.Value.rot; }
                else if (parent == null) { copy.transform.localPosition = src.transform.position; copy.transform.localRotation = src.transform.rotation; }
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && c is not Transform) CopyFields(c, (Component)pair.Value, map);
            }
            finally { Host.building--; }
            Host.Refresh(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.SetActive(src.activeSelf);
            go.tag = src.tag;
            map[src] = go; map[src.transform] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            var st = src.transform; var dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) dr.sizeDelta = sr.sizeDelta;
            foreach (var c in src.components)
                if (c is not Transform && c.Alive) map[c] = go.AddComponent(c.GetType());
            foreach (var child in st.children.ToList()) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static readonly Type[] Bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !Bases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f, t))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        // The engine's own components keep all their state; a script keeps what Unity serializes.
        static bool Serialized(FieldInfo f, Type declaring)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (declaring.Assembly == typeof(Object).Assembly) return true;
            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField)))) return false;
            Type ft = f.FieldType;
            // This stub accepts any value type, including a struct without [Serializable], which
            // Unity would not serialize.
            return ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray || typeof(Events.UnityEventBase).IsAssignableFrom(ft)
                || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) || ft.IsDefined(typeof(SerializableAttribute));
        }

        // What a scene or prefab holds leaves no serialized field null: Unity gives an empty string,
        // array, list or [Serializable] object where nothing was set.
        internal static void FillNulls(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t != null && !Bases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, t) || f.GetValue(mb) != null || t.Assembly == typeof(Object).Assembly) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(mb, "");
                    else if (ft.IsArray) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && !typeof(Delegate).IsAssignableFrom(ft))
                        f.SetValue(mb, ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                            ? Activator.CreateInstance(ft, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft));
                }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case Events.UnityEventBase e: return e.CloneFor(map);
                case Delegate d: return d;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) nl.Add(CopyValue(item, map));
                    return nl;
            }
            Type type = v.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute)) || type.Assembly == typeof(Object).Assembly) return v;
            var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map));
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
