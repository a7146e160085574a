/*
 * Each test gets Sector5 registered as the save sector, boots and changes state, and often
 * relaunches to check what a continued game restores. Relaunch resets the engine and drops the
 * in-memory save but keeps the save on disk, so Boot takes the continue path. Entity searches
 * every loaded sector's entities by uuid and returns null once one is gone.
 */
using System.Linq;
using BayatGames.SaveGameFree;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests : GameTest
{
    public SaveTests() => UseSaveSector();

    static void UseSaveSector() => StandIn.RegisterScene("Sector5", GameManager.sceneIndex("Sector5"), Scenes.SaveSector);

    /// <summary>A new launch: fresh engine, nothing in memory, the save folder kept.</summary>
    static Player Relaunch()
    {
        StandIn.Reset();
        SaveManager.currentGame = null;
        Scenes.Register();
        UseSaveSector();
        return Boot();
    }

    static RoomEntity Entity(string uuid) =>
        Object.FindObjectsOfType<Sector>().SelectMany(s => s.entities).FirstOrDefault(e => e != null && e.uuid == uuid);

    static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;

    [Fact]
    public void BootStartsANewGame()
    {
        var player = Boot();
        Assert.True(GameManager.main.newGame);
        Assert.False(player.freeze);
        Assert.True(Loaded("Sector1") && Loaded("Part2Teaser") && !Loaded("SectorA"));
        var save = SaveManager.currentGame;
        // A new game draws its puzzle solutions: the two first-puzzle values differ and the three
        // second-puzzle values are all distinct.
        Assert.NotEqual(save.puzzleSolution1a, save.puzzleSolution1b);
        Assert.Equal(3, new[] { save.puzzleSolution2a, save.puzzleSolution2b, save.puzzleSolution2c }.Distinct().Count());
    }

    [Fact]
    public void ContinuedGameKeepsTombstonesBlocksAndSectors()
    {
        var player = Boot();
        // The relic is tombstoned, the moved block's position recorded and its sector entered;
        // after relaunch SectorA and SectorD load instead of Part2Teaser.
        Entity("relic").SendMessage("TombstoneDestroy");
        var block = Entity("block");
        block.transform.position = new Vector3(248, 4, 72);
        block.SendMessage("SavePosition");
        block.sector.SendMessage("OnSectorEnter");
        player.dataKeys = 2;
        player.ammo = 3;
        // Everything checked after Relaunch comes from this save.
        SaveManager.Save(player.transform.position);

        player = Relaunch();
        Assert.False(GameManager.main.newGame);
        Assert.Null(Entity("relic"));
        Assert.Equal(new Vector3(248, 4, 72), Entity("block").transform.position);
        Assert.True(Loaded("SectorA") && Loaded("SectorD") && !Loaded("Part2Teaser"));
        Assert.Equal(2, player.dataKeys);
        Assert.False(player.weapons.special); // the primary is no pickup to replay
    }

    [Fact] // walking onto a pickup selects its special and refills ammo; saved at a checkpoint, the continued game has it in hand
    public void PickedUpSpecialIsInHandOnContinue()
    {
        var player = Boot();
        var spread = Scenes.SpecialGun("Spread");
        player.ammo = 3;
        Scenes.Add<WeaponPickup>(Scenes.InRoom("SpreadPickup", new Vector3(0, 1, 8), new Vector3(2, 2, 2), true), p => p.name = "Spread");
        Scenes.Add<Checkpoint>(Scenes.InRoom("Pad", new Vector3(0, 1, 16), new Vector3(2, 4, 2), true));
        // The pickup at z 8 is reached before the pad at z 16, so the gun switches first and the
        // later walk waits for the checkpoint save.
        Assert.True(Walk("MoveY", 1, () => player.weapons.gun == spread));
        Assert.True(spread.found && spread.gameObject.activeSelf && player.weapons.special && !player.weapons.primary.activeSelf);
        Assert.Equal(player.ammoPoints, player.ammo);
        Assert.True(player.weapons.menu.transform.Find("Spread").gameObject.activeSelf);
        Assert.Contains("SpreadPickup", GameManager.main.tombstones);
        Assert.Equal("upgrade", player.audio.lastOneShot.name);
        Assert.True(Walk("MoveY", 1, () => SaveGame.Exists(SaveManager.saveKey)));

        player = Relaunch();
        spread = Scenes.SpecialGun("Spread");
        Assert.True(spread.found && player.weapons.gun == spread && spread.gameObject.activeSelf && player.weapons.special);
    }

    [Theory] // arriving on the pad saves once; noSave pads and uncheckpointable arrivals don't
    [InlineData(false, true, true)]
    [InlineData(true, true, false)]
    [InlineData(false, false, false)]
    public void TeleporterPadCheckpointSaves(bool noSave, bool checkpointable, bool saves)
    {
        var player = Boot();
        Entity("pad").GetComponent<Teleporter>().noSave = noSave;
        player.checkpointable = checkpointable;
        player.Teleport(new Vector3(240, 1, 0));
        Run(1);
        Assert.Equal(saves, SaveGame.Exists(SaveManager.saveKey));
        // The saving case leaves checkpointable false; the noSave case keeps it true without
        // saving.
        Assert.Equal(checkpointable && !saves, player.checkpointable);
        if (saves) Assert.Equal("room-pad", SaveGame.Load<SaveData>(SaveManager.saveKey).currentRoom);
    }

    [Fact]
    public void DevSectorResetsTheSaveAndStreamsNothing()
    {
        SaveGame.Save(SaveManager.saveKey, new SaveData { currentRoom = "room-a" });
        StandIn.RegisterScene("SectorDev_Alpha", 20, () => Scenes.EmptySector("SectorDev_Alpha"));
        StandIn.LoadScene("SectorDev_Alpha");
        // Loading the dev sector and then scene 1 additively starts a new game, deletes the save
        // written above and streams no Sector1.
        SceneManager.LoadScene(1, LoadSceneMode.Additive);
        Assert.True(StandIn.RunUntil(() => GameManager.main != null && !GameManager.main.loadScreen.activeSelf, 10));
        Assert.True(GameManager.main.newGame);
        Assert.False(SaveGame.Exists(SaveManager.saveKey));
        Assert.False(Loaded("Sector1"));
    }

    [Fact]
    public void SectorFourKeepsThePartTwoTeaser()
    {
        // A save with sector 4 reached still loads Part2Teaser and not SectorA.
        SaveGame.Save(SaveManager.saveKey, new SaveData { currentRoom = "room-a", sectorReached = 4 });
        Boot();
        Assert.True(Loaded("Part2Teaser") && !Loaded("SectorA"));
    }
}
