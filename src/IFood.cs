/*
 * Edible thing: Eat returns its Food, and each check is made for a given creature.
 */
using UnityEngine;

public interface IFood
{
    Food Eat();
    bool IsDangerous(Creature other);
    bool IsEatable(Creature other);
    Vector2 GetPosition();
}
