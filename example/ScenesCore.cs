// The core tests' layout: a yard added around the player in a booted game's room A.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Around the player at (0,1,0): a wall at x 10, lava (a floor hazard at a quarter speed) from x -7 to -21,
    /// and a call that rings on demand.</summary>
    public static void Yard()
    {
        Box(Obj("Wall", null, new Vector3(10, 1, 0)), new Vector3(1, 10, 40), false);
        var lava = Obj("Lava", null, new Vector3(-14, 0, 0));
        Box(lava, new Vector3(14, 4, 40), true);
        Add<FloorHazard>(lava, h => h.speedClamp = 0.25f);
        Add<DialogueCall>(Obj("Call"), c => { c.primaryScript = Script("ship\nPilot, come in."); c.repeat = true; });
    }

    /// <summary>A heart as an enemy drops it: it hops, lands at height 0 and waits to be attracted.</summary>
    public static Heart DropHeart(Vector3 pos)
    {
        var go = Obj("Heart", null, pos);
        Add<SphereCollider>(go, s => s.isTrigger = true);
        Add<Rigidbody>(go, r => r.isKinematic = true);
        Add<Droppable>(go);
        return Add<Heart>(go);
    }
}
