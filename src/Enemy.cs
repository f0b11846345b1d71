/*
 * Moves an enemy each physics step: it chases its target, else flees its danger, else wanders near
 * where Begin placed it. Touching the target eats it. EndEat and RunAway set what the next steps
 * follow, and Death clears aggressor information before the creature is removed.
 */
using UnityEngine;

public class Enemy : Creature
{
    [Header("State")]
    public IFood target;
    IFood danger;
    Vector2 beginning;
    Vector2 wanderPoint;
    const float wanderRadius = 3;

    public void Begin(Vector2 position)
    {
        rigidbody.position = beginning = wanderPoint = position;
        health = maxHealth;
        GetComponent<AnimationController>().StartAnimation(this);
    }
    void FixedUpdate()
    {
        // A meat eater hunts the player as soon as it is big enough to eat it.
        if (meatEater && target == null && Library.player && Library.player.carrion.IsEatable(this))
            target = Library.player.carrion;
        if (target != null)
            MoveTowards(target.GetPosition());
        else if (danger != null)
            MoveTowards(2 * rigidbody.position - danger.GetPosition());
        else
        {
            // Without a target it wanders around where it began, so menu creatures stay in view.
            if ((wanderPoint - rigidbody.position).magnitude < 0.1f)
                wanderPoint = beginning + (Vector2)Main.RandomNormalizedVector3() * Random.value * wanderRadius;
            MoveTowards(wanderPoint);
        }
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        // Only contact with the current target counts, and other triggers are ignored.
        if (target == null || collision.GetComponent<IFood>() != target)
            return;
        target.Eat();
        Library.controller.PlayEnemySound(transform.position);
    }
    public void EndEat()
    {
        target = null;
    }
    public void RunAway(IFood food)
    {
        danger = food;
    }
    public override void Death()
    {
        CreatureController.WipeAggressorsInformation(carrion);
        Library.creatureController.DestroyCreature(this);
    }
}
