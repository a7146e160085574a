using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One saved game, written whole as JSON by SaveManager. An empty currentRoom means a new game.
/// </summary>
[System.Serializable]
public class SaveData
{
    [System.Serializable]
    public class RoomState
    {
        public string uuid;
        public bool explored;
        public bool locked;
        public bool special;
    }

    // Where to continue: the room's uuid and the position passed to SaveManager.Save.
    public string currentRoom = string.Empty;
    public Vector3 position;
    public int sectorReached;

    // GameManager's session lists, and the push-block positions Pushable writes directly.
    public List<string> tombstones = new List<string>();
    public List<string> terminals = new List<string>();
    public List<string> captives = new List<string>();
    public Dictionary<string, int> gemSeals = new Dictionary<string, int>();
    public Dictionary<string, Vector2> pushBlocks = new Dictionary<string, Vector2>();

    // ColorPuzzle.Mode values, drawn once per new game.
    public int puzzleSolution1a;
    public int puzzleSolution1b;
    public int puzzleSolution2a;
    public int puzzleSolution2b;
    public int puzzleSolution2c;

    // The map: its rooms and the signal marker (-1, -1 when none).
    public List<RoomState> rooms = new List<RoomState>();
    public int signalX = -1;
    public int signalY = -1;

    // The player's stats and collections.
    public float health;
    public int hitPoints;
    public int ammo;
    public int ammoPoints;
    public int ult;
    public int gems;
    public int dataKeys;
    public List<string> keys = new List<string>();
    public List<string> seals = new List<string>();
    public List<string> cores = new List<string>();
    public List<string> weapons = new List<string>();
    public bool powerArmor;
    public bool powerBoots;
    public bool powerVisor;
    public bool powerBlaster;
    public float playTime;
}
