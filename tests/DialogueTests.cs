/*
 * Tests the dialogue box and the phone calls built on it. The box types each piece of a script as
 * upper-case words, shows the speaker's name and portrait, and locks player movement. One submit
 * completes a piece and another moves on. A DialogueCall rings the player's cell and plays on
 * AnswerCall. Once finished it is destroyed and its uuid tombstoned, unless repeat is set or room
 * is set and the player has left.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogueTests : GameTest
{
    static Text Line(DialogueSystem d) => d.transform.Find("Text").GetComponent<Text>();
    static Image Face(DialogueSystem d, string side) => d.transform.Find(side).GetComponent<Image>();

    /// <summary>
    /// Builds a call as a Sector1 entity with the given uuid, the id that later lands in
    /// GameManager's tombstones, and gives it a one-piece script spoken by the ship.
    /// </summary>
    static DialogueCall NewCall(string uuid)
    {
        var go = Scenes.Entity(new GameObject("Call"), GameObject.Find("Sector1").GetComponent<Sector>(), Vector3.zero, uuid).gameObject;
        return Scenes.Add<DialogueCall>(go, c => c.primaryScript = Scenes.Script("ship\nCome in, pilot."));
    }

    [Fact]
    public void ScriptTypesWordsWithPortraitsThenCallsBack()
    {
        var player = Boot();
        var d = player.dialogue;
        var blip = d.GetComponent<AudioSource>();
        blip.clip = Scenes.Sound("blip", 0.05f);
        bool done = false;
        d.PlayScript(Scenes.Script("ship\nHello there pilot.\n\n\nYOU\nOn my way."), () => done = true);
        Run(0.5f);
        Assert.True(d.isPlaying && player.lockMove);
        // After 0.5 s only the first word is typed, already upper-cased.
        Assert.Equal("HELLO", Line(d).text);
        Assert.Equal("SHIP", d.transform.Find("Name").GetComponent<Text>().text);
        // The ship speaks from the left portrait; the right one stays hidden until YOU speaks.
        Assert.Equal("ship", Face(d, "Left").sprite.name);
        Assert.False(Face(d, "Right").enabled);
        // The blip has been played at a pitch between 1 and 1.5.
        Assert.InRange(blip.pitch, 1f, 1.5f);
        Tap("UISubmit"); // the first press completes the line
        Run(1);
        Assert.Equal("HELLO THERE PILOT.", Line(d).text);
        Tap("AnswerCall"); // the second advances
        Run(0.5f);
        Assert.Equal("ON", Line(d).text);
        Assert.True(Face(d, "Right").enabled && !Face(d, "Left").enabled);
        // Completing and advancing the last piece ends the script, runs its callback and frees
        // movement.
        Tap("UISubmit"); Run(1); Tap("UISubmit");
        Assert.True(done);
        Assert.False(d.isPlaying || player.lockMove);
    }

    [Theory] // [[ICON]] over its dash, wording by device
    [InlineData(ControllerType.Keyboard, "PRESS - KEYS ---", "fire-key")]
    [InlineData(ControllerType.Joystick, "PRESS - BUTTONS -", "fire-pad")]
    public void IconsAndWordingFollowTheLastDevice(ControllerType device, string shown, string sprite)
    {
        var d = Boot().dialogue;
        // A high rate, so the whole line is shown after the 0.5 s wait.
        d.rate = 100;
        foreach (var n in new[] { "fire", "answer" })
            d.icons.Add(new DialogueSystem.Icon { name = n, keyboardSprite = Scenes.Art(n + "-key"), gamepadSprite = Scenes.Art(n + "-pad") });
        // The wording and the icon sprite follow this last-used controller: a keyboard turns
        // "buttons" into KEYS and shows fire-key, and a joystick keeps BUTTONS and shows fire-pad.
        ReInput.SetLastController(device);
        d.PlayScript("ship", "Press [[Fire]] buttons [[Answer]] [[Nope]]");
        Run(0.5f);
        Assert.Equal(shown, Line(d).text);
        var icon = Line(d).transform.GetChild(0).GetComponent<Image>();
        Assert.Equal(sprite, icon.sprite.name);
        // The dash is the 7th character: a 7 x 14 cell on the grid from the 200 x 40 box's top-left (-100, 20).
        Assert.Equal(new Vector2(-54.5f, 13), icon.GetComponent<RectTransform>().anchoredPosition);
    }

    [Theory] // a word that spans lines
    [InlineData("One\nTwo\nThree", "ONE\nTWO\nTHREE")]
    [InlineData("Yes\\n\\nNo", "YES\n\nNO")]
    public void EveryLineOfAWordIsKept(string text, string shown)
    {
        var d = Boot().dialogue;
        d.rate = 100;
        // A real newline and the two-character escape backslash-n both end up as line breaks in
        // the shown text.
        d.PlayScript("ship", text);
        Run(0.5f);
        Assert.Equal(shown, Line(d).text);
    }

    [Fact] // holding AnswerCall skips to the end; the next script types again
    public void LongAnswerCallSkipsAndTheNextScriptTypesAgain()
    {
        var d = Boot().dialogue;
        bool done = false;
        d.PlayScript(Scenes.Script("ship\nA long story.\n\nWith more."), () => done = true);
        // AnswerCall is held down, not tapped.
        ReInput.Press("AnswerCall");
        Assert.True(StandIn.RunUntil(() => Line(d).text.StartsWith("WITH"), 2));
        Assert.Equal("WITH MORE.", Line(d).text); // later pieces appear whole while it is held
        Run(0.5f);
        ReInput.Release("AnswerCall");
        Run(0.1f);
        // Releasing after the last piece has ended the script, so its callback has run.
        Assert.True(done);
        d.PlayScript("ship", "One two three");
        Run(0.1f);
        // The new script shows one word after 0.1 s, so the skip did not carry over to it.
        Assert.Equal("ONE", Line(d).text);
    }

    [Fact]
    public void AnsweredCallPlaysThenIsTombstoned()
    {
        var player = Boot();
        var call = NewCall("call-1");
        bool finished = false, called = false;
        call.OnFinished.AddListener(() => finished = true);
        // Call rings the cell, and answering freezes the player while the call's script plays.
        call.Call(() => called = true);
        Run(0.1f);
        Assert.True(player.cell.activeSelf);
        Tap("AnswerCall");
        Run(0.5f);
        Assert.True(player.freeze && player.dialogue.isPlaying);
        Tap("UISubmit"); Run(1); Tap("UISubmit");
        // At the end, both the OnFinished listener and the callback given to Call have run. The
        // player is free and the cell put away. The call object is destroyed and its uuid
        // tombstoned.
        Assert.True(finished && called);
        Assert.False(player.freeze || player.cell.activeSelf);
        Assert.True(call == null);
        Assert.Contains("call-1", GameManager.main.tombstones);
    }

    [Theory] // the alternate script, or no call when the cancel condition is gone
    [InlineData(false, "OTHER")]
    [InlineData(true, "")]
    public void CallPlaysTheAlternateOrIsCancelled(bool cancelable, string shown)
    {
        var player = Boot();
        var call = NewCall("call-2");
        call.alternateScript = Scenes.Script("ship\nOther news.");
        call.alternateCondition = new GameObject("Flag");
        // alternateCondition is an existing object. With cancelable off, the alternate script
        // plays and its first word is OTHER. With it on, the cell never appears and the line stays
        // empty.
        call.cancelable = cancelable;
        call.Call();
        Tap("AnswerCall");
        Run(0.5f);
        Assert.Equal(!cancelable, player.cell.activeSelf);
        Assert.Equal(shown, Line(player.dialogue).text);
    }

    [Theory] // the call stays with repeat, or with room when the player left
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void CallStaysWhenRepeatOrThePlayerLeft(bool repeat, bool room)
    {
        var player = Boot();
        var call = NewCall("call-3");
        call.repeat = repeat;
        call.room = room;
        call.Call();
        // The player is moved to room-b before Finish. With repeat, or with room set, the call
        // object survives and nothing is tombstoned.
        player.currentRoom = GameObject.Find("Room room-b").GetComponent<Room>();
        call.Finish();
        Run(0.1f);
        Assert.True(call != null);
        Assert.Empty(GameManager.main.tombstones);
    }

    [Fact] // Room.pendingCall
    public void PendingCallRingsWhenTheRoomIsCleared()
    {
        var player = Boot();
        player.currentRoom.pendingCall = NewCall("call-4");
        // EnemyKilled tells the room it is cleared, which rings the pending call within 0.2 s.
        player.currentRoom.SendMessage("EnemyKilled");
        Run(0.2f);
        Assert.True(player.cell.activeSelf);
    }

    [Fact] // Sector.TryFirstCore and ColorKeyCall play the Game scene's story calls
    public void StoryCallsPlayForTheFirstCoreAndTheLatestKey()
    {
        var player = Boot();
        var sector = GameObject.Find("Sector1").GetComponent<Sector>();
        player.cores.AddRange(new[] { "c1", "c2" });
        // With two cores TryFirstCore plays nothing; with exactly one it plays the first-core
        // call, whose first word is THAT.
        sector.TryFirstCore();
        Run(0.1f);
        Assert.False(player.dialogue.isPlaying);
        player.cores.RemoveAt(1);
        sector.TryFirstCore();
        Run(0.1f);
        Assert.Equal("THAT", Line(player.dialogue).text);
        player.keys.AddRange(new[] { "red", "blue" });
        // With two keys, ColorKeyCall plays the call for the latest key, which starts with
        // ANOTHER.
        sector.ColorKeyCall();
        Run(0.1f);
        Assert.Equal("ANOTHER", Line(player.dialogue).text);
    }
}
