// Stand-in for the Unity engine, kept to the members this project calls. Engine is the stand-in's
// own driver: the host calls it in place of Unity's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public static Action<string> buildScene;
    internal static List<GameObject> all = new();
    internal static bool loading, held, wasHeld;
    internal static int frame;
    internal static double scaled, real;
    internal static HashSet<KeyCode> keys = new(), nextKeys = new();
    internal static Queue<(Vector3, bool)> pointers = new();
    internal static Vector3 mouse;
    internal static List<Routine> routines = new();
    internal static List<(MonoBehaviour b, string m, double t)> invokes = new();
    internal static List<(Object o, double t)> destroys = new();
    static Dictionary<(Type, string), MethodInfo> methods = new();

    public static IEnumerable<GameObject> Objects => all.Where(g => !g.Asset).ToList();
    public static GameObject Asset(GameObject prefab)
    {
        prefab.asset = true;
        return prefab;
    }
    public static void Key(KeyCode key) => nextKeys.Add(key);
    public static void Pointer(Vector3 position, bool held) => pointers.Enqueue((position, held));
    // Not in the contract, for tests: ends every object (kept ones too), timer and input.
    public static void Reset()
    {
        all.ToList().ForEach(Kill);
        all.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear(); pointers.Clear(); nextKeys.Clear();
        Physics2D.touching.Clear();
        held = wasHeld = AudioListener.pause = false;
        Time.timeScale = 1;
        Time.timeSinceLevelLoad = 0;
    }

    public static void Frame()
    {
        frame++;
        (keys, nextKeys) = (nextKeys, new());
        wasHeld = held;
        if (pointers.Count > 0) (mouse, held) = pointers.Dequeue();
        for (List<MonoBehaviour> fresh; (fresh = Live<MonoBehaviour>().Where(b => !b.started).ToList()).Count > 0;)
            foreach (var b in fresh.Where(b => Ok(b) && !b.started))
            {
                bool wake = !b.awoken;
                b.awoken = b.started = true;
                if (wake) Call(b, "Awake");
                Call(b, "Start");
            }
        if (Time.timeScale > 0)
        {
            // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it zero or
            // more times to keep a fixed timestep.
            Each("FixedUpdate");
            foreach (var r in Live<Rigidbody2D>())
                r.position += r.velocity / 30;
            Physics2D.Step();
            Resume(true);
        }
        Each("Update");
        foreach (var i in invokes.ToList())
            if (i.t <= scaled + 1e-6 && invokes.Remove(i) && i.b)
                Call(i.b, i.m);
        Resume(false);
        foreach (var d in destroys.ToList())
            if (d.t <= scaled + 1e-6 && destroys.Remove(d))
                Kill(d.o);
        scaled += Time.deltaTime;
        // Real time advances by a fixed thirtieth of a second per frame rather than with the wall
        // clock as in Unity, so WaitForSecondsRealtime in effect counts frames.
        real += 1 / 30.0;
        Time.timeSinceLevelLoad += Time.deltaTime;
    }

    internal static List<T> Live<T>() => all.Where(g => g.InHierarchy && !g.Asset).SelectMany(g => g.components.OfType<T>()).ToList();
    internal static bool Ok(Component c) => c && c.gameObject.InHierarchy;
    static void Each(string message)
    {
        foreach (var b in Live<MonoBehaviour>())
            if (Ok(b) && b.started) Call(b, message);
    }
    // Found by name, private and inherited too. As in Unity, an exception is printed and the frame goes on.
    internal static void Call(MonoBehaviour b, string name, params object[] args)
    {
        if (!methods.TryGetValue((b.GetType(), name), out var m))
        {
            var types = args.Length == 0 ? Type.EmptyTypes : new[] { typeof(Collider2D) };
            for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
            methods[(b.GetType(), name)] = m;
        }
        try
        {
            if (m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e) b.StartCoroutine(e);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }
    internal static void Wake(GameObject g)
    {
        if (loading || !g.InHierarchy || g.Asset) return;
        foreach (var b in g.Tree(false).ToList().SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList())
            if (!b.awoken && Ok(b))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
    }
    internal static void Kill(Object o)
    {
        if (!o) return;
        o.destroyed = true;
        if (o is Component c) c.gameObject.components.Remove(c);
        if (o is not GameObject g) return;
        foreach (var x in g.Tree().ToList())
        {
            x.destroyed = true;
            x.components.ForEach(k => k.destroyed = true);
            all.Remove(x);
        }
        g.transform.SetParent(null);
    }

    // A stack of enumerators: a yielded IEnumerator (WaitWhile, WaitForSecondsRealtime, a nested
    // routine) runs on top until it ends.
    internal class Routine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new();
        internal object wait;
        internal int frame;
    }
    internal static void Step(Routine r)
    {
        routines.Remove(r);
        r.frame = frame;
        try
        {
            while (r.stack.TryPeek(out var e))
                if (!e.MoveNext()) r.stack.Pop();
                else if (e.Current is IEnumerator n) r.stack.Push(n);
                else
                {
                    r.wait = e.Current;
                    routines.Add(r);
                    return;
                }
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }
    static void Resume(bool fixedStep)
    {
        // Any yielded value other than WaitForFixedUpdate or an enumerator resumes the routine on
        // the next frame after Update, unlike Unity, where WaitForSeconds, for example, waits out
        // its time.
        foreach (var r in routines.ToList())
            if (!Ok(r.owner)) routines.Remove(r);
            else if (r.wait is WaitForFixedUpdate == fixedStep && (fixedStep || r.frame < frame)) Step(r);
    }
}

public sealed class WaitForFixedUpdate
{
}
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public void Reset() { }
}
public sealed class WaitWhile : CustomYieldInstruction
{
    readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
    public override bool keepWaiting => predicate();
}
public sealed class WaitForSecondsRealtime : CustomYieldInstruction
{
    readonly double until;
    public WaitForSecondsRealtime(float time) => until = Engine.real + time;
    public override bool keepWaiting => Engine.real < until - 1e-6;
}
