/*
 * Covers shared UI and game services: the fade-to-black image, the typewriter message box with its
 * callbacks, and the options menu. The options tests check that the menu writes the sound setting
 * both to SaveGame and to the AudioMixer. Each test loads or boots a scene, drives it with Run or
 * Tap, and checks alpha, text, saved values and mixer parameters.
 */
using System.Collections.Generic;
using BayatGames.SaveGameFree;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CoreTests : GameTest
{
    [Fact]
    public void FadeInReachesFullAlphaAfterOneSecondAndFires()
    {
        SceneManager.LoadScene(0);
        StandIn.Frame();
        var black = GameObject.Find("Black").GetComponent<ImageFader>();
        int fired = 0;
        black.FadeInFinished.AddListener(() => fired++);
        // Fading over 1 s, alpha is about 0.5 at 0.5 s and exactly 1 at 1.05 s. The finished event
        // must have fired once, not on every frame.
        black.FadeIn(1);
        Run(0.5f);
        Assert.Equal(0.5f, black.image.color.a, 1);
        Run(0.55f);
        Assert.Equal(1f, black.image.color.a);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void MessageIsTypedUpperCasedAndCallsBackAfterHiding()
    {
        var typer = Boot().typer;
        var text = typer.GetComponent<Text>();
        bool done = false;
        // The callback records whether the text was already hidden when it ran.
        typer.DisplayMessage("Data key acquired", () => done = !text.enabled);
        Run(0.5f);
        Assert.StartsWith("DATA KEY", text.text);
        // Typing plays the type clip through the player's AudioSource.
        Assert.Equal("type", Player.main.audio.lastOneShot.name);
        Run(1f);
        Assert.Equal("DATA KEY ACQUIRED", text.text);
        Assert.True(StandIn.RunUntil(() => done, 2.5f));
    }

    [Fact]
    public void ANewMessageEndsTheOldOneWithItsCallbackAndUnlocksMove()
    {
        var player = Boot();
        var calls = new List<string>();
        player.typer.DisplayMessage("Distress signal found!", () => calls.Add("grant"), true);
        Run(0.5f);
        // The first message is still on screen when this one arrives. Its callback must run before
        // this one's, and movement is left unlocked.
        player.typer.DisplayMessage("Warning! Enemy approaching!", () => calls.Add("warning"));
        Assert.False(player.lockMove);
        Run(4f);
        Assert.Equal(new[] { "grant", "warning" }, calls);
    }

    static OptionSetting Options(int savedSound, AudioMixer mixer)
    {
        // The value is saved before the menu is built, so the Sound item starts from it.
        SaveGame.Save("Options.Sound", savedSound);
        var menu = Scenes.Options(mixer);
        Run(0.1f);
        return menu.items.Find("Sound").GetComponent<OptionSetting>();
    }

    [Fact]
    public void MovingRightChangesTheSelectedSettingAndItsMixerVolume()
    {
        var mixer = new AudioMixer();
        var sound = Options(60, mixer);
        Tap("UIMoveRight");
        // One step right raises 60 to 70 and saves it; on the mixer 70 maps to 70 / 100 * 50 - 50
        // = -15 dB.
        Assert.Equal(70, sound.intValue);
        Assert.Equal(70, SaveGame.Load<int>("Options.Sound"));
        Assert.True(mixer.GetFloat("VolumeSounds", out float volume));
        Assert.Equal(-15f, volume); // 0..100 to -50..0 dB, as AudioManager applies it at start
    }

    [Fact]
    public void VolumeStopsAtHundred()
    {
        var sound = Options(100, new AudioMixer());
        Tap("UIMoveRight");
        // At 100 a step right changes nothing, and the label still reads 100.
        Assert.Equal(100, sound.intValue);
        Assert.Equal("100", sound.valueText.text);
    }
}
