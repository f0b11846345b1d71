/*
 * Small helpers: instantiating a prefab under a parent at a local position, random directions and
 * signs, converting between bool and int, slicing arrays and replacing one character of a string.
 */
using UnityEngine;

public static class Main
{
    public static GameObject CanvasChildNew(Transform parent, GameObject prefab, Vector2 position)
    {
        GameObject child = Object.Instantiate(prefab, parent);
        child.transform.localPosition = position;
        return child;
    }
    public static Vector3 RandomNormalizedVector3()
    {
        // The angle is uniform over a full turn, so the vector lies on the unit circle with z 0.
        float angle = Random.Range(0, 2 * System.MathF.PI);
        return new Vector3(System.MathF.Cos(angle), System.MathF.Sin(angle));
    }
    public static bool RandomBool()
    {
        return Random.value < .5f;
    }
    public static int RandomSign()
    {
        return RandomBool() ? 1 : -1;
    }
    public static int ToInt(this bool value)
    {
        return value ? 1 : 0;
    }
    public static bool ToBool(this int value)
    {
        return value != 0;
    }
    public static T[] SubArray<T>(this T[] array, int index, int length)
    {
        T[] result = new T[length];
        // Array.Copy throws if index plus length runs past the end of the source.
        System.Array.Copy(array, index, result, 0, length);
        return result;
    }
    public static string ReplaceAt(this string value, int index, char c)
    {
        char[] chars = value.ToCharArray();
        // Strings are immutable, so a copy is edited; an index outside the string throws.
        chars[index] = c;
        return new string(chars);
    }
}
