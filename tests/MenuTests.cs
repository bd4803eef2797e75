/*
 * Checks the main menu: its sound and music toggles, the music player they drive, the Play button,
 * a timed video ad and quitting on Escape. Each toggle is a pair of On and Off buttons; clicking
 * the shown On button turns the setting off and shows the Off one. The settings hold across a trip
 * into the game and back.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    /// <summary>
    /// Finds the single MainMenu on each use, so after a scene reload it returns the new menu.
    /// </summary>
    static MainMenu Menu => Engine.Find<MainMenu>().Single();

    [Fact]
    public void MenuShowsTheSettingsAndPlaysMusicAtFullVolume()
    {
        Open("MainMenu");
        Assert.True(Menu.soundButtonOn.activeSelf && Menu.musicButtonOn.activeSelf);
        Assert.False(Menu.soundButtonOff.activeSelf || Menu.musicButtonOff.activeSelf);
        Assert.True(MusicPlayer.Instance.audioSource.isPlaying);
        Assert.Equal(1f, MusicPlayer.Instance.audioSource.volume);
    }

    [Fact]
    public void SoundOffIsSilentAndSoundOnClicks()
    {
        Open("MainMenu");
        // Turning sound off is itself silent, and turning it back on plays the click once.
        Do("click SoundOn");
        Assert.Equal(0, Printed("sound: click (volume 1)"));
        Assert.True(Menu.soundButtonOff.activeSelf && !Menu.soundButtonOn.activeSelf);
        Do("click SoundOff");
        Assert.Equal(1, Printed("sound: click (volume 1)"));
        Assert.True(Menu.soundButtonOn.activeSelf);
    }

    [Fact]
    public void MusicToggleStopsAndStartsTheMusic()
    {
        Open("MainMenu");
        Do("click MusicOn");
        Assert.False(MusicPlayer.Instance.audioSource.isPlaying);
        Assert.True(Menu.musicButtonOff.activeSelf);
        Do("click MusicOff");
        Assert.True(MusicPlayer.Instance.audioSource.isPlaying);
    }

    [Fact]
    public void SettingsOutliveSceneLoadsAndMutedMusicStaysOff()
    {
        Open("MainMenu");
        // A round trip through the game and back to the menu must keep both settings off and the
        // music stopped.
        Do("click MusicOn", "click SoundOn", "click Play", "key Escape", "click Menu");
        Assert.True(Menu.soundButtonOff.activeSelf && Menu.musicButtonOff.activeSelf);
        Assert.False(MusicPlayer.Instance.audioSource.isPlaying);
    }

    [Fact]
    public void PlayLoadsTheGameScene()
    {
        Open("MainMenu");
        Do("click Play");
        Assert.Equal("Loading", Engine.scene);
        Assert.Equal(Game.GameState.Game, Game.Instance.state);
    }

    [Fact]
    public void VideoAdShowsOnceAfterTenSecondsAndBackQuits()
    {
        Open("MainMenu");
        // No ad at 9.9 s, exactly one by 10.1 s, and no second one over the next 12 s.
        Do("wait 9.9");
        Assert.Equal(0, Printed("ad shown: video"));
        Do("wait 0.2", "wait 12");
        Assert.Equal(1, Printed("ad shown: video"));
        Do("key Escape");
        // Escape in the menu sets the engine's quit flag.
        Assert.True(Engine.quit);
    }
}
