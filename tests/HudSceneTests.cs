using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

/// <summary>The Game scene holds what the scripts look up on the player, its weapons and its HUD.</summary>
public class HudSceneTests : GameTest
{
    static Player Start()
    {
        var p = Boot();
        Run(0.2f); // past the gun's hold delay
        return p;
    }

    [Fact] // the blaster's shot is on the Bullets layer, so it lights a torch
    public void TheBlastersShotLightsATorch()
    {
        Start();
        var go = InRoom("Torch", new Vector3(0, 6, 15), new Vector3(2, 2, 2));
        Child<ParticleSystem>("Fire", go.transform);
        var torch = Add<Torch>(go);
        Tap("Fire");
        Assert.True(StandIn.RunUntil(() => torch.on, 1));
    }

    [Fact] // the ship's shot is on the Bullets layer, so it fells a space tree
    public void TheShipsShotFellsASpaceTree()
    {
        Boot();
        GameManager.main.StartMinigame(win => { });
        Assert.True(StandIn.RunUntil(() => Object.FindObjectOfType<Ship>() != null, 2));
        var tree = Obj("Tree", Object.FindObjectOfType<Ship>().transform.parent, new Vector3(0, 1000, 20));
        Box(tree, new Vector3(6, 6, 2), false);
        Add<SpaceTree>(tree, t => t.explosion = Prefab("Boom", g => { }));
        ReInput.Press("Fire");
        Assert.True(StandIn.RunUntil(() => tree == null, 2));
    }

    [Fact] // the blaster is the primary, no special: toggling before owning one keeps it firing, cycling skips it; the icon shows once one is found
    public void TheBlasterIsNoSpecial()
    {
        var p = Start();
        Tap("ToggleSpecial");
        Tap("Fire");
        Assert.NotNull(Object.FindObjectOfType<Bullet>());
        Assert.False(p.weapons.hud.gameObject.activeSelf);
        var spread = SpecialGun("Spread");
        p.weapons.FoundWeapon("Spread");
        Tap("SpecialRight");
        Assert.Same(spread, p.weapons.gun);
        Assert.True(p.weapons.hud.gameObject.activeSelf);
    }

    [Fact] // a line by the shopkeeper shows its name and portrait
    public void TheShopkeepersLineShowsItsNameAndPortrait()
    {
        var d = Boot().dialogue.transform;
        ItemTests.Shopkeeper().Intro();
        Run(0.5f);
        Assert.Equal("SHOPKEEPER", d.Find("Name").GetComponent<Text>().text);
        Assert.Equal("shopkeeper", d.Find("Left").GetComponent<Image>().sprite.name);
    }

    [Fact] // at 128 ammo points the strip shows the fourth bars, full
    public void TheFourthAmmoLevelHasItsBars()
    {
        var p = Boot();
        p.ammoPoints = p.ammo = 128;
        StandIn.Frame();
        var mask = p.weapons.ammoMeter.transform.Find("AmmoMask");
        Assert.Equal("bars3", mask.Find("Bars").GetComponent<Image>().sprite.name);
        Assert.Equal(9 * 0.999f, mask.GetComponent<RectTransform>().sizeDelta.x, 3);
    }

    [Fact] // an explored room shows its corridors on the minimap and the map, its neighbour as nearby; a container whose key is held blinks there and on the map
    public void MinimapAndMapShowTheRoomAndBlinkTheOpenableContainer()
    {
        var p = Boot();
        var a = p.currentRoom;
        a.minimapSpecial = Art("containerred");
        p.map.UpdateRoom(a);
        p.keys.Add("red");
        a.SendMessage("OnRoomEnter");
        Tap("Map");
        int i = a.location.y * 15 + a.location.x;
        var icons = new[] { p.minimap, p.map.ports }.Select(ports => ports.GetChild(i).Find("Special").GetComponent<Image>()).ToArray();
        Assert.All(icons, icon => Assert.True(icon.gameObject.activeSelf && icon.GetComponent<ImageBlinker>().enabled));
        Assert.All(icons, icon => Assert.Equal("NS", icon.transform.parent.Find("Shape").GetComponent<Image>().sprite.name));
        Assert.Equal("nearby", p.map.ports.GetChild(i + 15).Find("Shape").GetComponent<Image>().sprite.name); // room B, south of A
        bool blinked = false;
        for (int f = 0; f < 30; f++, StandIn.Frame())
            blinked |= icons.All(icon => !icon.enabled);
        Assert.True(blinked);
    }

    [Fact] // the ult's kill wave breaks a crate in the room
    public void TheUltsWaveBreaksACrate()
    {
        var p = Boot();
        var crate = Add<Crate>(InRoom("Crate", new Vector3(15, 1, 15), Vector3.one), c => c.piecesPrefab = Prefab("Pieces", g => { }));
        p.ult = p.ultPoints;
        Tap("Ult");
        Assert.True(StandIn.RunUntil(() => crate == null, 10));
    }

    [Fact] // Sector1's data key and enemy, once taken and killed, stay gone on continue
    public void TakenKeyAndKilledEnemyStayGoneOnContinue()
    {
        var p = Boot();
        Assert.True(Walk("MoveY", 1, () => p.currentRoom.uuid == "room-b" && p.transform.position.z > 96));
        ReInput.Press("Fire");
        Assert.True(StandIn.RunUntil(() => GameObject.Find("Enemy") == null, 5));
        ReInput.Release("Fire");
        Assert.True(Walk("MoveX", 1, () => p.dataKeys > 0));
        SaveManager.Save(p.transform.position);
        StandIn.Reset();
        SaveManager.currentGame = null;
        Register();
        Boot();
        var left = Object.FindObjectsOfType<Sector>().SelectMany(s => s.entities).Where(e => e != null).Select(e => e.uuid);
        Assert.Empty(left.Intersect(new[] { "key-b", "enemy-b" }));
    }
}
