using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using static System.Console;

// Does Unity's part: loads a scene, then runs typed commands, a line each (README lists them).
static class Program
{
    /// <summary>
    /// Position of the last click or hold, reused by release so the pointer goes up where it went
    /// down.
    /// </summary>
    static Vector3 pointer;

    static void Main(string[] args)
    {
        // With the invariant culture, float.Parse takes a dot as the decimal point and the where
        // output prints one, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.buildScene = Scenes.Build;
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "Menu");
        string line;
        while (!Application.quitRequested && (line = ReadLine()) != null)
            try
            {
                if (line.Trim() != "" && !Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                    WriteLine("Unknown command: " + line);
            }
            catch (Exception e)
            {
                // Reflection's Invoke wraps the game's exception in a TargetInvocationException,
                // so the inner message is the useful one.
                WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
    }
    static bool Run(string[] a)
    {
        switch (a[0])
        {
            case "frames":
                for (int i = int.Parse(a[1]); i > 0 && !Application.quitRequested; i--)
                    Engine.Frame();
                break;
            case "key": Engine.Key(Enum.Parse<KeyCode>(a[1])); break;
            // Two pointer states are queued and Engine.Frame takes one per frame, so the press is
            // seen on the next frame and the release on the frame after.
            case "click": Engine.Pointer(pointer = Point(a), true); Engine.Pointer(pointer, false); break;
            case "hold": Engine.Pointer(pointer = Point(a), true); break;
            case "release": Engine.Pointer(pointer, false); break;
            case "press":
                Type type = Find(a[1], out string member);
                // Matches on name and on parameter count, which is the number of words after the
                // member; if several overloads match, the first one wins.
                MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == member && m.GetParameters().Length == a.Length - 2)
                    ?? throw new Exception("no method " + a[1]);
                method.Invoke(method.IsStatic ? null : Component(type),
                    method.GetParameters().Select((p, i) => Arg(a[i + 2], p.ParameterType)).ToArray());
                break;
            case "slide":
                MySlider slider = Engine.Objects.Select(o => o.GetComponent<MySlider>()).Where(s => s != null).ElementAt(int.Parse(a[1]));
                PointerEventData data = new PointerEventData { position = new Vector2(Number(a[2]), 0) };
                slider.OnPointerDown(data);
                slider.OnDrag(data);
                slider.OnPointerUp(data);
                break;
            case "show":
                type = Find(a[1], out member);
                BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
                FieldInfo field = type.GetField(member, all);
                PropertyInfo property = field == null ? type.GetProperty(member, all) ?? throw new Exception("no member " + a[1]) : null;
                // ?? binds tighter than ?:, so a static field or property is read with a null
                // target and an instance one from the first matching component.
                object target = field?.IsStatic ?? property.GetMethod.IsStatic ? null : Component(type);
                object value = field != null ? field.GetValue(target) : property.GetValue(target);
                // Collections other than strings print comma-separated, so an array of 1 and 2
                // shows as "1, 2".
                WriteLine(a[1] + " = " + (value is IEnumerable list && !(value is string) ? string.Join(", ", list.Cast<object>()) : value));
                break;
            case "where":
                foreach (GameObject o in Engine.Objects.Where(o => o.name == a[1] && Active(o)))
                    WriteLine($"{a[1]} {o.transform.position.x:0.##} {o.transform.position.y:0.##} scale {o.transform.localScale.x:0.##}");
                break;
            case "scene": SceneManager.LoadScene(a[1]); break;
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
            case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            default: return false;
        }
        return true;
    }
    static float Number(string s) => float.Parse(s);
    static Vector3 Point(string[] a) => new Vector3(Number(a[1]), Number(a[2]));
    // "Type.member", the type from the game or UnityEngine.
    static Type Find(string s, out string member)
    {
        string[] name = s.Split('.');
        // Only the first and last parts count: "UI.healthBar" gives type UI and member healthBar.
        member = name[^1];
        return new[] { typeof(Initializer).Assembly, typeof(Engine).Assembly }.SelectMany(x => x.GetTypes())
            .FirstOrDefault(t => t.Name == name[0]) ?? throw new Exception("no type " + name[0]);
    }
    static object Component(Type type) =>
        Engine.Objects.Select(o => typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(o, null))
            .FirstOrDefault(c => c != null) ?? throw new Exception("no " + type.Name + " in the scene");
    static GameObject Named(string name) =>
        Engine.Objects.FirstOrDefault(o => o.name == name) ?? throw new Exception("no object " + name);
    static object Arg(string s, Type type) =>
        type == typeof(GameObject) ? Named(s) : type == typeof(Transform) ? Named(s).transform
            : type.IsEnum ? Enum.Parse(type, s) : Convert.ChangeType(Number(s), type);
    static bool Active(GameObject o)
    {
        for (Transform t = o.transform; t != null; t = t.parent)
            if (!t.gameObject.activeSelf) return false;
        return true;
    }
}
