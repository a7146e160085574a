using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player: walks and turns with a CharacterController from Rewired input, and holds the health,
/// items and HUD references the rest of the game reaches through Player.main.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player main;

    // Scene and HUD parts
    public MapManager map;
    public DialogueSystem dialogue;
    public MessageTyper typer;
    public Music music;
    public PostEffects posteffects;
    public ImageFader black;
    public ImageFader blackness;
    public BossMeter bossMeter;
    public WeaponSelector weapons;
    public UltAttack ultAttack;
    public AudioManager audioman;
    public GameOverScreen gameOver;
    public Behaviour debugMode;
    public GameObject darkness;
    public GameObject sandstorm;
    public GameObject snow;
    public GameObject water;
    public GameObject bubbles;
    public GameObject ui;
    public GameObject terminalScreen;
    public Transform head;
    public GameObject cell;
    public GameObject flash;
    public GameObject alarm;
    public Transform minimap;
    public Text dataKeyText;
    public List<AudioClip> sounds = new List<AudioClip>();
    public AudioSource audio;

    public DialogueScript firstCoreCall;
    public DialogueScript selfDestructCall;
    public DialogueScript[] coreCalls;
    public DialogueScript[] keyCalls;

    // Health and items
    public float health = 12;
    public int hitPoints = 12;
    public int ammo = 32;
    public int ammoPoints = 32;
    public int ult;
    public int ultPoints = 100;
    public int gems;
    public int dataKeys;
    public int dataKeysNeeded;
    public List<string> keys = new List<string>();
    public List<string> seals = new List<string>();
    public List<string> cores = new List<string>();
    public bool powerArmor;
    public bool powerBoots;
    public bool powerVisor;
    public bool powerBlaster;

    // Movement
    public float moveSpeed = 20;
    public float turnSpeed = 180;
    public float clampSpeed;
    public float pushForce = 10;
    public float height = 6;
    public Vector3 velocityOffset;
    public List<Vortex> vortices = new List<Vortex>();

    // State
    public Room currentRoom;
    public List<string> roomHistory = new List<string>();
    public float playTime;
    public bool freeze;
    public bool lockMove;
    public bool lockLook;
    public bool holdFire;
    public bool paused;
    public bool moving;
    public bool teleporting;
    public bool iceMode;
    public bool iceFreeze;
    public bool quicksand;
    public bool selfDestruct;
    public bool checkpointable;
    public bool noDamage;
    public bool godMode;
    public bool debugMenu;

    CharacterController controller;
    Vector3 velocity;
    Vector3 knockback;
    float sink;
    float thawTime;
    bool ringing;
    List<FloorHazard> hazards = new List<FloorHazard>();
    FloorHazard hazard;

    void Awake()
    {
        main = this;
        controller = GetComponent<CharacterController>();
        audio = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (paused || !Rewired.ReInput.isReady)
        {
            return;
        }
        playTime += Time.deltaTime;
        Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);

        // The open map freezes the player, so closing it is read before the freeze check.
        if (input.GetButtonDown("Map"))
        {
            if (map.gameObject.activeSelf)
            {
                map.gameObject.SetActive(false);
            }
            else if (!freeze && !lockMove)
            {
                map.gameObject.SetActive(true);
            }
        }
        moving = false;
        if (freeze)
        {
            return;
        }

        // Answering freezes the player; DialogueSystem unfreezes and hangs up when the call ends.
        if (ringing && input.GetButtonDown("AnswerCall") && !dialogue.isPlaying)
        {
            ringing = false;
            freeze = true;
            dialogue.Play();
            return;
        }
        if (ult >= ultPoints && input.GetButtonDown("Ult") && currentRoom != null)
        {
            ult = 0;
            ultAttack.Attack();
        }

        UpdateHazard();
        foreach (Vortex vortex in vortices.ToArray())
        {
            vortex.TryPull();
        }

        if (iceFreeze && Time.time >= thawTime)
        {
            iceFreeze = false;
        }
        bool stuck = iceFreeze || teleporting;
        if (!lockLook && !stuck)
        {
            transform.Rotate(0f, input.GetAxis("LookX") * turnSpeed * Time.deltaTime, 0f);
        }

        Vector3 walk = Vector3.zero;
        if (!lockMove && !stuck)
        {
            walk = transform.right * input.GetAxis("MoveX") + transform.forward * input.GetAxis("MoveY");
            // Any clamp above 0 caps the speed; 0 or -1 means none.
            float speed = clampSpeed > 0 ? Mathf.Min(moveSpeed, clampSpeed) : moveSpeed;
            walk = Vector3.ClampMagnitude(walk.WithY(0f), 1f) * speed;
        }
        moving = walk != Vector3.zero;
        // On ice the velocity only drifts toward the input, so the player keeps sliding.
        velocity = iceMode ? Vector3.Lerp(velocity, walk, 2f * Time.deltaTime) : walk;
        knockback = Vector3.Lerp(knockback, Vector3.zero, 20f * Time.deltaTime);
        if (!teleporting)
        {
            controller.Move((velocity + velocityOffset + knockback).WithY(0f) * Time.deltaTime);
        }

        // Quicksand sinks the eye to half its height; it rises again once out.
        sink = Mathf.MoveTowards(sink, quicksand ? height / 2f : 0f, 2f * Time.deltaTime);
        head.localPosition = head.localPosition.WithY(height - sink);
    }

    /// <summary>
    /// The hazard stood on is the nearest enabled one the player touches (OilFire switches its hazard
    /// off while the oil is not burning). Exit runs before the next Enter, so the clamp carries over.
    /// </summary>
    void UpdateHazard()
    {
        FloorHazard floor = null;
        foreach (FloorHazard h in hazards)
        {
            if (h != null && h.enabled && (floor == null || FlatDistance(h) < FlatDistance(floor)))
            {
                floor = h;
            }
        }
        // Compared by reference so a hazard destroyed underfoot still gets its exit.
        if (!ReferenceEquals(floor, hazard))
        {
            if (!ReferenceEquals(hazard, null))
            {
                hazard.OnHazardExit();
            }
            hazard = floor;
            if (floor != null)
            {
                floor.OnHazardEnter();
            }
        }
        if (floor != null)
        {
            floor.OnHazardStay();
        }
    }

    float FlatDistance(Component c)
    {
        return Vector3.Distance(c.transform.position.WithY(0f), transform.position.WithY(0f));
    }

    void OnTriggerEnter(Collider col)
    {
        FloorHazard h = col.GetComponent<FloorHazard>();
        if (h != null && !hazards.Contains(h))
        {
            hazards.Add(h);
        }
    }

    void OnTriggerExit(Collider col)
    {
        hazards.Remove(col.GetComponent<FloorHazard>());
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Pushable pushable = hit.gameObject.GetComponent<Pushable>();
        if (pushable != null && moving)
        {
            pushable.Push();
        }
    }

    public void OnDamage(float amount)
    {
        OnDamage(amount, Vector3.zero);
    }

    /// <summary>
    /// Sent by an enemy Bullet that hits the player; it costs the bullet's damage like any other hit.
    /// </summary>
    void OnBulletHit(Bullet bullet)
    {
        OnDamage(bullet.Damage);
    }

    /// <summary>
    /// Power armor halves each hit; hitDir is a knockback velocity that fades out quickly. At 0 health
    /// the game-over screen opens, and it freezes and pauses the player.
    /// </summary>
    public void OnDamage(float amount, Vector3 hitDir)
    {
        if (noDamage || godMode || health <= 0f)
        {
            return;
        }
        health -= powerArmor ? amount / 2f : amount;
        knockback = hitDir;
        if (health <= 0f)
        {
            health = 0f;
            gameOver.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Ammo is capped at ammoPoints and the HUD shows the amount picked up. Energy also charges the
    /// ult, which is why UltAttack turns energy drops into gems while it runs.
    /// </summary>
    public void CollectAmmo(int value)
    {
        weapons.ammoMeter.Refill(value);
        ammo = Mathf.Min(ammo + value, ammoPoints);
        ult = Mathf.Min(ult + value, ultPoints);
    }

    /// <summary>
    /// Plays the clip in sounds whose name matches; unknown names play nothing.
    /// </summary>
    public void PlaySound(string name)
    {
        AudioClip clip = sounds.Find(c => c != null && c.name == name);
        if (clip != null)
        {
            audio.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// off turns the lights off; the visor keeps the darkness away. The torch blackness is cleared
    /// either way, and torches set it again after calling this.
    /// </summary>
    public void SetDarkness(bool off)
    {
        darkness.SetActive(off && !powerVisor);
        blackness.SetAlpha(0f);
    }

    public void UpdateDataKeys()
    {
        // The counter shows only while the sector's terminal needs keys.
        dataKeyText.gameObject.SetActive(dataKeysNeeded > 0);
        dataKeyText.text = dataKeys + "/" + dataKeysNeeded;
    }

    /// <summary>
    /// Redraws the minimap ports, which follow the map grid order as the map screen's ports do.
    /// </summary>
    public void UpdateMinimap()
    {
        for (int i = 0; minimap != null && i < map.map.Length && i < minimap.childCount; i++)
        {
            MapPort port = minimap.GetChild(i).GetComponent<MapPort>();
            if (map.map[i] != null && map.map[i].explored)
            {
                port.SetRoom(map.map[i]);
            }
            else
            {
                port.SetEmpty();
            }
        }
    }

    /// <summary>
    /// Frozen in ice for time seconds: no walking or turning. blast tells an ice blast from vapour;
    /// both freeze alike.
    /// </summary>
    public void IceFreeze(float time, bool blast = false)
    {
        iceFreeze = true;
        thawTime = Time.time + time;
    }

    public void Flash(float duration, int count)
    {
        StartCoroutine(flashing(duration, count));
    }

    IEnumerator flashing(float duration, int count)
    {
        for (int i = 0; i < count; i++)
        {
            flash.SetActive(true);
            yield return new WaitForSeconds(duration);
            flash.SetActive(false);
            yield return new WaitForSeconds(duration);
        }
    }

    public void Alarm(float seconds, Finished cb)
    {
        StartCoroutine(alarming(seconds, cb));
    }

    IEnumerator alarming(float seconds, Finished cb)
    {
        alarm.SetActive(true);
        yield return new WaitForSeconds(seconds);
        alarm.SetActive(false);
        if (cb != null)
        {
            cb();
        }
    }

    /// <summary>
    /// The cell shows while a call rings; AnswerCall picks it up (see Update).
    /// </summary>
    public void Ring()
    {
        ringing = true;
        cell.SetActive(true);
    }

    public void StopRing()
    {
        ringing = false;
        cell.SetActive(false);
    }

    public void HangupCell()
    {
        cell.SetActive(false);
    }

    public void Teleport(Vector3 destination)
    {
        StartCoroutine(teleport(destination));
    }

    /// <summary>
    /// Fades out, leaves the room, moves, lets the destination room's trigger set currentRoom, then
    /// enters that room (and its sector) as a corridor would, and fades back in.
    /// </summary>
    IEnumerator teleport(Vector3 destination)
    {
        teleporting = true;
        black.FadeIn(0.25f);
        yield return new WaitForSeconds(0.25f);
        Room from = currentRoom;
        if (from != null)
        {
            from.SendMessage("OnRoomExit");
        }
        controller.enabled = false;
        transform.position = destination;
        controller.enabled = true;
        yield return new WaitForSeconds(0.1f);
        Room to = currentRoom;
        bool newSector = from != null && to != null && to.sector != from.sector;
        if (newSector)
        {
            from.SendMessage("OnSectorExit");
        }
        if (to != null)
        {
            to.SendMessage("OnRoomPreEnter");
            to.SendMessage("OnRoomEnter");
        }
        if (newSector)
        {
            to.SendMessage("OnSectorEnter");
        }
        black.FadeOut(0.25f);
        yield return new WaitForSeconds(0.25f);
        teleporting = false;
    }
}
