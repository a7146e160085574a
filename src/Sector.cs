/*
 * Groups rooms and entities into a sector that carries its music, weather, colours and the number
 * of data keys its terminal requires. Its RenderSettingsState is disabled on Awake, enabled on
 * OnSectorEnter and disabled again on OnSectorExit, messages that Room forwards. OnActivation fans
 * out to every room and live entity. The remaining public methods act as event targets for the
 * ending, teleport and dialogue steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

[SelectionBase]
public class Sector : MonoBehaviour
{
    public enum Weather {
        None,
        Snow,
        Sandstorm,
        Heatwave,
        Underwater
    }
    public AudioClip introMusic;
    public AudioClip music;
    public GameObject statics;
    public UnityEvent OnContinueStart;
    private RenderSettingsState renderSettings;
    public new string name;
    public Weather weather;
    public int index = -1;
    public List<RoomEntity> entities = new List<RoomEntity>();
    public Terminal terminal;

    public Color floorColor;
    public Material floorColorMaterial;
    public Color floorShadow;
    public Material floorShadowMaterial;
    public Color floorHighlight;
    public Material floorHighlightMaterial;

    public Color wallColor;
    public Material wallColorMaterial;
    public Color wallColorDark;
    public Material wallColorDarkMaterial;
    public Color wallColorLight;
    public Material wallColorLightMaterial;
    public Color wallShadow;
    public Material wallShadowMaterial;
    public Color wallHighlight;
    public Material wallHighlightMaterial;

    public int dataKeysNeeded = 1;

    public List<Room> rooms = new List<Room>();

    /// <summary>
    /// Looks on this object first and then in its children for render settings; only the one
    /// component found is toggled later.
    /// </summary>
    void Awake()
    {
        renderSettings = GetComponent<RenderSettingsState>();
        if (renderSettings == null)
        {
            renderSettings = GetComponentInChildren<RenderSettingsState>();
        }
        if (renderSettings != null)
        {
            renderSettings.enabled = false;
        }
    }

    public void UnsetMusic()
    {
        introMusic = null;
        music = null;
    }

    void OnEnable()
    {
        if (statics != null)
        {
            statics.SetActive(true);
        }
    }

    void OnSectorEnter()
    {
        // Progress and start analytics fire only when a higher index is reached; revisiting an
        // earlier sector changes nothing.
        if (GameManager.main.sectorReached < index)
        {
            Debug.LogFormat("Started {0}", name);
            GameManager.main.sectorReached = index;
            AnalyticsEvent.LevelStart(gameObject.name, index);
            AnalyticsEvent.Custom(gameObject.name + "_Start");
        }
        if (renderSettings != null)
        {
            renderSettings.enabled = true;
        }
    }

    void OnActivation()
    {
        foreach (Room room in rooms)
        {
            room.SendMessage("OnActivation", SendMessageOptions.DontRequireReceiver);
        }
        foreach (RoomEntity entity in entities)
        {
            if (entity == null)
            {
                continue;
            }
            entity.SendMessage("OnActivation", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnSectorExit()
    {
        if (renderSettings != null)
        {
            renderSettings.enabled = false;
        }
    }

    public void EndGame()
    {
        AnalyticsEvent.GameOver();
        Player.main.black.FadeIn(3);
        // The Ending scene loads once the fade reports completion.
        Player.main.black.FadeInFinished.AddListener(delegate() {
            SceneManager.LoadScene("Ending");
        });
    }

    public void TeleportBackToSectorFive()
    {
        // The flag set here makes TeleportBackRoomEnter begin the countdown when that method is
        // later called.
        Player.main.selfDestruct = true;
        Player.main.Teleport(new Vector3(0, 0, 416f));
    }

    public void TeleportBackRoomEnter()
    {
        if (Player.main.selfDestruct)
        {
            Player.main.GetComponent<SelfDestruct>().Begin();
        }
    }

    public void TryFirstCore() {
        // Plays only while the player holds exactly one core.
        if (Player.main.cores.Count == 1) {
            Player.main.dialogue.PlayScript(Player.main.firstCoreCall);
        }
    }

    public void ColorKeyCall() {
        // Picks the call matching the newest key: with 2 keys, keyCalls[1].
        Player.main.dialogue.PlayScript(Player.main.keyCalls[Player.main.keys.Count-1]);
    }
}
