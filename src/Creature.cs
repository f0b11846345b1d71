using UnityEngine;

public abstract class Creature : MonoBehaviour, IAnimationTrigger
{
    [Header("State")]
    public float health;
    public float maxHealth;
    public bool meatEater;
    public bool untouchable;
    public float startSize;
    public float speed;
    [Header("Requirement")]
    public Transform model;
    public Transform root;
    public Transform[] skeleton;
    public Rigidbody2D rigidbody;
    public Carrion carrion;
    public int animationLength;

    public virtual float GetSize()
    {
        return startSize;
    }
    public virtual void SetHealth(float delta)
    {
        health += delta;
        // A loss replays the spawn pulse from its start.
        if (delta < 0)
            GetComponent<AnimationController>().OverwriteAnimation(this);
        if (health <= 0)
            Death();
    }
    public abstract void Death();
    public Transform GetAnimatedTransform()
    {
        return model;
    }
    public int GetAnimationLength()
    {
        return animationLength;
    }
    protected void MoveTowards(Vector2 point)
    {
        Vector2 way = point - rigidbody.position;
        // Stops within a tenth of a unit so it does not shake around the point.
        rigidbody.velocity = way.magnitude < 0.1f ? Vector2.zero : way.normalized * speed;
    }
}
