/// <summary>
/// Selects a Map grid; Terrain is index 0, so blocking it also blocks Soil.
/// </summary>
public enum GridType
{
    Terrain,
    Soil
}
