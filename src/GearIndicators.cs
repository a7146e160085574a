/*
 * Restores the default UI material on the armor, boots, visor and blaster icons each time the
 * object is enabled, for each power-up the player has. It reads flags on Player.main and looks up
 * the icons as named children. An icon whose flag is false keeps whatever material it already had.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearIndicators : MonoBehaviour
{
    public Material disabledMaterial;

    void OnEnable()
    {
        if (Player.main.powerArmor)
        {
            transform.Find("Armor").GetComponent<Image>().material = transform.Find("Armor").GetComponent<Image>().defaultMaterial;
        }
        if (Player.main.powerBoots)
        {
            transform.Find("Boots").GetComponent<Image>().material = transform.Find("Armor").GetComponent<Image>().defaultMaterial;
        }
        if (Player.main.powerVisor)
        {
            transform.Find("Visor").GetComponent<Image>().material = transform.Find("Armor").GetComponent<Image>().defaultMaterial;
        }
        if (Player.main.powerBlaster)
        {
            transform.Find("Blaster").GetComponent<Image>().material = transform.Find("Armor").GetComponent<Image>().defaultMaterial;
        }
         
    }
}
