/*
 * Food item placed by Begin, which must run before Eat, since Eat notifies the controller that
 * Begin stores. Eating destroys the object and returns its Food, and only creatures that are not
 * meat-eaters may eat it.
 */
using UnityEngine;

public class Fruit : MonoBehaviour, IFood
{
    [Header("Requirement")]
    public Food food;
    IFruitController fruitController;

    public void Begin(IFruitController fruitController, Vector3 position)
    {
        this.fruitController = fruitController;
        transform.position = position;
    }
    public Food Eat()
    {
        fruitController.EatFruit();
        Destroy(gameObject);
        return food;
    }
    public bool IsDangerous(Creature other)
    {
        return false;
    }
    public bool IsEatable(Creature other)
    {
        return !other.meatEater;
    }
    public Vector2 GetPosition()
    {
        return transform.position;
    }
}
