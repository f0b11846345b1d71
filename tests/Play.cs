using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the host does, in a folder of its own where the maps are written once.
static class Play
{
    static readonly string folder = Directory.CreateTempSubdirectory("game").FullName;

    static Play()
    {
        Directory.SetCurrentDirectory(folder);
        Engine.buildScene = Scenes.Build;
        SceneManager.LoadScene("MapGenerator");
    }
    // Ends what the last test left and gives this one an empty save folder.
    public static void New()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("saves").FullName;
        Application.quitRequested = Info.gameOver = Info.pause = false;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Info.path = Application.persistentDataPath + "/";
        Info.controlType = Progress.id = 0;
        Progress.Load();
    }
    public static void Start(string scene, int mission = 0)
    {
        New();
        Progress.mission = mission;
        SceneManager.LoadScene(scene);
        Frames(1);
    }
    public static void Frames(int count)
    {
        while (count-- > 0)
            Engine.Frame();
    }
    public static void Click(Vector3 position)
    {
        Engine.Pointer(position, true);
        Engine.Pointer(position, false);
        Frames(2);
    }
    public static T Find<T>()
    {
        return Engine.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }
}
