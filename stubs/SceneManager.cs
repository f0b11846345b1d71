// Stand-in for the Unity engine, kept to the members this project calls.
using System.Linq;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // Ends what DontDestroyOnLoad did not keep, has the host build the scene, then runs Awake:
    // Unity runs it once the scene is loaded, not while it is put together.
    public static void LoadScene(string sceneName)
    {
        foreach (var g in Engine.all.ToList())
            if (!g.transform.Root.gameObject.keep)
                if (g.Asset) Engine.all.Remove(g);
                else Engine.Kill(g);
        Time.timeSinceLevelLoad = 0;
        Engine.loading = true;
        try
        {
            Engine.buildScene(sceneName);
        }
        finally
        {
            Engine.loading = false;
        }
        foreach (var g in Engine.all.ToList())
            if (g && g.transform.parentT is null) Engine.Wake(g);
    }
}
