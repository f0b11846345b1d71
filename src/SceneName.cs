/// <summary>
/// Scene names, loaded by their text; the order also indexes Music.clips.
/// </summary>
public enum SceneName
{
    Menu,
    BodyShapeEditor,
    CreatureEditor,
    Game
}
