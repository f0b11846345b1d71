/*
 * Spawns enemies around the player and destroys them when they leave this object's trigger,
 * keeping at most 11 alive. Each spawn waits longer as the count rises. Live enemies are kept in
 * two static lists split by meatEater. The meat-eater list lets food notify the meat eaters
 * chasing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureController : MonoBehaviour
{
    [Header("State")]
    public int amountOfEnemies;
    public GameObject[] meatEnemies;
    public GameObject[] plantEnemies;
    [Header("Requirement")]
    public new Transform transform;
    float newCreation;

    public static List<Enemy> meatEaters = new List<Enemy>();
    public static List<Enemy> plantEaters = new List<Enemy>();
    public static int distance;
    public static float probabilityOfWeakPlantEater;
    const int maxAmountOfEnemies = 11;
    const float timeBetweenEnemyCreation = 0.27f;
    const float additionalTimeBetweenEnemyCreation = 0.035f;
    const float dangerousEnemiesProbability = 0.55f;

    void Start()
    {
        Library.creatureController = this;
        distance = (int)(GetComponent<CircleCollider2D>().radius - 10);
        // The lists are static and so outlive a scene load; clearing them here drops enemies left
        // over from a previous scene.
        meatEaters.Clear();
        plantEaters.Clear();
    }
    void Update()
    {
        if (amountOfEnemies >= maxAmountOfEnemies || Time.timeSinceLevelLoad < newCreation)
            return;
        CreateEnemy();
    }
    public static void SendInformationToAggressors(IFood target)
    {
        // A meat eater chasing this target stops once the target is no longer eatable for it, and
        // flees if the target is also dangerous to it.
        foreach (Enemy aggressor in meatEaters)
            if (aggressor.target == target)
                if (!target.IsEatable(aggressor))
                {
                    aggressor.EndEat();
                    if (target.IsDangerous(aggressor)) aggressor.RunAway(target);
                }
    }
    public static void WipeAggressorsInformation(IFood target)
    {
        foreach (Enemy aggressor in meatEaters)
            if (aggressor.target == target)
                aggressor.EndEat();
    }
    void CreateEnemy()
    {
        int safeWhile = 0;
        Vector3 enemyStartPosition;
        Vector3 playerPosition = Library.player.GetPosition();
        do
        {
            enemyStartPosition = playerPosition + Main.RandomNormalizedVector3() * distance;
            // Up to 11 points are tested against the map. The 12th try gives up without updating
            // newCreation, so Update tries again on the next frame.
            if (safeWhile++ > 10) return;
        }
        while (!Map.IsEmpty(enemyStartPosition, GridType.Terrain));
        GameObject enemyPrefab;
        if (Random.value < 0.25f)
            enemyPrefab = plantEnemies[(probabilityOfWeakPlantEater < Random.value).ToInt()];
        else
        {
            float x = Random.value;
            // Truncating x³·3 + 0.55 gives index 0 for x below about 0.53, 1 below about 0.79, 2
            // below about 0.94 and 3 above. The maximum of 3.55 keeps the index within four
            // prefabs.
            int enemyId = (int)(x * x * x * 3 + dangerousEnemiesProbability);
            enemyPrefab = meatEnemies[enemyId];
        }
        GameObject newEnemy = Instantiate(enemyPrefab);
        Enemy enemy = newEnemy.GetComponent<Enemy>();
        enemy.Begin(enemyStartPosition);
        GetCreatureList(enemy).Add(enemy);
        // With the count now at 5, the next spawn waits 0.27 + 0.035 × 5 = 0.445 s.
        newCreation = Time.timeSinceLevelLoad + timeBetweenEnemyCreation + additionalTimeBetweenEnemyCreation * (++amountOfEnemies);
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        // A creature leaving the trigger goes through DestroyCreature, and any other object is
        // destroyed outright. Any exception is logged with the object's position.
        Creature creature = Info.GetCreatureFromMeat(collision);
        try
        {
            if (creature)
                DestroyCreature(creature as Enemy);
            else Destroy(collision.gameObject);
        }
        catch (System.Exception)
        {
            Debug.Log(collision + "\t\t" + collision.transform.position);
        }
    }
    public void DestroyCreature(Enemy enemy)
    {
        amountOfEnemies--;
        GetCreatureList(enemy).Remove(enemy);
        Destroy(enemy.gameObject);
    }
    public List<Enemy> GetCreatureList(Enemy enemy)
    {
        return enemy.meatEater ? meatEaters : plantEaters;
    }
    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }
}
