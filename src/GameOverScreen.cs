/*
 * Game-over menu that freezes and pauses the player when enabled and selects its first button
 * after EnableMenu or a focus change. QuitGame logs a quit to Unity Analytics and loads scene 0,
 * while ContinueGame loads scene 1 after one second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class GameOverScreen : MonoBehaviour
{
    public GameObject firstSelected;
    private bool shouldSelect;
    private EventSystem eventSystem;
    private GameObject menu;
    private GameObject confirmMenu;
    private GameObject firstConfirmSelected;

    void Awake() {
      eventSystem = FindObjectOfType<EventSystem>();
    }

    void OnEnable() {
        Player.main.freeze = true;
        Player.main.paused = true;
    }

    void Update() {
        // Selection is deferred to Update through this flag, so it happens on the next frame.
        if (shouldSelect) {
            Select(firstSelected);
            shouldSelect = false;
        }
    }

    void OnApplicationFocus(bool hasFocus) {
        shouldSelect = true;
    }

    public void EnableMenu() {
      shouldSelect = true;
    }

    public void Select(GameObject obj) {
      eventSystem.SetSelectedGameObject(obj);
    }

    public void QuitGame() {
      int sectorReached = GameManager.main.sectorReached;

      Dictionary<string, object> eventData = new Dictionary<string, object>();
      // The quit event carries the sector reached and the current room id.
      eventData.Add("room", Player.main.currentRoom.id);
      AnalyticsEvent.LevelQuit(sectorReached, eventData);

      SceneManager.LoadScene(0);
    }

    public void ContinueGame() {
      LeanTween.delayedCall(1.0f, () => { SceneManager.LoadScene(1); });
    }
}
