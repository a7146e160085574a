/*
 * Models one room of a sector: it claims the sector's entities inside its collider bounds, wakes
 * and hides them as the player enters and leaves, and tracks the lock state that doors, kills and
 * switches change. The player's trigger entry sets Player.main.currentRoom, and OnRoomPreEnter,
 * OnRoomEnter and OnRoomExit fan out to entities by SendMessage. Lock and explored state is
 * mirrored into the record from Player.main.map.GetRoom(uuid), and LoadFromMap reads it back
 * before entry. Enemy kills and switch presses count toward enemiesNeeded and switchesNeeded, and
 * boss or core rooms finish through FinishBoss.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

public class Room : MonoBehaviour
{
    public List<Corridor> corridors = new List<Corridor>();
    public AudioClip music;
    public bool dark = false;
    public bool explored = false;
    public bool shop = false;
    public bool boss = false;
    public bool lava = false;
    public bool lastBoss = false;
    public bool cores = false;

    public string uuid;
    private Shape _shape = Shape.Unknown;
    /// <summary>
    /// Built from corridor directions on first read and then cached in _shape. A room with no
    /// corridors, or with all four, falls through to NESW; for example, corridors North and East
    /// give NE.
    /// </summary>
    public Shape shape {
        get {
            if (_shape == Shape.Unknown) {
                bool n = false;
                bool s = false;
                bool w = false;
                bool e = false;
                foreach (Corridor c in corridors) {
                    switch (c.direction) {
                        case Corridor.Direction.North:
                            n = true;
                            break;
                        case Corridor.Direction.South:
                            s = true;
                            break;
                        case Corridor.Direction.West:
                            w = true;
                            break;
                        case Corridor.Direction.East:
                            e = true;
                            break;
                    }
                }
                if (n && !s && !w && !e) {
                    _shape = Shape.N;
                } else if (s && !n && !w && !e) {
                    _shape = Shape.S;
                } else if (w && !n && !s && !e) {
                    _shape = Shape.W;
                } else if (e && !n && !s && !w) {
                    _shape = Shape.E;
                } else if (n && s && !w && !e) {
                    _shape = Shape.NS;
                } else if (w && e && !n && !s) {
                    _shape = Shape.WE;
                } else if (n && e && !s && !w) {
                    _shape = Shape.NE;
                } else if (e && s && !n && !w) {
                    _shape = Shape.ES;
                } else if (s && w && !n && !e) {
                    _shape = Shape.SW;
                } else if (w && n && !s && !e) {
                    _shape = Shape.WN;
                } else if (n && e && s && !w) {
                    _shape = Shape.NES;
                } else if (e && s && w && !n) {
                    _shape = Shape.ESW;
                } else if (s && w && n && !e) {
                    _shape = Shape.SWN;
                } else if (w && n && e && !s) {
                    _shape = Shape.WNE;
                } else {
                    _shape = Shape.NESW;
                }
            }
            return _shape;
        }
    }

    public enum Shape {
        Unknown = 0,
        N = 1,
        S = 2,
        W = 3,
        E = 4,
        NE = 5,
        ES = 6,
        SW = 7,
        WN = 8,
        NS = 9,
        WE = 10,
        NES = 11,
        ESW = 12,
        SWN = 13,
        WNE = 14,
        NESW = 15,
    }

    /// <summary>
    /// Starts true, so a room stays closed until Unlock runs or LoadFromMap reads an unlocked map
    /// record.
    /// </summary>
    public bool locked = true;
    public bool displayTitle = true;
    public Sprite minimapSpecial;
    public int enemiesNeeded;
    public int enemiesKilled;
    public int switchesNeeded;
    public int switchesUsed;
    public bool switchReleaseLock = false;
    public UnityEvent OnRoomEnterEvent;
    public UnityEvent OnRoomPreEnterEvent;
    public UnityEvent OnRoomExitEvent;
    public UnityEvent OnAllKilledEvent;
    public UnityEvent OnUnlockEvent;
    public float conveyerSpeed;
    public GameObject seal;
    public bool firstRoom;

    /// <summary>
    /// Scans direct children on every read for one named "Boss" and returns null if there is none;
    /// the alarm callback in OnRoomEnter reads it again when it fires.
    /// </summary>
    public GameObject bossObj
    {
        get
        {
            foreach(Transform child in transform)
            {
                if (child.name == "Boss")
                {
                    return child.gameObject;
                }
            }
            return null;
        }
    }

    private GameObject rewardObj
    {
        get
        {
            foreach(Transform child in transform)
            {
                if (child.name == "Reward")
                {
                    return child.gameObject;
                }
            }
            return null;
        }
    }

    public Sector sector;
    public Bounds bounds;
    public List<RoomEntity> entities = new List<RoomEntity>();
    /// <summary>
    /// Rebuilt on each read from the entities that carry a Door, skipping destroyed entries, so
    /// callers get a fresh list that reflects later additions.
    /// </summary>
    public List<Door> doors
    {
        get
        {
            List<Door> doors = new List<Door>();
            foreach (RoomEntity entity in entities)
            {
                if (entity == null)
                {
                    continue;
                }
                Door door = entity.GetComponent<Door>();
                if (door != null)
                {
                    doors.Add(door);
                }
            }
            return doors;
        }
    }

    public DialogueCall pendingCall;

    /// <summary>
    /// Returns early for rooms with a seal. Otherwise it sets the sector music, shows the sector
    /// title once per visit (never for the object named Sector1), and requires data keys only when
    /// the sector's terminal is online.
    /// </summary>
    void OnSectorEnter()
    {
        if (seal != null) {
            return;
        }
        Player.main.music.defaultMusic = sector.music;
        if (sector.introMusic != null) {
            Player.main.music.introMusic = sector.introMusic;
            Player.main.music.PlayDefaultWithIntro();
        } else {
            Player.main.music.PlayDefault();
        }
        if (displayTitle && sector.gameObject.name != "Sector1") {
            Player.main.typer.DisplayMessage(sector.name);
        }
        // Cleared here and set back in OnSectorExit, so the title appears again only after the
        // player leaves the sector.
        displayTitle = false;
        if (sector.terminal != null && sector.terminal.online) {
            Player.main.dataKeysNeeded = sector.dataKeysNeeded;
        } else {
            Player.main.dataKeysNeeded = 0;
        }
        sector.SendMessage("OnSectorEnter");
        Player.main.UpdateDataKeys();
    }

    /// <summary>
    /// With no map record for this uuid, the inspector values stay. Otherwise explored and locked
    /// come from the map, and a non-special record drops the minimap icon.
    /// </summary>
    void LoadFromMap()
    {
        MapManager.MapRoom r = Player.main.map.GetRoom(uuid);
        if (r != null)
        {
            explored = r.explored;
            locked = r.locked;
            if (!r.special)
            {
                minimapSpecial = null;
            }
        }
    }

    public void UnsetMusic()
    {
        music = null;
    }

    void OnSectorExit()
    {
        sector.SendMessage("OnSectorExit");
        displayTitle = true;
    }

    /// <summary>
    /// Searches every Corridor in the scene and keeps those whose nearest Room ancestor is this
    /// one, so corridors nested under another room are excluded. Call it before the first read of
    /// shape, which caches its result.
    /// </summary>
    public void LinkCorridors()
    {
        corridors.Clear();
        foreach (Corridor corridor in FindObjectsOfType<Corridor>())
        {
            Room r = corridor.GetComponentInParent<Room>();
            if (r == this)
            {
                corridor.room = r;
                corridors.Add(corridor);
            }
        }
    }

    [System.Serializable]
    public class Location
    {
        public int x;
        public int y;
        public Location(int x = 0, int y = 0)
        {
            this.x = x;
            this.y = y;
        }
    }

    /// <summary>
    /// Converts world position to a grid cell: x steps of 120 are mirrored and z steps of 104 are
    /// not, and both are offset by 7. For example, position (-240, 0, 208) gives (9, 9).
    /// </summary>
    public Location location
    {
        get
        {
            return new Location(
                 -Mathf.RoundToInt(transform.position.x / 120f) + 7,
                  Mathf.RoundToInt(transform.position.z / 104f) + 7
            );
        }
    }

    /// <summary>
    /// For example, sector index 2 at location (9, 9) yields "s2x9y9"; location is recomputed on
    /// each read.
    /// </summary>
    public string id
    {
        get
        {
            return string.Format("s{0}x{1}y{2}", sector.index, location.x, location.y);
        }
    }

    /// <summary>
    /// Registers with the enclosing Sector and caches the world-space collider bounds that Start
    /// uses to claim entities.
    /// </summary>
    void Awake()
    {
        sector = GetComponentInParent<Sector>();
        sector.rooms.Add(this);
        bounds = GetComponent<BoxCollider>().bounds;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Relies on sector.entities having been filled by RoomEntity.Awake, and skips entities
        // that are already inactive. Claimed entities are hidden unless stayActive and get this
        // room as their owner.
        foreach (RoomEntity entity in sector.entities)
        {
            if (entity == null || !entity.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (bounds.Contains(entity.transform.position))
            {
                entities.Add(entity);
                if (!entity.stayActive)
                {
                    entity.gameObject.SetActive(false);
                }
                entity.room = this;
            }
        }
    }

    /// <summary>
    /// Sends OnDeath to every live entity; entities without a receiver ignore it.
    /// </summary>
    public void KillAll()
    {
        for (int i = 0; i < entities.Count; i++)
        {
            if (entities[i] != null)
            {
                entities[i].SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Only shops can report upgrades; returns true at the first ammo or health upgrade found.
    /// </summary>
    public bool HasUpgrades()
    {
        if (!shop)
        {
            return false;
        }
        foreach (RoomEntity entity in entities)
        {
            if (entity == null)
            {
                continue;
            }
            AmmoUpgrade a = entity.GetComponent<AmmoUpgrade>();
            if (a != null)
            {
                return true;
            }
            HealthUpgrade h = entity.GetComponent<HealthUpgrade>();
            if (h != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// In a shop, picking any upgrade removes every other listed upgrade: each is tombstoned, which
    /// RoomEntity records by uuid, and then destroyed.
    /// </summary>
    void OnUpgradePickup()
    {
        if (shop)
        {
            foreach (RoomEntity entity in entities)
            {
                if (entity == null)
                {
                    continue;
                }
                AmmoUpgrade a = entity.GetComponent<AmmoUpgrade>();
                if (a != null)
                {
                    a.gameObject.SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
                    Destroy(a.gameObject);
                    continue;
                }
                HealthUpgrade h = entity.GetComponent<HealthUpgrade>();
                if (h != null)
                {
                    h.gameObject.SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
                    Destroy(h.gameObject);
                    continue;
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position.WithY(50f), "GARVEVO.png", true);
    }

    /// <summary>
    /// Iterates a copy of entities so that OnBreak can change the list without disturbing the loop.
    /// </summary>
    public void BreakCrates()
    {
        foreach (RoomEntity entity in entities.ToArray())
        {
            if (entity == null)
            {
                continue;
            }
            Crate crate = entity.GetComponent<Crate>();
            if (crate != null)
            {
                crate.OnBreak();
            }
        }
    }

    /// <summary>
    /// Lets events call any method name on all live entities of the room.
    /// </summary>
    public void EntityBroadcast(string methodName)
    {
        foreach (RoomEntity entity in entities)
        {
            if (entity == null)
            {
                continue;
            }
            entity.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Flips darkness relative to the overlay's current state and stores the result in dark, so
    /// OnRoomPreEnter restores the same setting on later visits.
    /// </summary>
    public void ToggleDarkness()
    {
        dark = !Player.main.darkness.activeInHierarchy;
        Player.main.SetDarkness(dark);
    }

    /// <summary>
    /// Runs after OnRoomPreEnter has loaded map state. It closes the doors or opens unlock-flagged
    /// ones, marks the room explored, wakes late entities, and starts boss or room music.
    /// </summary>
    void OnRoomEnter()
    {
        if (locked)
        {
            foreach (Door d in doors)
            {
                if (d.open)
                {
                    d.Close();
                }
            }
        }
        // The first room drops its own music unless it is sealed, so the music block below falls
        // back to the default track.
        if (firstRoom && seal == null) {
            UnsetMusic();
        }
        explored = true;
        // Any dialogue queued for the room is dropped on entry.
        pendingCall = null;
        try
        {
            Player.main.map.GetRoom(uuid).explored = true;
            Player.main.UpdateMinimap();
            // If we reached the signal, remove it
            if (location.x == Player.main.map.signal.x && location.y == Player.main.map.signal.y)
            {
                Player.main.map.signal = new Location(-1, -1);
            }
        }
        catch
        {
            // Indices out of bounds, we're on a test scene
        }
        // Fires OnUnlockEvent on every entry into an unlocked room, not only when Unlock runs.
        if (!locked)
        {
            foreach (Door d in doors)
            {
                if (!d.open && d.openOnRoomUnlock)
                {
                    d.Open();
                }
            }
            OnUnlockEvent.Invoke();
        }
        OnRoomEnterEvent.Invoke();
        SendMessage("OnRoomEnterSelf", SendMessageOptions.DontRequireReceiver);
        foreach (RoomEntity entity in entities)
        {
            if (entity == null)
            {
                continue;
            }
            // Entities not woken early and not left to manual control become active now; every
            // live entity receives OnRoomEnter either way.
            if (!entity.earlyActive && !entity.manualActive)
            {
                entity.gameObject.SetActive(true);
            }
            entity.gameObject.SendMessage("OnRoomEnter", SendMessageOptions.DontRequireReceiver);
        }
        // The boss sequence starts only while the room is still locked and a child named Boss
        // exists. After the alarm, the boss is activated, started, and bound to this room.
        if (boss && locked && bossObj != null)
        {
            Player.main.StopRing();
            Player.main.music.StopMusic();
            Player.main.typer.DisplayMessage("Warning! Enemy approaching!");
            AnalyticsEvent.Custom(sector.gameObject.name + "_Boss");
            Player.main.Alarm(5, () => {
                Player.main.music.PlaySpecial(music);
                bossObj.SetActive(true);
                bossObj.SendMessage("StartBoss");
                bossObj.GetComponent<RoomEntity>().room = this;
            });
        }
        if (cores && !locked) {
            Player.main.music.StopMusic();
        }
        // Boss rooms leave music to the alarm callback. Elsewhere a room track starts unless a
        // special track is playing, and a room without music returns to the default.
        if (!boss) {
            if (music != null && !Player.main.music.specialPlaying) {
                Player.main.music.PlaySpecial(music);
            } else if (music == null && Player.main.music.specialPlaying) {
                Player.main.music.PlayDefault();
            }
        }
    }

    /// <summary>
    /// Loads map state, wakes early entities that are still inactive, and applies the sector's
    /// weather effects and render settings before OnRoomEnter.
    /// </summary>
    void OnRoomPreEnter()
    {
        OnRoomPreEnterEvent.Invoke();
        LoadFromMap();
        foreach (RoomEntity entity in entities)
        {
            // Entities that are already active, such as stayActive ones, are skipped and receive
            // no OnRoomPreEnter.
            if (entity == null || entity.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (entity.earlyActive && !entity.manualActive)
            {
                entity.gameObject.SetActive(true);
            }
            entity.gameObject.SendMessage("OnRoomPreEnter", SendMessageOptions.DontRequireReceiver);
        }
        Player.main.SetDarkness(dark);
        // Snow and Sandstorm effects are placed at the room centre. Heatwave and the default
        // branch turn the other effects off, and Heatwave passes lava to the post effects.
        if (sector.weather == Sector.Weather.Snow)
        {
            Player.main.snow.SetActive(true);
            Player.main.snow.transform.position = transform.position;
        } else if (sector.weather == Sector.Weather.Sandstorm) {
            Player.main.sandstorm.SetActive(true);
            Player.main.sandstorm.transform.position = transform.position;
        } else if (sector.weather == Sector.Weather.Heatwave) {
            Player.main.water.SetActive(false);
            Player.main.snow.SetActive(false);
            Player.main.bubbles.SetActive(false);
            Player.main.sandstorm.SetActive(false);
            Player.main.posteffects.SetUnderwater(false);
            Player.main.posteffects.SetHeatwave(true, lava);
        } else if (sector.weather == Sector.Weather.Underwater) {
            Player.main.posteffects.SetUnderwater(true);
            Player.main.water.SetActive(true);
            Player.main.bubbles.SetActive(true);
            Player.main.bubbles.transform.position = transform.position;
        }
        else
        {
            Player.main.water.SetActive(false);
            Player.main.snow.SetActive(false);
            Player.main.bubbles.SetActive(false);
            Player.main.sandstorm.SetActive(false);
            Player.main.posteffects.SetHeatwave(false, false);
            Player.main.posteffects.SetUnderwater(false);
        }
        // Only a RenderSettingsState on the sector object itself is enabled here.
        RenderSettingsState r = sector.GetComponent<RenderSettingsState>();
        if (r)
        {
            r.enabled = true;
        }
    }

    /// <summary>
    /// Entities hear OnRoomExit before being hidden, and stayActive ones keep running. Active
    /// darkness is switched off and the corridors' visibility is blocked.
    /// </summary>
    void OnRoomExit()
    {
        foreach (RoomEntity entity in entities)
        {
            if (entity == null)
            {
                continue;
            }
            entity.gameObject.SendMessage("OnRoomExit", SendMessageOptions.DontRequireReceiver);
            if (!entity.stayActive)
            {
                entity.gameObject.SetActive(false);
            }
        }
        OnRoomExitEvent.Invoke();

        if (Player.main.darkness.activeInHierarchy)
        {
            Player.main.SetDarkness(false);
            foreach (Corridor c in corridors)
            {
                c.BlockVisibility();
            }
        }
    }

    /// <summary>
    /// Boss and core rooms kill the remaining entities, play the victory cues and allow
    /// checkpoints. If a child named Reward exists, it is shown instead of unlocking, so the room
    /// stays locked. Other rooms simply unlock.
    /// </summary>
    public void FinishBoss()
    {
        if (boss || cores)
        {
            KillAll();
            Player.main.Flash(0.1f, 4);
            Player.main.music.StopMusic();
            Player.main.PlaySound("victory");
            Player.main.checkpointable = true;
            if (rewardObj != null)
            {
                // A player within 8 units of the reward is moved 8 units back along their own
                // facing before it appears.
                if (Vector3.Distance(rewardObj.transform.position, Player.main.transform.position) < 8)
                {
                    Player.main.transform.Translate(0, 0, -8, Space.Self);
                }
                rewardObj.SetActive(true);
            }
            else
            {
                Unlock();
            }
            return;
        }
        Unlock();
    }

    /// <summary>
    /// A second call returns at once. Otherwise it clears the lock here and in the map record,
    /// fires OnUnlockEvent and opens the doors flagged openOnRoomUnlock.
    /// </summary>
    public void Unlock()
    {
        if (!locked)
        {
            return;
        }
        locked = false;
        var room = Player.main.map.GetRoom(uuid);
        if (room != null)
        {
            room.locked = false;
        }
        OnUnlockEvent.Invoke();
        foreach (Door d in doors)
        {
            if (!d.open && d.openOnRoomUnlock)
            {
                d.Open();
            }
        }
    }

    /// <summary>
    /// Schedules CheckAllKilled 0.1 s later for every kill. The counter only runs when
    /// enemiesNeeded is non-zero: with 3 needed, the third kill unlocks the room, and later kills
    /// reach Unlock, which returns early.
    /// </summary>
    void EnemyKilled()
    {
        Invoke("CheckAllKilled", 0.1f);
        if (enemiesNeeded == 0)
        {
            return;
        }
        enemiesKilled++;
        if (enemiesKilled >= enemiesNeeded)
        {
            Unlock();
        }
    }

    /// <summary>
    /// Fires OnAllKilledEvent, then the pending dialogue, once no entity tagged Enemy remains in
    /// the list.
    /// </summary>
    void CheckAllKilled()
    {
        if (EnemyCount() == 0)
        {
            OnAllKilledEvent.Invoke();
            if (pendingCall != null)
            {
                pendingCall.Call();
            }
        }
    }

    /// <summary>
    /// Counts live list members tagged Enemy, whether they are active or not.
    /// </summary>
    public int EnemyCount()
    {
        int result = 0;
        foreach (RoomEntity entity in entities)
        {
            if (entity == null)
            {
                continue;
            }
            if (entity.tag == "Enemy")
            {
                result += 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Without switchReleaseLock, a completed set stays complete: with 2 needed and 2 used, a
    /// release leaves the count at 2. With it, any release relocks the room and drops the count,
    /// for example to 1, so the next press unlocks again.
    /// </summary>
    void SwitchReleased()
    {
        if (switchesNeeded == 0)
        {
            return;
        }
        if (!switchReleaseLock && switchesUsed == switchesNeeded)
        {
            return;
        }
        if (switchReleaseLock)
        {
            Lock();
        }
        switchesUsed--;
    }

    /// <summary>
    /// Unlocks exactly when the count reaches switchesNeeded.
    /// </summary>
    void SwitchPressed()
    {
        if (switchesNeeded == 0)
        {
            return;
        }
        switchesUsed++;
        if (switchesUsed == switchesNeeded)
        {
            Unlock();
        }
    }

    /// <summary>
    /// Mirrors the lock into the map record and closes every door, not only the unlock-flagged
    /// ones.
    /// </summary>
    void Lock()
    {
        locked = true;
        var room = Player.main.map.GetRoom(uuid);
        if (room != null)
        {
            room.locked = true;
        }
        foreach (Door d in doors)
        {
            d.Close();
        }
    }

    /// <summary>
    /// Only the player's collider counts. The room being left is pushed onto roomHistory before
    /// this room becomes current, and Respawner reads that history.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject != Player.main.gameObject)
        {
            return;
        }
        if (Player.main.currentRoom != null)
        {
            Player.main.roomHistory.Add(Player.main.currentRoom.uuid);
        }
        Player.main.currentRoom = this;
    }

    void OnTriggerExit(Collider col)
    {
    }
}
