// Save layout for the tests: Sector5 with a teleporter pad in a room, and a push block and a one-off relic
// outside any room (so they stay awake and take messages).
using UnityEngine;

public static partial class Scenes
{
    public static void SaveSector()
    {
        var sector = EmptySector("Sector5");
        Room(sector, "room-pad", new Vector3(240, 0, 0), false);
        var pad = Obj("Pad");
        Box(pad, new Vector3(2, 4, 2), true);
        Entity(pad, sector, new Vector3(240, 1, 0), "pad");
        Add<Checkpoint>(pad, c => c.active = false);
        Add<Teleporter>(pad, t => t.destination = new Vector3(0, 1, 0));

        var block = Obj("Block");
        Add<Rigidbody>(block, r => r.isKinematic = true);
        Box(block, new Vector3(8, 8, 8), false);
        Add<AudioSource>(block);
        Entity(block, sector, new Vector3(240, 4, 64), "block");
        Add<Pushable>(block);

        var relic = Obj("Relic");
        Entity(relic, sector, new Vector3(260, 1, 64), "relic");
        Add<TombstoneProxy>(relic, t => t.uuid = "relic");
    }
}
