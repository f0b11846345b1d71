/// <summary>
/// Single shared instances; Music sets its own entry in Awake.
/// </summary>
public static class Library
{
    public static Controller controller;
    public static CreatureController creatureController;
    public static Music music;
    public static Player player;
    public static Plug plug;
    public static UI ui;
}
