/*
 * Drives the settings menu inside a scene: a press opens it and pauses time, each toggle flips its
 * label, its audio effect and its stored preference, and closing resumes play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>
    /// Joins the four toggle labels in a fixed order so one string compare checks them all.
    /// </summary>
    static string Shown(SettingsMenu s) => string.Join(", ", new[] { s.sound, s.music, s.rangeMarkers, s.blood }.Select(t => t.text));

    [Fact]
    public void OpenPausesTogglesFlipShowAndSaveCloseResumes()
    {
        Load(2);
        Do("press 1800 1000");
        var menu = Find<SettingsMenu>();
        Assert.True(menu.isOpen);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Sound on, Music on, Range markers on, Realistic blood on", Shown(menu));
        // startSlow and endSlow bracket the toggles, so with sound off the second effect source
        // must not be playing once endSlow runs.
        Do("AudioManager.startSlow");
        foreach (var t in new[] { "Sound", "Music", "RangeMarkers", "Blood" }) Do("SettingsMenu.toggle" + t);
        Assert.Equal("Sound off, Music off, Range markers off, Realistic blood off", Shown(menu));
        Do("AudioManager.endSlow");
        Assert.False(AudioManager.instance.effect2Source.isPlaying);
        Assert.Equal(0, AudioManager.instance.soundtrackSource.volume);
        // GetInt is given a default of 1, so a missing key would fail the check; each toggle must
        // have written 0.
        Assert.All(new[] { "soundOn", "musicOn", "rangeMarkers", "blood" }, k => Assert.Equal(0, PlayerPrefs.GetInt(k, 1)));
        Do("SettingsMenu.toggleMusic");
        Assert.Equal("Music on", menu.music.text);
        // Turning music back on sets the soundtrack to 0.2, not to full volume.
        Assert.Equal(0.2f, AudioManager.instance.soundtrackSource.volume);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Log(() => Do("SettingsMenu.RestorePurchases")));
        Do("SettingsMenu.Close");
        Assert.Equal(1, Time.timeScale);
        Assert.False(menu.isOpen);
    }
}
