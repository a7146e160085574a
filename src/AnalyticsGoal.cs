/*
 * Sends a custom analytics event named from the current sector and the goal name, either on demand
 * or on room entry, and tombstones its room entity if it has one.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsGoal : MonoBehaviour
{
    public string goalName;
    public bool onEnter;
    public bool once;

    bool triggered;

    public void Trigger()
    {
        // With once set, every call after the first does nothing.
        if (once && triggered)
            return;
        AnalyticsEvent.Custom(Player.main.currentRoom.sector.gameObject.name + "_" + goalName);
        RoomEntity room = GetComponent<RoomEntity>();
        if (room != null)
            room.TombstoneDestroy();
        triggered = true;
    }

    void OnRoomEnter()
    {
        if (onEnter)
            Trigger();
    }
}
