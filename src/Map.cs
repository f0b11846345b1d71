using UnityEngine;

/// <summary>
/// Occupancy of the map's cells, one grid per GridType; a cell is 2 world units.
/// </summary>
public static class Map
{
    public static int width, height;
    static bool[][,] grids;

    public static void Begin(int newWidth, int newHeight)
    {
        width = newWidth;
        height = newHeight;
        grids = new[] { new bool[width, height], new bool[width, height] };
    }
    public static void Block(int x, int y, GridType type)
    {
        // Whatever blocks Terrain blocks Soil too.
        for (int i = (int)type; i < grids.Length; i++)
            grids[i][x, y] = true;
    }
    public static bool IsEmpty(Vector3 position, GridType type)
    {
        int x = Cell(position.x), y = Cell(position.y);
        return x >= 0 && x < width && y >= 0 && y < height && !grids[(int)type][x, y];
    }
    public static Vector3 FindNearlestEmptyPoint(Vector3 position, GridType type)
    {
        int x = Cell(position.x), y = Cell(position.y);
        // Searches square rings of growing radius around the cell.
        for (int r = 0; r < width + height; r++)
        for (int i = -r; i <= r; i++)
        for (int j = -r; j <= r; j++)
        {
            Vector3 point = new Vector3((x + i) * 2, (y + j) * 2);
            if ((Mathf.Abs(i) == r || Mathf.Abs(j) == r) && IsEmpty(point, type))
                return point;
        }
        return position;
    }
    static int Cell(float world)
    {
        return Mathf.FloorToInt(world / 2 + .5f);
    }
}
