/*
 * Drives the title screen, the options menu and the game-over screen with simulated input, then
 * checks scene changes, saved settings, mixer values, analytics events and which UI object holds
 * focus. Each test loads its own scene, through Title, Scenes.Options or Boot, taps or holds named
 * actions, and moves time forward with Run or StandIn.Frame before it asserts. SaveGame and
 * AnalyticsEvent.Sent carry values from setup to the assertions, so saves come before the scene
 * loads and taps come before the reads.
 */
using System.Linq;
using BayatGames.SaveGameFree;
using Rewired;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Loads the Title scene and returns its first IntroScreen; a test that needs a given last-used
    /// controller sets it before calling this.
    /// </summary>
    static IntroScreen Title()
    {
        StandIn.LoadScene("Title");
        return Object.FindObjectOfType<IntroScreen>();
    }

    [Fact]
    public void SubmitOnTheControlsPlaysTheIntroThenStartsTheGame()
    {
        var intro = Title();
        // The keyboard diagram shows by default, so one Submit and 1.1 s close the control screen
        // and start the intro dialogue.
        Assert.True(intro.keyboardDiagram.activeSelf);
        Tap("UISubmit");
        Run(1.1f);
        Assert.False(intro.controlScreen.activeSelf);
        Assert.True(intro.GetComponentInChildren<DialogueSystem>().isPlaying);
        for (int i = 0; i < 4; i++) { Tap("UISubmit"); Run(1.5f); } // each piece: complete, then advance
        // After the four intro pieces the intro hands over to the Game scene.
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact] // the diagram follows the last device; Submit from another device only switches it
    public void SubmitFromAnotherDeviceSwitchesTheDiagramFirst()
    {
        // Set before loading, so the title opens with the gamepad diagram.
        ReInput.SetLastController(ControllerType.Joystick);
        var intro = Title();
        Assert.True(intro.gamepadDiagram.activeSelf && !intro.keyboardDiagram.activeSelf);
        ReInput.SetLastController(ControllerType.Keyboard);
        // This Submit comes from the keyboard, so it must only swap the diagram and leave the
        // control screen open, even after 1.5 s.
        Tap("UISubmit");
        Run(1.5f);
        Assert.True(intro.keyboardDiagram.activeSelf && !intro.gamepadDiagram.activeSelf);
        Assert.True(intro.controlScreen.activeSelf);
        // A second Submit from the same device now closes the control screen.
        Tap("UISubmit");
        Run(1.1f);
        Assert.False(intro.controlScreen.activeSelf);
    }

    [Fact]
    public void ResetDialogRestoresDefaultsAndGivesFocusBack()
    {
        // A volume other than the default makes the reset visible: afterwards the save must read
        // 100 again.
        SaveGame.Save("Options.Sound", 30);
        // The mixer is passed in so that its VolumeSounds value can be read back after the reset.
        var mixer = new AudioMixer();
        var menu = Scenes.Options(mixer);
        Run(0.1f);
        // Captured once and read after each input to follow the focus.
        var selected = EventSystem.current;
        var sound = menu.items.Find("Sound").GetComponent<OptionSetting>();
        Assert.Same(sound.gameObject, selected.currentSelectedGameObject);
        Assert.Equal("SOUND EFFECTS VOLUME\nDEFAULT 100", menu.tooltip.text);
        var reset = menu.items.Find("Reset").GetComponent<Button>();
        // Holding down for up to a second must move the focus from Sound to Reset.
        Assert.True(Walk("UIVertical", -1, () => selected.currentSelectedGameObject == reset.gameObject, 1));
        // Submit on Reset opens the confirmation dialog with Yes focused and makes the setting
        // buttons behind it non-interactable.
        Tap("UISubmit");
        var yes = menu.dialogs.Find("Reset/Yes").GetComponent<Button>();
        Assert.Same(yes.gameObject, selected.currentSelectedGameObject);
        Assert.False(sound.GetComponent<Button>().interactable);
        // Confirming saves 100 and sets 0 dB on the mixer (100 is the top of the 0..100 to -50..0
        // dB scale), closes the dialog, re-enables the settings and gives the focus back to Reset.
        Tap("UISubmit");
        Assert.Equal(100, SaveGame.Load<int>("Options.Sound"));
        Assert.True(mixer.GetFloat("VolumeSounds", out float volume) && volume == 0);
        Assert.False(yes.gameObject.activeInHierarchy);
        Assert.True(sound.GetComponent<Button>().interactable);
        Assert.Same(reset.gameObject, selected.currentSelectedGameObject);
    }

    [Theory] // Submit cycles the selected setting only
    [InlineData("InvertY", 1)]
    [InlineData("Reset", 0)]
    public void SubmitChangesOnlyASetting(string item, int sounds)
    {
        var menu = Scenes.Options(new AudioMixer());
        // Selecting the item directly skips navigation, so only the Submit under test can play the
        // change sound.
        menu.Select(menu.items.Find(item).gameObject);
        Run(0.1f);
        Tap("UISubmit");
        // InvertY plays the change sound once and saves true; Reset plays nothing and leaves
        // InvertYAxis at its default of false.
        Assert.Equal(sounds, menu.changeSound.playCount);
        Assert.Equal(sounds == 1, SaveGame.Load<bool>("Options.InvertYAxis", false));
    }

    [Fact] // AudioManager.Start
    public void SavedVolumeReachesTheMixerOnlyWhenSaved()
    {
        // Only the sound volume is saved, so the test expects the mixer to report no value for
        // VolumeMusic.
        SaveGame.Save("Options.Sound", 50);
        var mixer = Boot().audioman.mixer;
        Assert.True(mixer.GetFloat("VolumeSounds", out float sound));
        Assert.Equal(-25f, sound); // as MixerSetting maps 0..100 to -50..0 dB
        Assert.False(mixer.GetFloat("VolumeMusic", out _));
    }

    [Fact]
    public void QuitRecordsTheRoomAndReturnsToTheTitle()
    {
        var player = Boot();
        string room = player.currentRoom.id;
        player.gameOver.gameObject.SetActive(true);
        // Activating the game-over screen is expected to freeze and pause the player on its own.
        Assert.True(player.freeze && player.paused);
        // QuitGame must send level_quit with the room id captured earlier and level index 1, then
        // load Title.
        player.gameOver.QuitGame();
        Run(0.1f);
        // Last takes the most recent level_quit, in case earlier ones were recorded.
        var quit = AnalyticsEvent.Sent.Last(e => e.name == "level_quit");
        Assert.Equal(room, quit.data["room"]);
        Assert.Equal(1, quit.data["level_index"]);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact] // the first button is selected, and again after refocus
    public void GameOverKeepsItsFirstButtonSelected()
    {
        var screen = Boot().gameOver;
        screen.gameObject.SetActive(true);
        StandIn.Frame();
        Assert.Same(screen.firstSelected, EventSystem.current.currentSelectedGameObject);
        // Clearing the selection and then regaining application focus must make the screen select
        // its first button again.
        EventSystem.current.SetSelectedGameObject(null);
        StandIn.Focus(true);
        StandIn.Frame();
        Assert.Same(screen.firstSelected, EventSystem.current.currentSelectedGameObject);
    }
}
