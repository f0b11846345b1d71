/*
 * Prefab sets for one land: MapCreator places food and environment, and mushrooms go to
 * MushroomController.
 */
using UnityEngine;

[System.Serializable]
public class Land
{
    public string Name;
    public GameObject[] food;
    public GameObject[] environment;
    public GameObject[] mushrooms;
}
