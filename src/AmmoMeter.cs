/*
 * Draws the player's ammo HUD: a segmented bar whose sprite and width follow ammo capacity, a fill
 * mask sized to current ammo, an ult gauge, and a popup that totals recent ammo pickups. Update
 * polls Player.main and redraws each part when its cached last value changes, and it also redraws
 * the fill on every frame of a refill window. Refill opens that window for two seconds, and the
 * same Update counts it down. Start runs UpdateMeterCount before UpdateMeterAmmo because the fill
 * width is measured from the bar sprite that the first call sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AmmoMeter : MonoBehaviour {
    public const int ammoPointsPerLevel = 32;
    public List<Sprite> levelBars = new List<Sprite> ();
    public Material disabledMaterial;

    public RectTransform ultMeter;
    public GameObject ultBlinker;
    public DialogueCall ultCall;

    private int lastAmmoPoints;
    private float lastAmmo;
    private int lastUltPoints;

    private int refillStartAmmo;
    private float refillTimer;
    private int refillCollected;
    public GameObject refillUI;
    private Text refillAmmoText;

    private RectTransform ammoMask;
    private Image ammoBars;
    private Transform weaponHighlight;
    private Transform normalMeter;
    private Transform extendedMeter;
    private RectTransform ammoBg;

    private bool refilling {
        get {
            return refillTimer > 0;
        }
    }

    /// <summary>
    /// Capacity level minus one, by integer division: ammoPoints 64 gives 1, 32 gives 0, and
    /// anything under 32 gives -1, for which UpdateMeterCount leaves the sprite unchanged.
    /// </summary>
    private int upgradeLevel {
        get {
            return (Player.main.ammoPoints / ammoPointsPerLevel) - 1;
        }
    }

    void Awake () {
        ammoMask = transform.Find ("AmmoMask").GetComponent<RectTransform> ();
        ammoBars = ammoMask.Find ("Bars").GetComponent<Image> ();
        refillAmmoText = refillUI.transform.Find ("AmmoAmount").gameObject.GetComponent<Text> ();
        weaponHighlight = transform.Find ("Selected").Find ("Enabled");
        normalMeter = transform.Find ("Normal");
        extendedMeter = transform.Find ("Extended");
        ammoBg = transform.Find ("AmmoBG").GetComponent<RectTransform> ();
    }

    // Use this for initialization
    void Start () {
        UpdateMeterCount ();
        UpdateMeterAmmo ();
        UpdateUltMeter ();
    }

    public void Enable () {
        weaponHighlight.gameObject.SetActive (true);
        Color tmpColor = ammoBars.color;
        tmpColor.a = 1f;
        ammoBars.color = tmpColor;
    }

    public void Disable () {
        weaponHighlight.gameObject.SetActive (false);
        Color tmpColor = ammoBars.color;
        tmpColor.a = 0.25f;
        ammoBars.color = tmpColor;
    }

    void UpdateUltMeter () {
        Vector3 scale = ultMeter.localScale;
        // Fill fraction of the gauge, e.g. ult 30 of 60 scales it to half height; the float cast
        // keeps integer division from rounding it to 0.
        scale.y = ((float) Player.main.ult) / Player.main.ultPoints;
        ultMeter.localScale = scale;
        lastUltPoints = Player.main.ult;
        // Only runs when ult changes, so landing exactly on the maximum fires the sound and call
        // once per fill rather than every frame.
        if (Player.main.ult == Player.main.ultPoints) {
            Player.main.PlaySound ("ultready");
            if (ultCall != null) {
                if (Player.main.currentRoom.EnemyCount () > 0) {
                    // Delay the call until the room is cleared
                    Player.main.currentRoom.pendingCall = ultCall;
                } else {
                    ultCall.Call ();
                }
            }
            ultBlinker.SetActive (true);
        } else {
            ultBlinker.SetActive (false);
        }
    }

    void UpdateMeterCount () {
        RectTransform barsRect = ammoBars.GetComponent<RectTransform> ();

        if (upgradeLevel >= 2 && !extendedMeter.gameObject.activeInHierarchy) {
            normalMeter.gameObject.SetActive (false);
            extendedMeter.gameObject.SetActive (true);
        } else if (upgradeLevel < 2 && !normalMeter.gameObject.activeInHierarchy) {
            normalMeter.gameObject.SetActive (true);
            extendedMeter.gameObject.SetActive (false);
        }

        // levelBars is indexed by upgradeLevel, so it needs an entry for every reachable level;
        // bar and background both take that sprite's pixel width.
        if (upgradeLevel >= 0 && ammoBars.sprite != levelBars [upgradeLevel]) {
            ammoBars.sprite = levelBars [upgradeLevel];
            Vector2 sizeDelta = barsRect.sizeDelta;
            sizeDelta.x = levelBars [upgradeLevel].textureRect.width;
            barsRect.sizeDelta = sizeDelta;
            ammoBg.sizeDelta = sizeDelta;
        }

        lastAmmoPoints = Player.main.ammoPoints;
    }

    void UpdateMeterAmmo () {
        // The mask is a fraction of the sprite width plus one; the fraction depends on which
        // 32-point band ammo lies in and how many bands the level splits the bar into.
        float barsLength = ammoBars.sprite.textureRect.width + 1;
        float barPct = 0;

        if (Player.main.ammo > 0 && Player.main.ammo <= ammoPointsPerLevel) {
            if (upgradeLevel >= 2) {
                barPct = 0.334f;
            } else if (upgradeLevel >= 1) {
                barPct = 0.5f;
            } else {
                barPct = 1;
            }
            barPct = Player.main.ammo / ((float) AmmoMeter.ammoPointsPerLevel) * barPct;
        } else if (Player.main.ammo > ammoPointsPerLevel && Player.main.ammo <= (ammoPointsPerLevel * 2)) {
            if (upgradeLevel >= 2) {
                barPct = 0.334f;
            } else {
                barPct = 0.5f;
            }
            // First band full plus a share of the second: at level 1, ammo 48 gives 0.5 + 16/32 ×
            // 0.5 = 0.75.
            barPct += ((Player.main.ammo - ammoPointsPerLevel) / ((float) AmmoMeter.ammoPointsPerLevel)) * barPct;
        } else if (Player.main.ammo > (ammoPointsPerLevel * 2) && Player.main.ammo <= (ammoPointsPerLevel * 3)) {
            // The first two bands count as 0.667 here; at level 3 each later band adds 0.166
            // instead of 0.334, e.g. ammo 80 gives 0.667 + 16/32 × 0.166 = 0.75, while at level 2
            // it gives 0.834.
            barPct = 0.667f;
            if (upgradeLevel >= 3) {
                barPct += ((Player.main.ammo - (ammoPointsPerLevel * 2)) / ((float) AmmoMeter.ammoPointsPerLevel)) * 0.166f;
            } else {
                barPct += ((Player.main.ammo - (ammoPointsPerLevel * 2)) / ((float) AmmoMeter.ammoPointsPerLevel)) * 0.334f;
            }
        } else if (Player.main.ammo > ammoPointsPerLevel * 3) {
            barPct = 0.833f;
            barPct += ((Player.main.ammo - (ammoPointsPerLevel * 3)) / ((float) AmmoMeter.ammoPointsPerLevel)) * 0.166f;
        }

        Vector2 sizeDelta = ammoMask.sizeDelta;
        sizeDelta.x = barsLength * barPct;
        ammoMask.sizeDelta = sizeDelta;
        lastAmmo = Player.main.ammo;
    }

    // Update is called once per frame
    void Update () {
        if (lastAmmoPoints != Player.main.ammoPoints) {
            UpdateMeterCount ();
        }

        if (lastAmmo != Player.main.ammo) {
            UpdateMeterAmmo ();
        }

        if (lastUltPoints != Player.main.ult) {
            UpdateUltMeter ();
        }

        // refillTimer starts at 0, so the first frame also enters here and drops it below zero;
        // after that this branch runs only during a refill window.
        if (refillTimer >= 0) {
            refillTimer -= Time.deltaTime;
            // Ammo falling below its value at the start of the refill means it is being spent,
            // which closes the popup at once.
            if (refillStartAmmo > Player.main.ammo) {
                refillTimer = -1;
            }
            UpdateMeterAmmo ();
            refillUI.SetActive (refilling);
        } else {
            refillCollected = 0;
        }
    }

    /// <summary>
    /// Pickups within two seconds of each other add up in one popup: Refill(5) then Refill(3) shows
    /// 8. Each call restarts the timer, but only the first one captures the start ammo.
    /// </summary>
    public void Refill (int amt) {
        if (!refilling) {
            refillStartAmmo = Player.main.ammo;
        }
        refillCollected += amt;
        refillAmmoText.text = refillCollected.ToString ();
        refillTimer = 2f;
    }
}
