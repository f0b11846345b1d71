/*
 * Presents a creature as food. Eating it passes -40 to SetHealth when that creature is the Player
 * and calls Death otherwise, and the checks compare the other creature's size with its own.
 */
using UnityEngine;

public class Carrion : MonoBehaviour, IFood
{
    [Header("Requirement")]
    public Creature creature;
    public Food food;

    public Food Eat()
    {
        if (creature is Player)
            creature.SetHealth(-40);
        else
            creature.Death();
        return food;
    }
    public bool IsDangerous(Creature other)
    {
        return creature.meatEater && other.GetSize() < creature.GetSize() && !creature.untouchable;
    }
    public bool IsEatable(Creature other)
    {
        // Equal sizes make it neither eatable nor dangerous, and an untouchable creature is
        // neither.
        return other.GetSize() > creature.GetSize() && !creature.untouchable && other.meatEater;
    }
    public Vector2 GetPosition()
    {
        return creature.rigidbody.position;
    }
    public float GetSize()
    {
        return creature.GetSize() + 3;
    }
}
