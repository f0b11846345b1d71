// Stand-in for the Unity engine, kept to the members this project calls: circles without
// scaling, screen x, y equal to world x, y, rays along +z.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider2D : Component
{
    public bool isTrigger;
}
public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
    internal bool Contains(Vector2 point, float margin) => Vector2.Distance(transform.position, point) < radius + margin;
}
public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public Vector2 position
    {
        get => transform.position;
        // Moves the transform at once; in Unity a body's position set this way takes effect at the
        // next physics step.
        set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }
}
public class SphereCollider : Component
{
    public float radius = 0.5f;
}

public static class Physics2D
{
    internal static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new();

    public static Collider2D OverlapPoint(Vector2 point) => Engine.Live<CircleCollider2D>().FirstOrDefault(c => c.Contains(point, 1e-6f));

    // A trigger overlap between two creatures (objects of different roots) begins or ends; as in
    // Unity, only where one of the two has a Rigidbody2D.
    internal static void Step()
    {
        var all = Engine.Live<CircleCollider2D>();
        HashSet<(CircleCollider2D, CircleCollider2D)> now = new();
        for (int i = 0; i < all.Count; i++)
            for (int j = i + 1; j < all.Count; j++)
            {
                CircleCollider2D a = all[i], b = all[j];
                if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() || b.GetComponent<Rigidbody2D>())
                    && a.transform.Root != b.transform.Root && a.Contains(b.transform.position, b.radius))
                    now.Add(a.id < b.id ? (a, b) : (b, a));
            }
        var old = touching;
        touching = now;
        foreach (var (a, b) in now.Where(p => !old.Contains(p)).ToList())
            Send(a, b, "OnTriggerEnter2D");
        foreach (var (a, b) in old.Where(p => !now.Contains(p)).ToList())
            Send(a, b, "OnTriggerExit2D");
    }
    static void Send(Collider2D a, Collider2D b, string message)
    {
        foreach (var (to, other) in new[] { (a, b), (b, a) })
            if (Engine.Ok(to))
                foreach (var s in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (Engine.Ok(s))
                        Engine.Call(s, message, other);
    }
}

public struct Ray
{
    public Vector3 origin;
}
public struct RaycastHit
{
    public Transform transform;
}
public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        hitInfo = default;
        float nearest = float.MaxValue;
        foreach (var s in Engine.Live<SphereCollider>())
        {
            Vector3 c = s.transform.position;
            float d = Vector2.Distance(c, ray.origin);
            float t = c.z - ray.origin.z - MathF.Sqrt(s.radius * s.radius - d * d);
            if (d <= s.radius && t < nearest)
            {
                nearest = t;
                hitInfo.transform = s.transform;
            }
        }
        return hitInfo.transform;
    }
}

public class Camera : Component
{
    public float aspect = 16 / 9f;
    /// <summary>
    /// Takes the first live camera here, while Unity returns the first enabled camera tagged
    /// MainCamera.
    /// </summary>
    public static Camera main => Engine.Live<Camera>().FirstOrDefault();
    public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = new Vector3(position.x, position.y, transform.position.z) };
    public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y);
}
