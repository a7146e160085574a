/*
 * Sector terminal. Entering with enough data keys freezes the player, shows the terminal screen,
 * stops the music and starts the minigame after 5 s. A win calls Grant, which spends the keys,
 * unlocks unlockRoom and points the map signal at signalRoom. After the message, Grant marks the
 * terminal offline and records its uuid. Too few keys, or an offline terminal, only shows a
 * message and raises the matching event.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;

public class Terminal : MonoBehaviour
{
	public AudioClip pickUpSound;
	public bool online = true;
	public Room unlockRoom;
	public Room signalRoom;
	public GameObject screen;
	public UnityEvent interactOffline;
	public UnityEvent interactInsufficientKeys;
	public UnityEvent interactActivate;
	private BoxCollider collider;
	/// <summary>
	/// Stops the minigame from restarting while the player stays in the trigger; leaving the
	/// trigger clears it.
	/// </summary>
	private bool playingMinigame;
	/// <summary>
	/// Makes the analytics event fire once per terminal instance.
	/// </summary>
	private bool reachedMinigame;

	private void Awake()
	{
		collider = GetComponent<BoxCollider>();
	}

	private void OnTriggerExit(Collider col)
	{
		playingMinigame = false;
	}

	private void Grant()
	{
		// The collider is off during the message so re-entry cannot start a new interaction. The
		// callback re-enables it only after the terminal goes offline.
		collider.enabled = false;
		Player.main.dataKeys -= Player.main.currentRoom.sector.dataKeysNeeded;
		unlockRoom.Unlock();
		Player.main.map.signal = signalRoom.location;
		Player.main.dataKeysNeeded = 0;
		Player.main.UpdateDataKeys();
		Player.main.checkpointable = true;
		Player.main.typer.DisplayMessage("Distress signal found!", delegate
		{
			interactActivate.Invoke();
			online = false;
			RoomEntity entity = GetComponent<RoomEntity>();
			GameManager.main.terminals.Add(entity.uuid);
			collider.enabled = true;
			Destroy(screen);
		});
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			if (!online)
			{
				Player.main.typer.DisplayMessage("System offline");
				interactOffline.Invoke();
				return;
			}
			if (Player.main.dataKeys >= Player.main.currentRoom.sector.dataKeysNeeded)
			{
				if (!reachedMinigame)
				{
					AnalyticsEvent.Custom(Player.main.currentRoom.sector.gameObject.name + "_Minigame");
					reachedMinigame = true;
				}
				if (!playingMinigame)
				{
					playingMinigame = true;
					Player.main.StopRing();
					Player.main.freeze = true;
					Player.main.ui.SetActive(false);
					Player.main.terminalScreen.SetActive(true);
					Player.main.audioman.SetHighpass(enabled: true);
					Player.main.music.StopMusic();
					LeanTween.delayedCall(5f, delegate
					{
						GameManager.main.StartMinigame((bool win) => { Player.main.music.PlayDefault(); if (win) { Grant(); } else { Player.main.typer.DisplayMessage("Access denied"); } });
					});
				}
			}
			else
			{
				Player.main.typer.DisplayMessage("Insufficient data keys");
				Player.main.UpdateDataKeys();
				interactInsufficientKeys.Invoke();
			}
		}
	}
}
