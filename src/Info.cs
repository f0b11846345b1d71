/*
 * Shared static game state and settings; GetCreatureFromMeat maps a collider to the creature of
 * the Carrion on it, or gives null when it has none.
 */
using UnityEngine;

public static class Info
{
    public static bool gameOver, pause;
    public static Transform canvas, emptyTransform;
    public static string path = Application.persistentDataPath + "/";
    public static int controlType;
    public static int enemyAbilityLevel;
    public const int textureHeight = 256;

    public static Creature GetCreatureFromMeat(Collider2D collider)
    {
        Carrion carrion = collider.GetComponent<Carrion>();
        return carrion ? carrion.creature : null;
    }
}
