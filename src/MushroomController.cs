/*
 * Keeps up to 50 mushrooms alive. Update spawns one whenever the count is below the cap and 0.65
 * seconds of level time have passed since the last spawn, and EatFruit lowers the count so
 * spawning can resume. Each mushroom is placed through Map on the nearest free soil cell to a
 * random point.
 */
using Script.Map;
using UnityEngine;
using Random = UnityEngine.Random;

public class MushroomController : MonoBehaviour, IFruitController
{
    [Header("State")]
    public int amountOfMushrooms;
    
    public static GameObject[] mushrooms;
    
    private float newCreation;
    private const int maxAmountOfMushrooms = 50;
    private const float timeBetweenMushroomCreation = 0.65f;

    private void Update()
    {
        if(amountOfMushrooms >= maxAmountOfMushrooms || Time.timeSinceLevelLoad < newCreation)
            return;
        
        CreateMushroom();
    }

    void CreateMushroom()
    {
        // Picks the second prefab about 30% of the time, so the static mushrooms array must hold
        // at least two entries before the first Update runs.
        GameObject mushroom = Instantiate(mushrooms[Random.value > .7f ? 1 : 0]);

        var cell = Map.FindNearlestEmptyPoint(
                new Vector3(Random.Range(0, Map.width) * 2, Random.Range(0, Map.height) * 2), 
                GridType.Soil);
        
        mushroom.GetComponent<Fruit>().Begin(this, cell);

        newCreation = Time.timeSinceLevelLoad + timeBetweenMushroomCreation;
        amountOfMushrooms++;
    }

    public void EatFruit()
    {
        amountOfMushrooms--;
    }
}
