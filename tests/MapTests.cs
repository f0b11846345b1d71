using System;
using System.IO;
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
        int water = Array.FindIndex(lines, 2, line => !line.Contains('\t') && int.Parse(line) is >= 1 and <= 13) - 2;
        Vector3 cell = new Vector3(water / Map.height * 2, water % Map.height * 2);
        Assert.False(Map.IsEmpty(cell, GridType.Terrain));
        Assert.False(Map.IsEmpty(cell, GridType.Soil));
        Assert.False(Map.IsEmpty(new Vector3(-2, 0), GridType.Terrain));
    }
}
