/*
 * Manages special weapons kept as child objects: found ones can be cycled, special mode toggled
 * against the primary weapon, and the HUD icon, ammo meter and gun panel materials kept in step.
 * Selecting a weapon activates only that child in special mode. ShieldMode keeps the primary
 * active, and selecting it turns special mode off, which is restored when another weapon is
 * picked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Rewired;

public class WeaponSelector : MonoBehaviour {
    public Image hud;
    public Gun gun;
    public ShotMenu menu;
    public bool special = false;
    public bool prevSpecial = false;
    public bool wasShield = false;
    public bool shieldToggle = false;
    public Material disabledMaterial;
    public List<MeshRenderer> gunPanels = new List<MeshRenderer> ();
    public AmmoMeter ammoMeter;
    public GameObject primary;
    public Material specialInactiveMat;
    public Material specialActiveMat;

    private Rewired.Player input;

    void Start () {
    }

    // Update is called once per frame
    void Update () {
        if (!ReInput.isReady) {
            return;
        }

        if (gun == null) {
            return;
        }

        input = ReInput.players.GetPlayer (0);
        // -1 when the current gun is not among the found ones; then left wraps to the last found
        // gun and right to the first.
        int i = foundGuns.IndexOf (gun);

        // With no found guns there is nothing to switch to.
        if (input.GetButtonDown ("SpecialLeft") && foundGuns.Count > 0) {
            int prev = i - 1;
            if (prev < 0) {
                prev = foundGuns.Count - 1;
            }
            Player.main.PlaySound ("switch");
            SelectWeapon (foundGuns [prev].gameObject.name);
        }

        if (input.GetButtonDown ("SpecialRight") && foundGuns.Count > 0) {
            int next = i + 1;
            if (next >= foundGuns.Count) {
                next = 0;
            }
            Player.main.PlaySound ("switch");
            SelectWeapon (foundGuns [next].gameObject.name);
        }

        // ignore input
        if (Player.main.freeze || Player.main.debugMenu) {
            return;
        }

        // Cycling above runs before this check, so it still works while frozen or in the debug
        // menu; only the toggle is blocked, and also during dialogue.
        if (input.GetButtonDown ("ToggleSpecial") && !Player.main.dialogue.isPlaying) {
            ToggleSpecial ();
        }
    }

    public void ToggleSpecial () {
        Player.main.PlaySound ("switch");
        // ShieldMode can only be switched on with at least its ammo cost; switching off has no
        // check.
        if (!special && gun.gameObject.name == "ShieldMode") {
            if (Player.main.ammo < gun.ammoCost) {
                return;
            }
        }
        special = !special;
        gun.gameObject.SetActive (special);
        primary.SetActive (!special);
        // ShieldMode leaves the primary active, and shieldToggle records this toggle so the next
        // SelectWeapon does not restore special mode.
        if (gun.gameObject.name == "ShieldMode") {
            primary.SetActive (true);
            shieldToggle = true;
        }
        menu.UpdateSelection ();
        UpdateHUD ();
        UpdateGunModel ();
    }

    public void UpdateHUD () {
        if (special) {
            hud.material = hud.defaultMaterial;
            ammoMeter.Enable ();
        } else {
            hud.material = disabledMaterial;
            ammoMeter.Disable ();
        }
    }

    public void UpdateGunModel () {
        foreach (MeshRenderer mr in gunPanels) {
            // Panels light up only in special mode on a weapon other than ShieldMode.
            if (special && gun.name != "ShieldMode") {
                mr.sharedMaterial = specialActiveMat;
            } else {
                mr.sharedMaterial = specialInactiveMat;
            }
        }
    }

    public void FoundWeapon (string name, bool showMessages = true) {
        Transform t = transform.Find (name);
        Gun gun = t.GetComponent<Gun> ();
        if (gun != null) {
            gun.found = true;
        }
        if (!hud.gameObject.activeInHierarchy) {
            hud.gameObject.SetActive (true);
        }
        // Finding a weapon while holding any ammo switches special mode on.
        if (Player.main.ammo > 0) {
            if (!special) {
                primary.SetActive (false);
            }
            special = true;
        }
        SelectWeapon (name);
    }

    public List<Gun> foundGuns {
        get {
            List<Gun> guns = new List<Gun> ();
            foreach (Transform t in transform) {
                Gun gun = t.GetComponent<Gun> ();
                if (gun && gun.found) {
                    guns.Add (gun);
                }
            }
            return guns;
        }
    }

    public List<Gun> guns {
        get {
            // One entry per child, null where a child has no Gun, whereas foundGuns skips those.
            List<Gun> guns = new List<Gun> ();
            foreach (Transform t in transform) {
                guns.Add (t.GetComponent<Gun> ());
            }
            return guns;
        }
    }

    public void SelectWeapon (string name) {
        foreach (Transform t in transform) {
            if (t.name == name) {
                gun = t.gameObject.GetComponent<Gun>();
                if (special) {
                    t.gameObject.SetActive (true);
                } else {
                    // Restores special mode that selecting ShieldMode switched off: with special
                    // on, picking ShieldMode turns it off, and then picking another weapon turns
                    // it back on for that weapon, unless a shield-mode toggle happened in between.
                    if (prevSpecial && wasShield && !shieldToggle) {
                        prevSpecial = false;
                        wasShield = false;
                        ToggleSpecial ();
                    } else {
                        prevSpecial = false;
                        wasShield = false;
                    }
                }
                hud.sprite = gun.activated;
                if (name == "ShieldMode") {
                    primary.SetActive (true);
                    // Entering ShieldMode with special on turns it off and sets prevSpecial for
                    // the restore above.
                    if (special && !shieldToggle) {
                        prevSpecial = true;
                        ToggleSpecial ();
                    }
                    wasShield = true;
                } else {
                    primary.SetActive (!special);
                }
            } else {
                t.gameObject.SetActive (false);
            }
        }
        // Cleared after each selection, so shieldToggle only covers toggles made since the last
        // one.
        shieldToggle = false;
        menu.UpdateSelection ();
        UpdateHUD ();
        UpdateGunModel ();
    }
}
