using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The special-weapon menu: one child Image per special weapon, named like that weapon's object
/// under the WeaponSelector. Weapons not found yet are hidden; each shown icon gets its weapon's
/// sprite, the selected one keeps its own material and the others get disabledMaterial.
/// </summary>
public class ShotMenu : MonoBehaviour {
    public WeaponSelector selector;
    public Material disabledMaterial;

    public void UpdateSelection () {
        foreach (Gun gun in selector.guns) {
            Transform slot = gun != null ? transform.Find (gun.gameObject.name) : null;
            if (slot == null) {
                continue;
            }
            slot.gameObject.SetActive (gun.found);
            Image icon = slot.GetComponent<Image> ();
            if (icon != null) {
                icon.sprite = gun.activated;
                icon.material = gun == selector.gun ? icon.defaultMaterial : disabledMaterial;
            }
        }
    }
}
