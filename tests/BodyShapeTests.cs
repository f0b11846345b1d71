/*
 * Opens the body shape editor and moves its sliders through the pointer down, drag and up calls.
 * It checks the bone scales, then what ApplyChanges saves to Progress, and how the Game scene's
 * player and CreatureLoader.Fill use that saved state.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class BodyShapeTests
{
    // What the host's `slide` does: drags the slider to the value.
    static void Slide(MySlider slider, float value)
    {
        PointerEventData data = new PointerEventData { position = new Vector2(value, 0) };
        slider.OnPointerDown(data);
        slider.OnDrag(data);
        slider.OnPointerUp(data);
    }

    [Fact]
    public void SlidesShapeBonesAndApplySavesWhatTheGameLoads()
    {
        Play.Start("BodyShapeEditor");
        BodyShapeController editor = Play.Find<BodyShapeController>();
        MySlider[] sliders = editor.slidersParent.GetComponentsInChildren<MySlider>();
        Assert.Equal(editor.skeleton.Length, sliders.Length);
        // Opening the editor is expected to have written the texture file already.
        Assert.True(File.Exists(Progress.TexturePath()));

        Slide(sliders[1], 0.5f);
        // The expected scale leaves y at 1: a value of 0.5 gives 0.75 on x and z only.
        Assert.Equal(new Vector3(0.75f, 1, 0.75f), editor.skeleton[1].localScale);
        editor.RestoreDefault();
        Assert.Equal(Vector3.one, editor.skeleton[1].localScale);

        Slide(sliders[2], 1.5f);
        editor.ChangeFoodType(Engine.Objects.Single(o => o.name == "Plant").transform);
        editor.ApplyChanges();
        Assert.Null(Play.Find<BodyShapeController>());
        Progress.Load();
        // Only index 2, moved to 1.5 above, differs from the default 1, because RestoreDefault had
        // already undone the 0.5 on index 1.
        Assert.Equal(new[] { 1, 1, 1.5f, 1 }, Progress.bodyShape);
        Assert.Equal(1, Progress.foodType);

        SceneManager.LoadScene("Game");
        Player player = Library.player;
        Assert.Equal(1.5f, player.skeleton[2].localScale.x);
        player.meatEater = player.untouchable = true;
        // Flags set on the player before the fill are expected to be cleared by Fill.
        CreatureLoader.Fill(player, true);
        Assert.False(player.meatEater);
        Assert.False(player.untouchable);
    }
}
