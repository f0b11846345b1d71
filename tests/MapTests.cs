/*
 * Checks map generation end to end and one placement rule of MapGenerator. The first test starts
 * the game after Play's static setup has run the generator scene, then checks the land folders and
 * compares the first text map with Map queries. The second test sets private fields of a bare
 * generator by reflection and calls its private GetFreeSurface repeatedly.
 */
using System;
using System.IO;
using System.Reflection;
using Script.Map;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void GeneratorWritesTenMapsALandAndTheGameReadsItsStageBack()
    {
        Play.Start("Game");
        Assert.Equal(5, Directory.GetDirectories("Assets/Resources/Maps").Length);
        foreach (string land in Directory.GetDirectories("Assets/Resources/Maps"))
            Assert.Equal(10, Directory.GetFiles(land).Length);
        Assert.True(Map.IsEmpty(Library.player.GetPosition(), GridType.Terrain));

        // Terrain codes follow the player and size lines, x-major; 1 to 13 are water.
        string[] lines = Play.Find<Initializer>().textMaps[0].text.Split('\n');
        // Subtracting 2 turns the line index into a cell index; with a height of 50, index 103
        // gives cell (4, 6), since cells lie two units apart.
        int water = Array.FindIndex(lines, 2, line => !line.Contains('\t') && int.Parse(line) is >= 1 and <= 13) - 2;
        Vector3 cell = new Vector3(water / Map.height * 2, water % Map.height * 2);
        Assert.False(Map.IsEmpty(cell, GridType.Terrain));
        Assert.False(Map.IsEmpty(cell, GridType.Soil));
        // A position left of the map edge is reported as filled terrain.
        Assert.False(Map.IsEmpty(new Vector3(-2, 0), GridType.Terrain));
    }

    [Fact]
    public void FruitTreesGoToNoNearlyFullBlock()
    {
        // 2x2 blocks of 16 cells, none with fruit; block 0,0 is fully occupied, so no tree fits there.
        var generator = new MapGenerator { width = 32, height = 32 };
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        typeof(MapGenerator).GetField("environmentTypes", flags).SetValue(generator, new int[32, 32]);
        // 256 is 16 × 16, every cell of one block.
        typeof(MapGenerator).GetField("array", flags).SetValue(generator, new[,] { { 256, 0 }, { 0, 0 } });
        MethodInfo getFreeSurface = typeof(MapGenerator).GetMethod("GetFreeSurface", flags);
        Type isPlaceOccupied = typeof(MapGenerator).GetNestedType("IsPlaceOccupied", BindingFlags.NonPublic);
        object[] args = { 16, 0, 0, Delegate.CreateDelegate(isPlaceOccupied, generator, "IsFoodOccupied"), 0 };
        for (int i = 0; i < 50; i++)
        {
            getFreeSurface.Invoke(generator, args);
            // Invoke copies ref and out results back into args, so slots 1 and 2 hold the chosen
            // block after each call.
            Assert.NotEqual((0, 0), ((int)args[1], (int)args[2]));
        }
    }
}
