/*
 * Controls scenes and the session. At start it loads every first-batch sector additively behind
 * the load screen, then loads the save. For saves past sector 4 it also loads a second batch of
 * sectors. It counts sceneLoaded callbacks to tell when a batch is finished. It runs a minigame as
 * an additive scene and deactivates itself meanwhile, keeps the cursor lock in step with app focus
 * and pause, and holds persisted world-state collections. Other code reaches it through the static
 * main property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Cached instance behind main, found lazily on first access.
    /// </summary>
    static GameManager gm = null;
    public GameObject loadScreen;
    public int sectorReached = 0;
    public bool newGame = false;
    public bool inMinigame;

    /// <summary>
    /// Start clears these lists and pushBlocks before the save is loaded; gemSeals is not cleared
    /// there.
    /// </summary>
    public List<string> tombstones = new List<string>();
    public List<string> terminals = new List<string>();
    public List<string> captives = new List<string>();

    public Dictionary<string, int> gemSeals = new Dictionary<string, int>();

    public Dictionary<string, Vector2> pushBlocks = new Dictionary<string, Vector2>();

    /// <summary>
    /// Real time when the latest batch load started, used for the timing log.
    /// </summary>
    float loadTime;
    /// <summary>
    /// While this is set, each sceneLoaded callback increments loadedSceneCount, and the batch
    /// coroutines wait for that count.
    /// </summary>
    bool loadingScenes = false;
    int loadedSceneCount = 0;
    /// <summary>
    /// Stored by StartMinigame and called with the result after the minigame scene has unloaded.
    /// </summary>
    Action<bool> minigameCb;

    /// <summary>
    /// Only one minigame can run at a time. The player is frozen while its scene loads; from then on
    /// this manager, with the walking player under it, stays inactive until FinishMinigame runs.
    /// </summary>
    public void StartMinigame(Action<bool> cb)
    {
        if (inMinigame)
            throw new Exception("Minigame already in-progress");
        Player.main.freeze = true;
        inMinigame = true;
        minigameCb = cb;
        // The additive load keeps the loaded sectors in memory beneath the minigame.
        var task = SceneManager.LoadSceneAsync("Minigame", LoadSceneMode.Additive);
        task.completed += _ => {
            // This runs after the load completes, so the SpaceGame exists; its sector comes from
            // the room the player was in.
            var game = FindObjectOfType<SpaceGame>();
            game.manager = this;
            game.SetSector(Player.main.currentRoom.sector.gameObject.name);
            // While inactive, this object's Update no longer runs, so per-frame cursor locking
            // stops during the minigame.
            gameObject.SetActive(false);
        };
    }

    public void FinishMinigame(bool win)
    {
        var task = SceneManager.UnloadSceneAsync("Minigame");
        // The callback runs only after unload, with this object active and inMinigame already
        // cleared, so it may start another minigame.
        task.completed += _ => {
            gameObject.SetActive(true); 
            Player.main.freeze = false;
            Player.main.music.PlayDefault();
            inMinigame = false;
            minigameCb(win);
        };
    }

    /// <summary>
    /// Loads a sector additively behind the load screen, which lifts (and frees the player) once it has
    /// loaded; a scene that is already loaded is skipped.
    /// </summary>
    public void LoadScene(string name, bool freeze = false)
    {
        int index = sceneIndex(name);
        for (int i = 0; i < SceneManager.sceneCount; i++) {
            if (SceneManager.GetSceneAt(i).name == name)
                return;
        }
        if (SceneManager.GetSceneByBuildIndex(index).isLoaded)
            return;
        loadScreen.SetActive(true);
        // The freeze applies only while loading; completion always unfreezes the player.
        Player.main.freeze = freeze;
        loadTime = Time.realtimeSinceStartup;
        SceneManager.LoadSceneAsync(index, LoadSceneMode.Additive).completed += _ => {
            loadScreen.SetActive(false);
            Player.main.freeze = false;
        };
    }

    /// <summary>
    /// Uses the same already-loaded checks as LoadScene, without the load screen. It returns
    /// whether a load was started, so the batch coroutines know how many callbacks to wait for.
    /// </summary>
    private bool loadScene(string name)
    {
        int index = sceneIndex(name);
        for (int i = 0; i < SceneManager.sceneCount; i++) {
            if (SceneManager.GetSceneAt(i).name == name)
                return false;
        }
        if (SceneManager.GetSceneByBuildIndex(index).isLoaded)
            return false;
        SceneManager.LoadSceneAsync(index, LoadSceneMode.Additive);
        return true;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // Scene loads are counted only while a batch is in progress.
        if (loadingScenes)
            loadedSceneCount++;
        // A loaded minigame scene gives control back, shows the player UI and hides the terminal
        // screen.
        if ( scene.name == "Minigame") {
            Player.main.freeze = false;
            Player.main.ui.SetActive(true);
            Player.main.terminalScreen.SetActive(false);
        }
    }

    public static GameManager main
    {
        get
        {
            // Unity's overloaded == makes a destroyed instance compare equal to null, so the
            // lookup runs again.
            if (gm == null)
            {
                try
                {
                    gm = FindObjectOfType<GameManager>();
                }
                catch
                {
                    gm = null;
                }
            }
            return gm;
        }
    }

    /// <summary>
    /// Maps sector names to build indices and returns -1 for any other name; the numbers must match
    /// the build settings order.
    /// </summary>
    public static int sceneIndex(string name)
    {
        switch (name) {
        case "Sector1":
            return 2;
        case "Sector2":
            return 3;
        case "Sector3":
            return 4;
        case "Sector4":
            return 5;
        case "Sector5":
            return 6;
        case "SectorA":
            return 7;
        case "SectorB":
            return 8;
        case "SectorC":
            return 9;
        case "SectorD":
            return 10;
        case "SectorZ":
            return 11;
        case "Part2Teaser":
            return 12;
        default:
            return -1;
        }
    }

    /// <summary>
    /// When a development sector is loaded, both batch loads are skipped and Start resets the save
    /// first.
    /// </summary>
    bool isDevSector()
    {
        return SceneManager.GetSceneByName("SectorDev_Alpha").isLoaded ||
               SceneManager.GetSceneByName("SectorDev_Beta").isLoaded ||
               SceneManager.GetSceneByName("SectorDev_Gamma").isLoaded;
    }

    IEnumerator Start ()
    {
        // The cursor stays free in the editor.
        if (!Application.isEditor)
            LockCursor();
        tombstones.Clear();
        terminals.Clear();
        captives.Clear();
        pushBlocks.Clear();
        loadScreen.SetActive(true);
        Player.main.freeze = true;
        if (isDevSector()) {
            SaveManager.ResetSave();
        }
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        // SaveManager.Load runs only after every first-batch sector that was started has reported
        // loaded.
        yield return loadScenes();
        SaveManager.Load();
        // An empty saved room marks a new game.
        newGame = SaveManager.currentGame.currentRoom == string.Empty;
        // Past sector 4, the second batch loads and the teaser unloads; in the editor, a save at
        // sector 10 skips this.
        if (SaveManager.currentGame.sectorReached > 4) {
            if (!Application.isEditor || SaveManager.currentGame.sectorReached != 10) {
                yield return loadScenes2();
                SceneManager.UnloadScene("Part2Teaser");
            }
        }
        SaveManager.FinishLoad();
        Application.backgroundLoadingPriority = ThreadPriority.Normal;
        loadScreen.SetActive(false);
        Player.main.freeze = false;
    }

    /// <summary>
    /// Works like loadScenes, but for the second batch of sectors.
    /// </summary>
    IEnumerator loadScenes2()
    {
        if (isDevSector())
            yield break;
        loadingScenes = true;
        loadedSceneCount = 0;
        loadTime = Time.realtimeSinceStartup;
        var scenes = new string[] { "SectorD", "SectorC", "SectorB", "SectorA" };
        int expectedLoads = 0;
        foreach (var scene in scenes) {
            if (loadScene(scene)) {
                expectedLoads++;
            }
        }
        while (loadedSceneCount < expectedLoads) {
            yield return null;
        }
        loadingScenes = false;
        Debug.LogFormat("Loaded {0} scenes in {1}", expectedLoads, Time.realtimeSinceStartup - loadTime);
    }

    /// <summary>
    /// Starts each batch scene not yet present and counts only the loads actually started. It then
    /// waits frame by frame until that many sceneLoaded callbacks have arrived.
    /// </summary>
    IEnumerator loadScenes()
    {
        if (isDevSector())
            yield break;
        loadingScenes = true;
        loadedSceneCount = 0;
        loadTime = Time.realtimeSinceStartup;
        var scenes = new string[] { "Part2Teaser", "SectorZ", "Sector5", "Sector4", "Sector3", "Sector1", "Sector2" };
        int expectedLoads = 0;
        foreach (var scene in scenes) {
            if (loadScene(scene)) {
                expectedLoads++;
            }
        }
        while (loadedSceneCount < expectedLoads) {
            yield return null;
        }
        loadingScenes = false;
        Debug.LogFormat("Loaded {0} scenes in {1}", expectedLoads, Time.realtimeSinceStartup - loadTime);
    }

    void Awake()
    {
        QualitySettings.vSyncCount = 1;
        Time.timeScale = 1;
        // Subscribing in Awake, before Start's coroutine begins loading, lets every batch load be
        // counted; OnDestroy unsubscribes.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    /// <summary>
    /// Tracks app focus; while it is false, Update stops forcing the cursor lock.
    /// </summary>
    bool focusState = true;

    /// <summary>
    /// Relocking every frame overrides cursor changes made anywhere else while focused.
    /// </summary>
    void Update()
    {
        if (!focusState)
            return;
        LockCursor();
    }

    void OnApplicationPause(bool paused)
    { 
        // Ignored in the editor. Pausing frees the cursor; resuming schedules a relock after one
        // second.
        if (Application.isEditor)
            return;
        if (paused) {
            UnlockCursor();
        }
        else {
            Invoke("LockCursor", 1);
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        focusState = hasFocus;
        // Regaining focus resumes Update's relocking and also schedules a relock after one second;
        // losing focus frees the cursor.
        if (hasFocus) {
            Invoke("LockCursor", 1);
        }
        else {
            UnlockCursor();
        }
    }

    void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void UnlockCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    void OnDestroy()
    {
        // Frees the cursor and sends pending analytics events when the manager goes away.
        UnlockCursor();
        Analytics.FlushEvents();
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    public void SlowTime()
    {
        Time.timeScale = 0.25f;
        // At 0.25 the fixed step is 0.005 game-seconds, which is 0.02 real seconds, so physics
        // still steps 50 times per real second.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
    }

    public void NormalTime()
    {
        Time.timeScale = 1;
        // Restores the 0.02 fixed step.
        Time.fixedDeltaTime = Time.timeScale * 0.02f;
    }
}
