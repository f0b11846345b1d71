using UnityEngine;

/// <summary>
/// Builds the map from the text MapGenerator writes: tab-separated records a line.
/// </summary>
public class MapCreator : MonoBehaviour
{
    [Header("Requirement")]
    public Land[] lands;

    public static int landId;

    public void Beginning(string text)
    {
        Land land = lands[landId];
        string[] lines = text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        int line = 0;
        int[] Next() => System.Array.ConvertAll(lines[line++].Split('\t'), int.Parse);

        int[] player = Next();
        int[] size = Next();
        Map.Begin(size[0], size[1]);
        // Terrain codes, x-major: 1 to 13 are water, the rest (ground 0, dirt 14 to 22) is free.
        for (int x = 0; x < Map.width; x++)
        for (int y = 0; y < Map.height; y++)
        {
            int code = Next()[0];
            if (code >= 1 && code <= 13)
                Map.Block(x, y, GridType.Terrain);
        }
        // Groups "key count", each followed by count cells. Key 0 is mountains (a 3x3 footprint,
        // nothing instantiated); key k is food[k-1], past the food environment.
        while (line < lines.Length)
        {
            int[] group = Next();
            int k = group[0] - 1;
            for (int i = 0; i < group[1]; i++)
            {
                int[] cell = Next();
                if (k < 0)
                {
                    for (int a = -1; a <= 1; a++)
                    for (int b = -1; b <= 1; b++)
                        Map.Block(cell[0] + a, cell[1] + b, GridType.Terrain);
                    continue;
                }
                GameObject prefab = k < land.food.Length ? land.food[k] : land.environment[k - land.food.Length];
                Instantiate(prefab, new Vector3(cell[0] * 2, cell[1] * 2), Quaternion.identity);
                Map.Block(cell[0], cell[1], GridType.Soil);
            }
        }
        Library.player.transform.position = new Vector3(player[0] * 2, player[1] * 2);
        MushroomController.mushrooms = land.mushrooms;
    }
}
