/*
 * Load resets every field, then reads the save file for the current id in the same order Save
 * writes it, so the two must change together. Each setter updates one field and rewrites the whole
 * file at once. HasNextSave moves id forward to probe for the next save.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The current save: one file a save in Info.path, named by id, a value a line: mission, points,
/// foodType, the bone count and each bone scale, then the colour count and each colour "r g b a".
/// </summary>
public static class Progress
{
    public static int id, mission, points, foodType;
    public static float[] bodyShape = new float[0];
    public static Color32[] colors = new Color32[0];

    static string SavePath()
    {
        return Info.path + id;
    }
    public static void Load()
    {
        mission = points = foodType = 0;
        bodyShape = new float[0];
        colors = new Color32[0];
        // Without a file the fields keep their zero and empty defaults.
        if (!File.Exists(SavePath())) return;
        Queue<string> lines = new Queue<string>(File.ReadAllLines(SavePath()));
        mission = int.Parse(lines.Dequeue());
        points = int.Parse(lines.Dequeue());
        foodType = int.Parse(lines.Dequeue());
        bodyShape = new float[int.Parse(lines.Dequeue())];
        for (int i = 0; i < bodyShape.Length; i++)
            bodyShape[i] = float.Parse(lines.Dequeue(), CultureInfo.InvariantCulture);
        colors = new Color32[int.Parse(lines.Dequeue())];
        for (int i = 0; i < colors.Length; i++)
        {
            // Each colour line holds four space-separated byte values in the order r, g, b, a.
            byte[] c = lines.Dequeue().Split(' ').Select(byte.Parse).ToArray();
            colors[i] = new Color32(c[0], c[1], c[2], c[3]);
        }
    }
    public static bool HasNextSave()
    {
        // Advances id before checking, so each call moves on by one slot, and after false, id
        // names the first missing save.
        id++;
        return File.Exists(SavePath());
    }
    public static string TexturePath()
    {
        return Info.path + id + ".png";
    }
    public static void SetBodyShape(Transform[] skeleton)
    {
        // Only each bone's x scale is stored, and CreatureLoader.Fill applies it to x and z and
        // sets y to 1.
        bodyShape = skeleton.Select(bone => bone.localScale.x).ToArray();
        Save();
    }
    public static void SetFoodType(int type)
    {
        // 1 is a plant eater, 0 a meat eater.
        foodType = type;
        Save();
    }
    public static void NextMission(int count)
    {
        mission += count;
        Save();
    }
    public static void SaveColors(Color32[] newColors)
    {
        colors = newColors;
        Save();
    }
    static void Save()
    {
        List<string> lines = new List<string> { "" + mission, "" + points, "" + foodType, "" + bodyShape.Length };
        lines.AddRange(bodyShape.Select(x => x.ToString(CultureInfo.InvariantCulture)));
        lines.Add("" + colors.Length);
        lines.AddRange(colors.Select(c => c.r + " " + c.g + " " + c.b + " " + c.a));
        File.WriteAllLines(SavePath(), lines);
    }
}
