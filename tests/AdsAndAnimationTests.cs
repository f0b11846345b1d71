/*
 * Runs the Menu and Game scenes through the Play runner. It expects the interstitial call to leave
 * AudioListener.pause set while offline and to clear it once the network is reachable. It also
 * expects the player's model to reach a fixed x scale after each stage of a started and then
 * repeatedly overwritten animation.
 */
using UnityEngine;
using Xunit;

public class AdsAndAnimationTests
{
    [Fact]
    public void TheInterstitialPausesTheAudioWhileItShowsAndOnlyOnline()
    {
        Play.Start("Menu");
        AudioListener.pause = true;
        Application.internetReachability = NetworkReachability.NotReachable;
        // The first call is made offline, so the second call differs from it only in reachability.
        Library.plug.Interstital();
        Assert.True(AudioListener.pause);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Library.plug.Interstital();
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void AnimationsEndAfterTheirLengthAndAnOverwriteRestarts()
    {
        Play.Start("Game");
        Player player = Library.player;
        AnimationController animation = player.GetComponent<AnimationController>();
        animation.StartAnimation(player);
        Play.Frames(20);
        Assert.Equal(1.2f, player.model.localScale.x, 4);

        animation.OverwriteAnimation(player);
        Play.Frames(4);
        Assert.Equal(1.5f, player.model.localScale.x, 4);
        animation.OverwriteAnimation(player);
        Play.Frames(2);
        Assert.Equal(1.8f, player.model.localScale.x, 4);
        Play.Frames(20);
        Assert.Equal(1.1f, player.model.localScale.x, 4);
        animation.OverwriteAnimation(player);
        // No frames run before this check, so the overwrite alone is expected to set the scale to
        // 2.
        Assert.Equal(2, player.model.localScale.x);
    }
}
