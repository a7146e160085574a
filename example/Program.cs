// The start: does the engine's part (build settings, the frame loop, a short scripted input through the
// Rewired stand-in) and prints, line by line, what the game's own scripts did.
using System;
using System.IO;
using BayatGames.SaveGameFree;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    static Room room;
    static bool locked;
    static int gems, keys;
    static GameObject enemy, heart;

    public static void Main()
    {
        StandIn.Reset();
        StandIn.Echo = true;
        StandIn.PersistentDataPath = Path.Combine(Path.GetTempPath(), "room-game-example");
        Directory.CreateDirectory(StandIn.PersistentDataPath);
        SaveGame.Delete("Game.Save");
        Scenes.Register();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
        SceneManager.LoadScene(0);
        Run(1);
        Console.WriteLine("title: press Submit");
        for (int i = 0; i < 6 && SceneManager.GetActiveScene().name == "Title"; i++)
        {
            Tap("UISubmit");
            Run(1.5f);
        }
        Until(() => GameManager.main != null && !GameManager.main.loadScreen.activeSelf, 10);
        Console.WriteLine("boot finished, new game: " + GameManager.main.newGame);

        Console.WriteLine("walk north through the corridor");
        ReInput.SetAxis("MoveY", 1);
        Until(() => Player.main.currentRoom != null && Player.main.currentRoom.uuid == "room-b" && Player.main.transform.position.z > 96, 10);
        ReInput.SetAxis("MoveY", 0);
        Console.WriteLine("shoot");
        ReInput.Press("Fire");
        Until(() => !room.locked, 5);
        ReInput.Release("Fire");
        Run(1);
        Console.WriteLine("walk onto the data key, then the checkpoint");
        ReInput.SetAxis("MoveX", 1);
        Until(() => Player.main.dataKeys > 0, 5);
        ReInput.SetAxis("MoveX", -1);
        Until(() => SaveGame.Exists("Game.Save"), 5);
        ReInput.SetAxis("MoveX", 0);
        Run(1);
        if (SaveGame.Exists("Game.Save"))
            Console.WriteLine("save written: room " + SaveManager.currentGame.currentRoom + ", data keys " + SaveManager.currentGame.dataKeys);
    }

    static void Until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            StandIn.Frame();
            Report();
        }
    }

    static void Tap(string action)
    {
        ReInput.Press(action);
        Run(0.1f);
        ReInput.Release(action);
    }

    static void Run(float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            StandIn.Frame();
            Report();
        }
    }

    // What changed in the game this frame, read back from its own state.
    static void Report()
    {
        var p = Player.main;
        if (p == null)
            return;
        if (p.currentRoom != room && p.currentRoom != null)
        {
            room = p.currentRoom;
            locked = room.locked;
            Console.WriteLine("room entered: " + room.uuid + (room.locked ? " (locked)" : ""));
        }
        if (room != null && room.locked != locked)
        {
            locked = room.locked;
            Console.WriteLine("room " + room.uuid + (locked ? " locked" : " unlocked"));
        }
        if (ReferenceEquals(enemy, null))
            enemy = GameObject.Find("Enemy");
        else if (enemy == null)
        {
            Console.WriteLine("enemy killed");
            enemy = GameObject.Find("Enemy");
        }
        if (ReferenceEquals(heart, null))
            heart = GameObject.Find("Heart");
        else if (heart == null)
        {
            Console.WriteLine("heart taken: health " + p.health + " of " + p.hitPoints);
            heart = GameObject.Find("Heart");
        }
        if (p.gems > gems)
            Console.WriteLine("gem taken: gems " + p.gems);
        if (p.dataKeys > keys)
            Console.WriteLine("data key taken: " + p.dataKeys);
        gems = p.gems;
        keys = p.dataKeys;
    }
}
