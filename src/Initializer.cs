/*
 * Sets up a game scene for the current mission. It publishes shared references, starts the player
 * and UI, and builds the map from the mission's text map. It also picks the enemy prefabs and
 * their start sizes for this mission, then shifts canvas children for the screen aspect and plays
 * the stage banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class Initializer : MonoBehaviour
{
    public Controller controller;
    public MapCreator mapCreator;
    public Player player;
    public UI ui;
    public GameObject[] meatEnemies;
    public GameObject[] plantEnemies;
    public TextAsset[] textMaps;
    public Animation stageInfoAnimation;
    public Text stageInfoText;
    public Transform canvas;
    void Awake()
    {
        Library.controller = controller;
        Library.player = player;
        Library.ui = ui;

        Info.canvas = canvas;
        Info.emptyTransform = new GameObject("Empty").transform;
        player.Begin();
        ui.Begin();
        // Each block of eight missions shares a land id, and the five entries cover missions 0 to
        // 39.
        MapCreator.landId = new int[] { 2, 4, 0, 3, 1 }[Progress.mission / 8];
        mapCreator.Beginning(textMaps[Progress.mission].text);
        Info.enemyAbilityLevel = Progress.mission / 8;
        player.creatureController.meatEnemies = meatEnemies.SubArray(Progress.mission / 2, 4);
        for(int i = 0; i < 4; i++)
            player.creatureController.meatEnemies[i].GetComponent<Creature>().startSize = i - 1;
        player.creatureController.plantEnemies =  plantEnemies.SubArray(Progress.mission / 4, 2);
        // rank is 0 for the first two missions of each group of four and 1 for the last two. Rank
        // 1 gives plant start sizes -1 and 1, and a weak chance of 0.25.
        int rank = Progress.mission % 4 / 2;
        CreatureController.probabilityOfWeakPlantEater = 0.75f - rank * 0.5f;
        for (int i = 0; i < 2; i++)
            player.creatureController.plantEnemies[i].GetComponent<Creature>().startSize = i * 2 - rank;

        SetCanvasResolution();
        stageInfoText.text = "Stage " + (Progress.mission + 1);
        stageInfoAnimation.Play();
        Destroy(stageInfoAnimation.gameObject, stageInfoAnimation.clip.length);
    }
    static void SetCanvasResolution()
    {
        Transform canvasTransform = Info.canvas.transform;
        float offset = (1.777778f - Camera.main.aspect) * 338.9621f;
        if (offset != 1)
        {
            for (int i = 0; i < canvasTransform.childCount; i++)
            {
                Transform child = canvasTransform.GetChild(i);
                Vector3 position = child.localPosition;
                // Each child moves in proportion to its height, so a child at y 270 shifts by half
                // the offset.
                float mul = position.y / 540;
                position.y += offset * mul;
                child.localPosition = position;
            }
        }
    }
}
