/*
 * Drives the menu scene through Play, which gives each test an empty save folder and reset state.
 * Save writes a mission 3 progress file and texture, then reloads the menu for one frame so it
 * shows the saved creature. The tests cover save creation on first launch, opening a save or
 * starting a new one, and the options and window stack of MainMenu.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    // A save of mission 3 with its texture, as the body shape editor leaves it.
    static void Save()
    {
        Progress.NextMission(3);
        File.WriteAllBytes(Progress.TexturePath(), new Texture2D(512, Info.textureHeight).EncodeToPNG());
        SceneManager.LoadScene("Menu");
        Play.Frames(1);
    }

    [Fact]
    public void FirstLaunchStartsANewGameAndReachesTheBodyShapeEditorAfterTheBirth()
    {
        Play.Start("Menu");
        Assert.True(File.Exists(Info.path + "0"));
        Play.Frames(50);
        Assert.NotNull(Play.Find<MainMenu>());
        Play.Frames(20);
        Assert.NotNull(Play.Find<BodyShapeController>());
    }

    [Fact]
    public void ASavedCreatureOpensItsSaveAndTheEggMakesANewOne()
    {
        Play.New();
        Save();
        Transform creature = Engine.Objects.Single(o => o.name == "0").transform;
        // Resetting the mission first shows that the click loads 3 from the save.
        Progress.mission = 0;
        Play.Click(creature.position);
        Assert.Null(Play.Find<MainMenu>());
        Assert.Equal(3, Progress.mission);

        SceneManager.LoadScene("Menu");
        Play.Frames(1);
        Play.Click(Engine.Objects.Single(o => o.name == "Jajo").transform.position);
        // The egg adds save 1 beside the existing save 0.
        Assert.True(File.Exists(Info.path + "1"));
        Play.Frames(70);
        Assert.NotNull(Play.Find<BodyShapeController>());
    }

    [Fact]
    public void OptionsKeepTheControlTypeAndWindowsReturnBeforeEscapeQuits()
    {
        Play.New();
        Save();
        MainMenu menu = Play.Find<MainMenu>();
        menu.Control(1);
        Assert.Equal("1", PlayerPrefs.GetString("Options"));
        Assert.Equal(1, Info.controlType);

        menu.WindowShow(menu.windowGame);
        Assert.False(menu.windowMain.activeSelf);
        // activity stacks the windows hidden by WindowShow; Return pops the last one and shows it
        // again.
        Assert.Equal(new[] { menu.windowMain }, menu.activity);
        menu.Return();
        Assert.True(menu.windowMain.activeSelf);
        Assert.False(menu.windowGame.activeSelf);
        Assert.Empty(menu.activity);

        // With the stack empty, Escape requests quit.
        Engine.Key(KeyCode.Escape);
        Play.Frames(1);
        Assert.True(Application.quitRequested);
    }
}
