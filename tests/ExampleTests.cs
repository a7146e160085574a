/*
 * Runs the game's entry point with console output captured in a buffer, then checks that the
 * expected event lines appear in that text in the given order.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests : GameTest
{
    [Fact] // the start plays the game from the title; each step is read back from the game
    public void ExampleShowsWhatTheGameDid()
    {
        var output = new StringWriter();
        var console = Console.Out;
        bool echo = StandIn.Echo;
        Console.SetOut(output);
        // The finally block restores the console and echo flag even if Main throws, so later tests
        // do not write into this buffer.
        try { Program.Main(); }
        finally { Console.SetOut(console); StandIn.Echo = echo; }
        string text = output.ToString();
        int at = 0;
        foreach (var line in new[] { "scene loaded: Title", "scene loaded: Game", "scene loaded: Sector1", "room entered: room-a",
            "sector reached: 1, music sector1", "heart taken", "room entered: room-b", "room room-b locked",
            "doors of room-b closed", "room room-b unlocked", "enemy killed", "data key taken: 1", "save written: room room-b" })
        {
            // The search starts where the previous line was found, so lines out of order fail.
            at = text.IndexOf(line, at);
            Assert.True(at >= 0, line + " missing in:\n" + text);
        }
    }
}
