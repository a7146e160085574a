/*
 * Keeps a saved 15 x 15 grid of room records, stored row by row, and draws it into a grid of map
 * cells when the map opens. UpdateRoom writes a scene Room's state into the grid, and ApplyRooms
 * copies saved explored, locked and special flags back onto scene rooms. OnEnable freezes the
 * player and hides listed objects. It then shows collected seals, the sector title, the explored
 * percentage and each cell's state. OnDisable undoes the freeze and hiding. The ports container
 * must have a child for each map entry, in the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapManager : MonoBehaviour
{
    [System.Serializable]
    public class MapRoom
    {
        public string uuid;
        public bool explored;
        public bool locked;
        public bool special;
        public Sprite sprite;
        /// <summary>
        /// Grid coordinates; index = y * 15 + x.
        /// </summary>
        public Room.Location location;
        public Room.Shape shape;
        /// <summary>
        /// Never set by UpdateRoom, so new records carry false.
        /// </summary>
        public bool loaded;
    }

    public Transform ports;

    public RectTransform locationMarker;

    public RectTransform signalMarker;

    public Transform seals;
    public Transform seals2;

    public List<GameObject> hideObjects = new List<GameObject>();

    public RoomEntity mapCall;

    public Text sectorTitle;

    public Text percentExplored;

    public MapRoom[] map;
    /// <summary>
    /// (-1, -1) matches no cell, so the signal marker stays hidden until a real location is set.
    /// </summary>
    public Room.Location signal = new Room.Location(-1, -1);

    /// <summary>
    /// Linear search by uuid, returning the first match or null. An empty map is only logged and
    /// still returns null.
    /// </summary>
    public MapRoom GetRoom(string uuid)
    {
        if (map.Length == 0)
         {
             Debug.Log("Map not built");
         }

        foreach (MapRoom mapRoom in map)
        {
            if (mapRoom.uuid == uuid)
            {
                return mapRoom;
            }
        }
        return null;
    }

    public MapRoom GetRoom(int x, int y)
    {
        if (map.Length == 0)
         {
             Debug.Log("Map not built");
         }

        // Out-of-grid coordinates give null, which lets neighbour lookups at the edges skip
        // missing sides.
        if (x < 0 || x > 14 || y < 0 || y > 14)
        {
            return null;
        }
        // Example: (3, 2) gives index 2 * 15 + 3 = 33.
        int index = y * 15 + x;
        return map[index];
    }

    /// <summary>
    /// Returns the in-grid neighbours that the shape's exits point to, in the order north, east,
    /// west, south. The letters N, E, S and W in a shape name mark its exits. North is y - 1 and
    /// south is y + 1. The cell at (x, y) must be inside the grid.
    /// </summary>
    public List<MapRoom> GetAdjacentRooms(int x, int y)
    {
        List<MapRoom> rooms = new List<MapRoom>();
        MapRoom mapRoom = GetRoom(x, y);

        if (mapRoom.shape == Room.Shape.N || mapRoom.shape == Room.Shape.NE || mapRoom.shape == Room.Shape.NES || mapRoom.shape == Room.Shape.NESW || mapRoom.shape == Room.Shape.NS || mapRoom.shape == Room.Shape.SWN || mapRoom.shape == Room.Shape.WN || mapRoom.shape == Room.Shape.WNE)
        {
            MapRoom room = GetRoom(x, y - 1);
            if (room != null)
            {
                rooms.Add(room);
            }
        }
        if (mapRoom.shape == Room.Shape.E || mapRoom.shape == Room.Shape.NE || mapRoom.shape == Room.Shape.NES || mapRoom.shape == Room.Shape.NESW || mapRoom.shape == Room.Shape.ES || mapRoom.shape == Room.Shape.ESW || mapRoom.shape == Room.Shape.WE || mapRoom.shape == Room.Shape.WNE)
        {
            MapRoom room = GetRoom(x + 1, y);
            if (room != null)
            {
                rooms.Add(room);
            }
        }
        if (mapRoom.shape == Room.Shape.W || mapRoom.shape == Room.Shape.WN || mapRoom.shape == Room.Shape.WE || mapRoom.shape == Room.Shape.NESW || mapRoom.shape == Room.Shape.SW || mapRoom.shape == Room.Shape.SWN || mapRoom.shape == Room.Shape.ESW || mapRoom.shape == Room.Shape.WNE)
        {
            MapRoom room = GetRoom(x - 1, y);
            if (room != null)
            {
                rooms.Add(room);
            }
        }
        if (mapRoom.shape == Room.Shape.S || mapRoom.shape == Room.Shape.SW || mapRoom.shape == Room.Shape.SWN || mapRoom.shape == Room.Shape.NESW || mapRoom.shape == Room.Shape.NS || mapRoom.shape == Room.Shape.NES || mapRoom.shape == Room.Shape.ESW || mapRoom.shape == Room.Shape.ES)
        {
            MapRoom room = GetRoom(x, y + 1);
            if (room != null)
            {
                rooms.Add(room);
            }
        }

        return rooms;
    }

    void OnEnable()
    {
        Player.main.freeze = true;
        // Removes the entity that opened the map, if any.
        if (mapCall != null)
        {
            mapCall.TombstoneDestroy();
        }
        foreach (var item in hideObjects)
        {
            item.SetActive(false);
        }

        // Seals are shown by matching child names against the player's collected seals, in both
        // containers.
        foreach (Transform child in seals)
        {
            if (Player.main.seals.Contains(child.name))
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        foreach (Transform child in seals2)
        {
            if (Player.main.seals.Contains(child.name))
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
        signalMarker.gameObject.SetActive(false);

        // Example: a sector named "Upper Caves" shows as "UPPER" and "CAVES" on two lines.
        sectorTitle.text = Player.main.currentRoom.sector.name.ToUpper().Replace(" ", "\n");

        Room[] rooms = Player.main.currentRoom.sector.GetComponentsInChildren<Room>();
        int explored = 0;
        foreach (Room room in rooms)
        {
            if (room.explored)
            {
                explored++;
            }
        }
        // Counts scene Room components in the current sector, not map entries. For example, 7
        // explored of 20 gives 35%.
        int percent = Mathf.FloorToInt(((float)explored/rooms.Length)*100);

        percentExplored.text = string.Format("{0}% explored", percent);

        for (int i = 0; i < map.Length; i++)
        {
            MapRoom room = map[i];

            // Port i is drawn from map[i].
            MapPort port = ports.GetChild(i).GetComponent<MapPort>();

            if (room.explored)
            {
                port.SetRoom(room);
                if (Player.main.currentRoom.uuid == room.uuid)
                {
                    // Reparenting puts the marker inside the current room's cell, 4 units from its
                    // anchor.
                    locationMarker.transform.SetParent(port.transform);
                    locationMarker.anchoredPosition = new Vector2(4, 0);
                }
            }
            else
            {
                // An unexplored cell with an explored neighbour is drawn as nearby. Any other
                // unexplored cell keeps its port's existing look.
                bool isNearExplored = false;
                foreach (MapRoom adjacentRoom in GetAdjacentRooms(room.location.x, room.location.y))
                {
                    if (adjacentRoom.explored)
                    {
                        isNearExplored = true;
                    }
                }

                if (isNearExplored)
                {
                    port.SetNearby();
                }
            }

            if (signal.x == room.location.x && signal.y == room.location.y)
            {
                signalMarker.gameObject.SetActive(true);
                signalMarker.transform.SetParent(port.transform);
                signalMarker.anchoredPosition = new Vector2(4, 0);
            }
        }

        Player.main.PlaySound("open");
    }

    void OnDisable()
    {
        // Returns early without touching anything when Player.main is null.
        if (Player.main == null)
        {
            return;
        }
        Player.main.freeze = false;
        foreach (var item in hideObjects)
        {
            item.SetActive(true);
        }

        Player.main.PlaySound("close");
    }

    /// <summary>
    /// Pushes saved state onto every Room in the loaded scenes. Rooms whose uuid is not on the map
    /// are left unchanged.
    /// </summary>
    public void ApplyRooms()
    {
        Room[] rooms = FindObjectsOfType<Room>();
        foreach (Room room in rooms)
        {
            MapRoom mapRoom = GetRoom(room.uuid);
            if (mapRoom != null)
            {
                room.explored = mapRoom.explored;
                room.locked = mapRoom.locked;
                if (!mapRoom.special)
                {
                    // Clears the minimap icon of a room not saved as special.
                    room.minimapSpecial = null;
                }
            }
        }
    }

    /// <summary>
    /// Replaces the grid cell at the room's location with a fresh snapshot, so any earlier record
    /// there, including its loaded flag, is dropped.
    /// </summary>
    public void UpdateRoom(Room room)
    {
        MapRoom mapRoom = new MapRoom();
        mapRoom.uuid = room.uuid;
        mapRoom.locked = room.locked;
        mapRoom.explored = room.explored;
        mapRoom.location = room.location;
        mapRoom.shape = room.shape;
        if (room.minimapSpecial != null)
        {
            mapRoom.sprite = room.minimapSpecial;
            mapRoom.special = true;
        }
        else
        {
            mapRoom.sprite = null;
            mapRoom.special = false;
        }


        int index = room.location.y * 15 + room.location.x;

        map[index] = mapRoom;
    }
}
