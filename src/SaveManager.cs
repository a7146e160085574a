using System.Collections.Generic;
using UnityEngine;
using BayatGames.SaveGameFree;

/// <summary>
/// Keeps the current game in memory and on disk under one key. GameManager.Start runs Load once
/// the sectors are loaded and FinishLoad once every sector scene is in place.
/// </summary>
public static class SaveManager
{
    public const string saveKey = "Game.Save";

    public static SaveData currentGame;

    /// <summary>
    /// Reads the save, or starts a new game (empty currentRoom, fresh puzzle colours) when there is
    /// none.
    /// </summary>
    public static void Load()
    {
        currentGame = SaveGame.Exists(saveKey) ? SaveGame.Load<SaveData>(saveKey) : null;
        if (currentGame == null)
        {
            currentGame = NewGame();
        }
    }

    static SaveData NewGame()
    {
        SaveData save = new SaveData();
        // Inside and outside differ; the three colours of the second puzzle all differ.
        ColorPuzzle.Mode inside = ColorPuzzle.RandomMode();
        ColorPuzzle.Mode outside = ColorPuzzle.RandomMode(inside);
        ColorPuzzle.Mode middle = ColorPuzzle.RandomMode();
        ColorPuzzle.Mode topLeft = ColorPuzzle.RandomMode(middle);
        ColorPuzzle.Mode topRight = ColorPuzzle.RandomMode(middle, topLeft);
        save.puzzleSolution1a = (int)inside;
        save.puzzleSolution1b = (int)outside;
        save.puzzleSolution2a = (int)middle;
        save.puzzleSolution2b = (int)topLeft;
        save.puzzleSolution2c = (int)topRight;
        return save;
    }

    /// <summary>
    /// Hands the loaded game to GameManager, the sectors' entities, the map and the player. On a
    /// continued game the player gets its stats back and is teleported to the saved position.
    /// </summary>
    public static void FinishLoad()
    {
        SaveData save = currentGame;
        bool continued = !string.IsNullOrEmpty(save.currentRoom);

        GameManager gm = GameManager.main;
        gm.sectorReached = save.sectorReached;
        Refill(gm.tombstones, save.tombstones);
        Refill(gm.terminals, save.terminals);
        Refill(gm.captives, save.captives);
        gm.gemSeals = new Dictionary<string, int>(save.gemSeals);

        Player player = Player.main;
        if (continued)
        {
            LoadPlayer(player, save);
            LoadMap(player.map, save);
        }

        Sector[] sectors = Object.FindObjectsOfType<Sector>();
        foreach (Sector sector in sectors)
        {
            foreach (RoomEntity entity in sector.entities)
            {
                if (entity != null && !string.IsNullOrEmpty(entity.uuid))
                {
                    LoadEntity(entity, save);
                }
            }
        }
        // Rooms and still-active entities get OnActivation (puzzles take their colours). Room.Start
        // has already switched most entities off, and messages skip inactive objects, so
        // LoadEntity handles tombstones and captives itself.
        foreach (Sector sector in sectors)
        {
            sector.SendMessage("OnActivation");
        }

        if (continued)
        {
            player.Teleport(save.position);
            Room room = FindRoom(save.currentRoom);
            if (room != null && room.sector != null && room.sector.OnContinueStart != null)
            {
                room.sector.OnContinueStart.Invoke();
            }
        }
    }

    static void Refill(List<string> list, List<string> saved)
    {
        list.Clear();
        list.AddRange(saved);
    }

    static void LoadPlayer(Player player, SaveData save)
    {
        player.health = save.health;
        player.hitPoints = save.hitPoints;
        player.ammo = save.ammo;
        player.ammoPoints = save.ammoPoints;
        player.ult = save.ult;
        player.gems = save.gems;
        player.dataKeys = save.dataKeys;
        player.keys = new List<string>(save.keys);
        player.seals = new List<string>(save.seals);
        player.cores = new List<string>(save.cores);
        player.powerArmor = save.powerArmor;
        player.powerBoots = save.powerBoots;
        player.powerVisor = save.powerVisor;
        player.powerBlaster = save.powerBlaster;
        player.playTime = save.playTime;
        foreach (string weapon in save.weapons)
        {
            player.weapons.FoundWeapon(weapon, false);
        }
    }

    static void LoadMap(MapManager map, SaveData save)
    {
        foreach (SaveData.RoomState state in save.rooms)
        {
            MapManager.MapRoom mapRoom = map.GetRoom(state.uuid);
            if (mapRoom == null)
            {
                continue;
            }
            mapRoom.explored = state.explored;
            mapRoom.locked = state.locked;
            mapRoom.special = state.special;
            if (!state.special)
            {
                mapRoom.sprite = null;
            }
        }
        map.signal = new Room.Location(save.signalX, save.signalY);
        map.ApplyRooms();
    }

    static void LoadEntity(RoomEntity entity, SaveData save)
    {
        foreach (TombstoneProxy proxy in entity.GetComponents<TombstoneProxy>())
        {
            if (!string.IsNullOrEmpty(proxy.uuid) && save.tombstones.Contains(proxy.uuid))
            {
                Object.Destroy(proxy.gameObject);
                return;
            }
        }
        Captive captive = entity.GetComponent<Captive>();
        if (captive != null && save.captives.Contains(entity.uuid))
        {
            captive.afterTalk = true;
        }
        // Pushable.Awake does the same for sectors loaded after Load; x and z only.
        Vector2 block;
        if (entity.GetComponent<Pushable>() != null && save.pushBlocks.TryGetValue(entity.uuid, out block))
        {
            entity.transform.position = new Vector3(block.x, entity.transform.position.y, block.y);
        }
        int gemsTaken;
        GemSeal gemSeal = entity.GetComponent<GemSeal>();
        if (gemSeal != null && save.gemSeals.TryGetValue(entity.uuid, out gemsTaken))
        {
            gemSeal.gemsTaken = gemsTaken;
        }
        // A used terminal stays offline with its screen gone, as Terminal.Grant leaves it.
        Terminal terminal = entity.GetComponent<Terminal>();
        if (terminal != null && save.terminals.Contains(entity.uuid))
        {
            terminal.online = false;
            if (terminal.screen != null)
            {
                Object.Destroy(terminal.screen);
            }
        }
    }

    static Room FindRoom(string uuid)
    {
        foreach (Room room in Object.FindObjectsOfType<Room>())
        {
            if (room.uuid == uuid)
            {
                return room;
            }
        }
        return null;
    }

    /// <summary>
    /// Writes the whole game: the player's room and stats, the given position to continue from,
    /// GameManager's lists and the map.
    /// </summary>
    public static void Save(Vector3 position)
    {
        SaveData save = currentGame;
        Player player = Player.main;

        save.position = position;
        save.currentRoom = player.currentRoom != null ? player.currentRoom.uuid : string.Empty;

        GameManager gm = GameManager.main;
        save.sectorReached = gm.sectorReached;
        save.tombstones = new List<string>(gm.tombstones);
        save.terminals = new List<string>(gm.terminals);
        save.captives = new List<string>(gm.captives);
        save.gemSeals = new Dictionary<string, int>(gm.gemSeals);

        save.health = player.health;
        save.hitPoints = player.hitPoints;
        save.ammo = player.ammo;
        save.ammoPoints = player.ammoPoints;
        save.ult = player.ult;
        save.gems = player.gems;
        save.dataKeys = player.dataKeys;
        save.keys = new List<string>(player.keys);
        save.seals = new List<string>(player.seals);
        save.cores = new List<string>(player.cores);
        save.powerArmor = player.powerArmor;
        save.powerBoots = player.powerBoots;
        save.powerVisor = player.powerVisor;
        save.powerBlaster = player.powerBlaster;
        save.playTime = player.playTime;
        save.weapons.Clear();
        // Special guns only: they were picked up and FoundWeapon replays the pickup on load.
        foreach (Gun gun in player.weapons.foundGuns)
        {
            if (gun.special)
            {
                save.weapons.Add(gun.name);
            }
        }

        MapManager map = player.map;
        if (map != null && map.map != null)
        {
            save.rooms.Clear();
            foreach (MapManager.MapRoom mapRoom in map.map)
            {
                if (mapRoom == null || string.IsNullOrEmpty(mapRoom.uuid))
                {
                    continue;
                }
                SaveData.RoomState state = new SaveData.RoomState();
                state.uuid = mapRoom.uuid;
                state.explored = mapRoom.explored;
                state.locked = mapRoom.locked;
                state.special = mapRoom.special;
                save.rooms.Add(state);
            }
            save.signalX = map.signal.x;
            save.signalY = map.signal.y;
        }

        SaveGame.Save<SaveData>(saveKey, save);
    }

    /// <summary>
    /// Deletes the save; the next Load starts a new game.
    /// </summary>
    public static void ResetSave()
    {
        SaveGame.Delete(saveKey);
        currentGame = null;
    }
}
