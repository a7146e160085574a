// The start: does the engine's part (build settings, the frame loop, a short scripted input through the
// Rewired stand-in) and prints, line by line, what the game's own scripts did. Lines starting with "> "
// are the scripted input; the others are read back from the game after each frame.
using System;
using System.Collections.Generic;
using System.IO;
using BayatGames.SaveGameFree;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays a scripted run of the game and prints what the game did. Main boots scene 0, then
/// alternates input sent through ReInput with Run, Hold and Until, which all advance time by
/// calling Frame at 60 frames per second. After each frame, Frame reads the player, room,
/// GameManager and save state. It prints changes through Say, which skips a line equal to the last
/// one under its topic, and Gone, which reports a destroyed object once. The said and watched
/// dictionaries keep their contents across frames.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // said and watched are static, so clearing them matters: a second Main run would otherwise
        // hold back lines already printed.
        StandIn.Reset();
        said.Clear();
        watched.Clear();
        StandIn.Echo = true; // the game's own log lines (Debug.Log) go to the console too
        string saves = Directory.CreateTempSubdirectory("room-game-example").FullName;
        StandIn.PersistentDataPath = saves;
        Scenes.Register();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
        SceneManager.LoadScene(0);
        Run(1);

        Console.WriteLine("> Submit on the title");
        // Submit is pressed at most six times, each press followed by 1.5 s of frames, and the
        // loop stops once the active scene is no longer "Title".
        for (int i = 0; i < 6 && SceneManager.GetActiveScene().name == "Title"; i++)
        {
            Hold("UISubmit", 0.1f);
            Run(1.5f);
        }
        // Until returns after its 10 s (600 frames) whether or not the condition came true.
        Until(() => GameManager.main != null && !GameManager.main.loadScreen.activeSelf);
        Console.WriteLine("boot finished, new game: " + GameManager.main.newGame);

        Console.WriteLine("> walk north out of the start corridor, through room A and the corridor to room B");
        ReInput.SetAxis("MoveY", 1);
        Until(() => Player.main.currentRoom?.uuid == "room-b" && Player.main.transform.position.z > 96);
        ReInput.SetAxis("MoveY", 0);
        Console.WriteLine("> shoot");
        Hold("Fire", 3);
        Console.WriteLine("> walk onto the data key, then the checkpoint");
        ReInput.SetAxis("MoveX", 1);
        Until(() => Player.main.dataKeys > 0);
        ReInput.SetAxis("MoveX", -1);
        Until(() => SaveGame.Exists(SaveManager.saveKey));
        ReInput.SetAxis("MoveX", 0);
        Run(1);
        Directory.Delete(saves, true);
    }

    static void Hold(string action, float seconds)
    {
        ReInput.Press(action);
        Run(seconds);
        ReInput.Release(action);
    }

    static void Run(float seconds)
    {
        // The frame count is seconds * 60, so Run(1.5f) gives 90 frames and Hold's 0.1 s gives 6.
        for (int i = 0; i < seconds * 60; i++)
            Frame();
    }

    static void Until(Func<bool> done, float seconds = 10)
    {
        // done is checked before each frame, so a condition that is already true runs no frame at
        // all.
        for (int i = 0; i < seconds * 60 && !done(); i++)
            Frame();
    }

    static readonly Dictionary<string, string> said = new Dictionary<string, string>();
    static readonly Dictionary<string, GameObject> watched = new Dictionary<string, GameObject>();

    // One frame, then what changed in the game's state.
    static void Frame()
    {
        StandIn.Frame();
        var player = Player.main;
        if (player == null)
            return;
        var room = player.currentRoom;
        if (room != null)
        {
            Say("room", "room entered: " + room.uuid);
            // The lock line goes under the room's own uuid, so a room only gets an unlock line
            // once it has been reported locked.
            if (room.locked || said.ContainsKey(room.uuid))
                Say(room.uuid, "room " + room.uuid + (room.locked ? " locked" : " unlocked"));
            if (room.doors.Count > 0)
                Say("doors", "doors of " + room.uuid + (room.doors.TrueForAll(d => d.open) ? " open" : " closed"));
        }
        if (GameManager.main.sectorReached > 0)
            Say("sector", "sector reached: " + GameManager.main.sectorReached + ", music " + player.music.GetComponent<AudioSource>().clip.name);
        Gone("Enemy", "enemy killed");
        Gone("Heart", "heart taken: health " + player.health);
        if (player.gems > 0)
            Say("gems", "gem taken: " + player.gems);
        if (player.dataKeys > 0)
            Say("keys", "data key taken: " + player.dataKeys);
        if (SaveGame.Exists(SaveManager.saveKey))
            Say("save", "save written: room " + SaveManager.currentGame.currentRoom + ", data keys " + SaveManager.currentGame.dataKeys);
    }

    static void Say(string topic, string line)
    {
        if (said.TryGetValue(topic, out var last) && last == line)
            return;
        said[topic] = line;
        Console.WriteLine(line);
    }

    // An object the game destroys: found once it is active, reported once it is gone.
    static void Gone(string name, string line)
    {
        // TryGetValue leaves go null when there is no entry yet.
        watched.TryGetValue(name, out var go);
        // No stored object (never found, or Find returned none) means searching again, while
        // Unity's overloaded == is true for a destroyed object.
        if (ReferenceEquals(go, null))
            watched[name] = GameObject.Find(name);
        else if (go == null)
        {
            Console.WriteLine(line);
            // Removing the entry lets a later object of the same name be found and reported again.
            watched.Remove(name);
        }
    }
}
