using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using static Scenes;

// Teleporter pads, analytics goals, the level designer's glue and the demo end, in Sector1 after boot.
public class GlueTests : GameTest
{
    static Room RoomA => Player.main.currentRoom;

    static GameObject Pad(string name, Vector3 pos)
    {
        var go = Obj(name, RoomA.sector.transform, pos);
        Box(go, new Vector3(2, 4, 2), true);
        return go;
    }

    [Fact] // walking onto a pad teleports the player into room B; its checkpoint switches on at room entry.
    public void TeleporterPadSendsThePlayerAndArmsItsCheckpoint()
    {
        var player = Boot();
        var pad = Pad("Teleporter", new Vector3(0, 1, 6));
        var checkpoint = Add<Checkpoint>(pad, c => c.active = false);
        Add<Teleporter>(pad, t => t.destination = new Vector3(0, 1, 100));
        Assert.True(Walk("MoveY", 1, () => player.teleporting, 3));
        Assert.True(StandIn.RunUntil(() => !player.teleporting, 3));
        Assert.Equal("room-b", player.currentRoom.uuid);
        Assert.Equal(100, player.transform.position.z, 1);
        pad.SendMessage("OnRoomEnter");
        Assert.True(checkpoint.active);
    }

    [Fact] // an onEnter goal reports "<Sector>_<goal>" once and tombstones itself.
    public void AnalyticsGoalReportsOnRoomEnterOnce()
    {
        Boot();
        var go = Obj("Goal");
        var entity = Entity(go, RoomA.sector, new Vector3(5, 1, 5), "goal-a");
        RoomA.entities.Add(entity);
        var goal = Add<AnalyticsGoal>(go, g => { g.goalName = "Found"; g.onEnter = true; g.once = true; });
        RoomA.SendMessage("OnRoomEnter");
        goal.Trigger();
        StandIn.Frame();
        Assert.Single(AnalyticsEvent.Sent, e => e.name == "Sector1_Found");
        Assert.True(go == null);
        Assert.Contains("goal-a", GameManager.main.tombstones);
    }

    [Fact] // a player trigger fires for the player only; a once trigger fires again after a room entry.
    public void TriggersFireForWhoTheyShould()
    {
        var player = Boot();
        int playerHits = 0, anyHits = 0;
        Add<PlayerTrigger>(Pad("PlayerTrigger", new Vector3(0, 1, 8)), t => t.action.AddListener(() => playerHits++));
        var once = Pad("Once", new Vector3(0, 1, 8));
        Add<TriggerEvent>(once, t => { t.once = true; t.entered.AddListener(() => anyHits++); });
        var crate = Obj("Crate", RoomA.sector.transform, new Vector3(0, 1, 8));
        Box(crate, Vector3.one, false);
        Add<Rigidbody>(crate, r => r.useGravity = false);
        Run(0.2f);
        Assert.Equal((0, 1), (playerHits, anyHits));
        once.SendMessage("OnRoomEnter");
        Assert.True(Walk("MoveY", 1, () => playerHits > 0, 3));
        Assert.Equal(2, anyHits);
    }

    [Fact] // timers fire every interval; a counter fires at its target and on each count past it.
    public void TimedEventAndCounterTrigger()
    {
        Boot();
        int ticks = 0, fired = 0;
        var go = Obj("Glue");
        Add<TimedEvent>(go, t => { t.interval = 1; t.offsetRange = 0; t.target.AddListener(() => ticks++); });
        var counter = Add<CounterTrigger>(go, c => { c.trigger = 2; c.OnTrigger.AddListener(() => fired++); });
        Run(3.5f);
        Assert.Equal(3, ticks);
        counter.Incr();
        Assert.Equal(0, fired);
        counter.Incr();
        counter.Incr();
        Assert.Equal(2, fired);
    }

    [Fact] // broadcasters, enable events and proxies relay to their targets.
    public void BroadcastersEventsAndProxiesRelay()
    {
        Boot();
        int enabled = 0, disabled = 0;
        var target = Obj("Target");
        Add<GameObjectEvents>(target, g => { g.onEnable.AddListener(() => enabled++); g.onDisable.AddListener(() => disabled++); });
        target.SetActive(false);
        target.SetActive(true);
        var entity = Entity(Obj("Entity"), RoomA.sector, new Vector3(2, 1, 2), "");
        RoomA.entities.Add(entity);
        var counter = Add<CounterTrigger>(entity.gameObject, c => c.trigger = 9);
        Add<MessageBroadcaster>(target, b => b.listeners.Add(entity.gameObject)).Broadcast("Incr");
        RoomA.EntityBroadcast("Incr");
        Assert.Equal(2, counter.counter);
        Assert.Equal((1, 1), (enabled, disabled));
        var proxy = Pad("Proxy", new Vector3(0, 1, 8));
        Add<TriggerProxy>(proxy, p => { p.target = entity.gameObject; p.methodName = "Incr"; });
        Assert.True(Walk("MoveY", 1, () => counter.counter == 3, 3));
    }

    [Fact] // walking into the demo end quits the game.
    public void DemoEndQuitsTheGame()
    {
        var player = Boot();
        Add<DemoEnd>(Pad("DemoEnd", new Vector3(0, 1, 8)));
        Assert.True(Walk("MoveY", 1, () => StandIn.QuitCalled, 3));
        Assert.Contains(StandIn.Log, l => l.Contains("END"));
    }
}
