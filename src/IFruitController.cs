/// <summary>
/// Called by Fruit.Eat each time a fruit is eaten, before the fruit is destroyed.
/// </summary>
public interface IFruitController
{
    void EatFruit();
}
