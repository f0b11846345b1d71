/*
 * Loads a scene by the enum member's name, so SceneName.Game loads "Game".
 */
using UnityEngine.SceneManagement;

public static class Scene
{
    public static void Load(SceneName name)
    {
        SceneManager.LoadScene(name.ToString());
    }
}
