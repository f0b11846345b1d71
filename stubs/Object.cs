// Stand-in for the Unity engine, kept to the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    static int count;
    internal readonly int id = ++count;
    internal bool destroyed;
    public virtual string name { get; set; }

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
    /// <summary>
    /// The rotation is ignored here, since this Transform has none; Unity would apply it to the
    /// copy.
    /// </summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position);
    public static void Destroy(Object obj, float t = 0)
    {
        if (obj) Engine.destroys.Add((obj, Engine.scaled + t));
    }
    public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).transform.Root.gameObject.keep = true;

    // The clone's components are made by their constructors (so private fields keep their
    // initialisers); then their fields are copied, references into the copied hierarchy pointed at the copy.
    static Dictionary<object, object> map;
    static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
    {
        var source = original as GameObject ?? (original as Component).gameObject;
        map = new();
        var copy = Build(source, parent);
        copy.name = source.name + "(Clone)";
        copy.transform.localPosition = position ?? (parent ? source.transform.localPosition : source.transform.position);
        foreach (var (s, d) in map)
            if (s is Component and not Transform) CopyFields(s, d);
        var clone = (T)map[original];
        Engine.Wake(copy);
        return clone;
    }
    static GameObject Build(GameObject s, Transform parent)
    {
        var g = new GameObject(s.name) { active = s.active };
        map[s] = g;
        map[s.transform] = g.transform;
        g.transform.SetParent(parent);
        (g.transform.localPosition, g.transform.localScale) = (s.transform.localPosition, s.transform.localScale);
        foreach (var c in s.components.Where(c => c is not Transform))
            map[c] = g.Attach(c.GetType());
        foreach (var child in s.transform.children)
            Build(child.gameObject, g.transform);
        return g;
    }
    // Engine types copy all their state; scripts and [Serializable] classes their public fields.
    static void CopyFields(object s, object d)
    {
        for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || t.Assembly == typeof(Object).Assembly) && !f.IsInitOnly && !f.FieldType.IsInterface && !f.IsDefined(typeof(NonSerializedAttribute)))
                    f.SetValue(d, Value(f.GetValue(s)));
    }
    static object Value(object v)
    {
        var t = v?.GetType();
        if (v is Object o) return map.GetValueOrDefault(o, o);
        if (v is Array a && a.Rank == 1)
        {
            var c = (Array)a.Clone();
            for (int i = 0; i < a.Length; i++) c.SetValue(Value(a.GetValue(i)), i);
            return c;
        }
        if (v is IList l && t.IsGenericType)
        {
            var c = (IList)Activator.CreateInstance(t);
            foreach (var x in l) c.Add(Value(x));
            return c;
        }
        if (t?.IsDefined(typeof(SerializableAttribute), false) != true || t.Assembly == typeof(object).Assembly) return v;
        var copy = Activator.CreateInstance(t, true);
        CopyFields(v, copy);
        return copy;
    }
}

public class GameObject : Object
{
    internal List<Component> components = new();
    internal bool active = true, asset, keep;
    public Transform transform { get; }
    public bool activeSelf => active;
    internal bool InHierarchy => active && (transform.parentT is null || transform.parentT.gameObject.InHierarchy);
    internal bool Asset => transform.Root.gameObject.asset;

    public GameObject(string name)
    {
        this.name = name;
        transform = (Transform)Attach(typeof(Transform));
        Engine.all.Add(this);
    }
    internal Component Attach(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        c.gameObject = this;
        components.Add(c);
        return c;
    }
    public T AddComponent<T>() where T : Component
    {
        var c = (T)Attach(typeof(T));
        Engine.Wake(this);
        return c;
    }
    public void SetActive(bool value)
    {
        active = value;
        if (value) Engine.Wake(this);
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    // Like Unity, inactive children are left out.
    public T[] GetComponentsInChildren<T>() => Tree(false).SelectMany(g => g.components.OfType<T>()).ToArray();
    internal IEnumerable<GameObject> Tree(bool inactive = true)
    {
        yield return this;
        foreach (var c in transform.children.ToList())
            if (inactive || c.gameObject.active)
                foreach (var g in c.gameObject.Tree(inactive))
                    yield return g;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;
    public void StartCoroutine(IEnumerator routine)
    {
        // As in Unity, a destroyed or inactive behaviour starts none.
        if (!Engine.Ok(this)) return;
        var r = new Engine.Routine { owner = this };
        r.stack.Push(routine);
        Engine.Step(r);
    }
    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.scaled + time));
}

// No rotation: position is the parent's position plus localPosition.
public class Transform : Component
{
    internal Transform parentT;
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    public Vector3 position
    {
        get => parentT ? parentT.position + localPosition : localPosition;
        set => localPosition = parentT ? value - parentT.position : value;
    }
    public Transform parent
    {
        get => parentT;
        set { var p = position; SetParent(value); position = p; }
    }
    public int childCount => children.Count;
    internal Transform Root => parentT ? parentT.Root : this;

    internal void SetParent(Transform p)
    {
        parentT?.children.Remove(this);
        parentT = p;
        p?.children.Add(this);
    }
    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Only a direct child's exact name matches here, while Unity's Find also takes a path such as
    /// "a/b" through grandchildren.
    /// </summary>
    public Transform Find(string n) => children.Find(c => c.name == n);
    /// <summary>
    /// A root gives 0 here, while Unity gives its index among the scene's root objects.
    /// </summary>
    public int GetSiblingIndex() => parentT ? parentT.children.IndexOf(this) : 0;
}
