using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A captive who talks when the player reaches it: the messages the first time, afterMessage from
/// then on. Its RoomEntity uuid goes into GameManager.captives once talked to; SaveManager
/// sets afterTalk again from that list on load.
/// </summary>
public class Captive : MonoBehaviour
{
    public string speaker = "captive";
    public List<string> messages = new List<string>();
    public string afterMessage = string.Empty;
    public bool afterTalk = false;

    string uuid
    {
        get { return GetComponent<RoomEntity>().uuid; }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == Player.main.gameObject)
        {
            Talk();
        }
    }

    public void Talk()
    {
        if (afterTalk)
        {
            Player.main.dialogue.PlayScript(speaker, afterMessage);
            return;
        }
        DialogueScript script = new DialogueScript();
        foreach (string message in messages)
        {
            DialogueScript.Piece piece;
            piece.name = speaker;
            piece.text = message;
            script.pieces.Add(piece);
        }
        // Only a talk heard to the end counts.
        Player.main.dialogue.PlayScript(script, delegate {
            afterTalk = true;
            if (!string.IsNullOrEmpty(uuid) && !GameManager.main.captives.Contains(uuid))
            {
                GameManager.main.captives.Add(uuid);
            }
        });
    }
}
