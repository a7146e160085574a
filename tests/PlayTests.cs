using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

/// <summary>What the engine's trigger rule, UI input module and particle collisions let run in play.</summary>
public class PlayTests : GameTest
{
    [Fact] // neither the room around it nor the player's attractor sphere sets the demo end off; the player does
    public void DemoEndInARoomQuitsOnlyWhenThePlayerWalksIn()
    {
        var p = Boot();
        Add<DemoEnd>(InRoom("DemoEnd", new Vector3(0, 1, 12), new Vector3(4, 4, 2), true));
        Run(0.5f);
        Assert.False(StandIn.QuitCalled);
        Assert.True(Walk("MoveY", 1, () => StandIn.QuitCalled, 2));
        Assert.True(p.transform.position.z > 10);
    }

    [Fact] // Continue, selected as the screen opens, reloads from the save; down to Quit and Submit goes to the title
    public void GameOverButtonsContinueFromTheSaveOrQuit()
    {
        var p = Boot();
        SaveManager.Save(new Vector3(5, 1, 5));
        p.OnDamage(99);
        Run(0.1f);
        Tap("UISubmit");
        Run(0.8f); // the reload waits a second
        Assert.True(p != null);
        Assert.True(StandIn.RunUntil(() => p == null && Player.main != null && Player.main.transform.position == new Vector3(5, 1, 5), 5));
        Player.main.OnDamage(99);
        Run(0.1f);
        Assert.True(Walk("UIVertical", -1, () => EventSystem.current.currentSelectedGameObject.name == "Quit", 1));
        Tap("UISubmit");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact] // a vent's plume blowing across the way freezes the player walking through it for freezeTime
    public void VapourPlumeFreezesThePlayerWalkingThrough()
    {
        var p = Boot();
        Piece(p.currentRoom, "Vent", new Vector3(-10, 1, 10), g =>
        {
            g.transform.rotation = Quaternion.Euler(0, 90, 0);
            var main = Add<ParticleSystem>(g).main;
            main.startSpeed = 4; // over the 5 s lifetime the vapour reaches 20 units east
            Add<VaporVent>(g, v => v.freezeTime = 2);
        });
        ReInput.SetAxis("MoveY", 1);
        Assert.True(StandIn.RunUntil(() => p.iceFreeze, 2));
        var at = p.transform.position;
        Assert.InRange(at.z, 9, 11);
        Run(1.9f);
        Assert.Equal(at, p.transform.position);
        Run(0.2f);
        Assert.True(p.transform.position.z > at.z);
    }
}
