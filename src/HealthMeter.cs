/*
 * Draws the player's health as a row of heart images and tints the screen as health drops. Update
 * polls Player.main and redraws only when hit points or health differ from the values cached at
 * the last redraw. UpdateHeartCount shows one heart per heartSize hit points. UpdateHeartHealth
 * picks each heart's fill sprite, blinks the masks for lost points and clamps health to hit
 * points. UpdatePostEffects sets saturation and vignette from whole health points. The first heart
 * flashes while health is within one heart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthMeter : MonoBehaviour
{
    /// <summary>
    /// Fill sprites from empty at index 0 to full at the last index, so a heart holds Count-1
    /// points.
    /// </summary>
    public List<Sprite> heartPhases = new List<Sprite>();
    /// <summary>
    /// Built from grandchildren in Awake, in hierarchy order, so masks[i] is the mask for health
    /// point i.
    /// </summary>
    List<Transform> masks = new List<Transform>();
    int lastHitPoints;
    float lastHealth;

    Image firstHeart;

    void Awake()
    {
        // Each child is a heart, and each heart's own children are its masks.
        foreach (Transform child in transform)
        {
            foreach (Transform mask in child.transform)
            { 
                masks.Add(mask);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Child 0 is the heart that flashes at low health in Update.
        firstHeart = transform.GetChild(0).GetComponent<Image>();
    }

    /// <summary>
    /// Health points per heart. With 5 phases this is 4.
    /// </summary>
    public int heartSize { 
        get {return heartPhases.Count-1;}
    }

    void UpdateHeartCount()
    {
        // Example: 5 phases and 12 hit points give 12 / 4 = 3 hearts. Integer division drops any
        // leftover points.
        int count = Player.main.hitPoints / (heartPhases.Count-1);

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(child.GetSiblingIndex() < count);
        }

        lastHitPoints = Player.main.hitPoints;
    }

    void UpdateHeartHealth()
    {
        if (Player.main.health > Player.main.hitPoints)
        {
            Player.main.health = Player.main.hitPoints;
        }
        // Flooring means 5.7 health fills hearts as 5.
        int health = Mathf.FloorToInt(Player.main.health);

        foreach (Transform child in transform)
        {
            int slot = child.GetSiblingIndex();
            // With heartSize 4, slot 1 covers health 4 to 8. A health of 6 falls between, so it
            // gets heartPhases[6 - 4] = heartPhases[2].
            int thresholdLow = slot * heartSize;
            int thresholdHigh = (slot+1) * heartSize;

            if (health <= thresholdLow)
            {
                child.GetComponent<Image>().sprite = heartPhases[0];
            }
            else if (health >= thresholdHigh)
            {
                child.GetComponent<Image>().sprite = heartPhases[heartPhases.Count-1];
            }
            else
            {
                child.GetComponent<Image>().sprite = heartPhases[health - thresholdLow];
            }
        }

        // Example: lastHealth 8 and health 6 give diff 2, so masks 6 and 7 blink. On a heal, diff
        // is zero or negative and the loop does not run.
        int diff = Mathf.FloorToInt(lastHealth) - health;

        for (int i = health; i < health + diff; i++)
        {
            // Any exception is swallowed, for example when the index runs past the mask list or
            // the mask has no ImageBlinker, so the rest of the redraw still completes.
            try
            {
                masks[i].GetComponent<ImageBlinker>().Blink();
            }
            catch (System.Exception)
            {
                
            }
        }

        // Stores the unfloored value so Update's comparison spots any change, even within the same
        // whole point.
        lastHealth = Player.main.health;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs the heart count first, so health is drawn against the current set of visible
        // hearts.
        if (lastHitPoints != Player.main.hitPoints)
        {
            UpdateHeartCount();
        }
        if (lastHealth != Player.main.health)
        {
            UpdateHeartHealth();
            UpdatePostEffects();
        }

        if (Player.main.health <= heartSize)
        {
            // Time.time * 10 counts tenths of a second. Tenths 0 to 4 of each second hide the
            // heart and 5 to 9 show it, so it blinks once a second.
            if (Mathf.FloorToInt(Time.time * 10) % 10 < 5)
            {
                firstHeart.enabled = false;
            }
            else
            {
                firstHeart.enabled = true;
            }
        }
        else
        {
            firstHeart.enabled = true;
        }
    }

    void UpdatePostEffects()
    {
        // Whole health points 0 to 4 step from heavy desaturation and full vignette down to mild.
        // Five or more restores normal saturation with a near-zero vignette.
        switch (Mathf.FloorToInt(Player.main.health))
        {
            case 0:
            case 1:
                Player.main.posteffects.SetSaturation(-80);
                Player.main.posteffects.SetVignette(1f);
                break;
            case 2:
                Player.main.posteffects.SetSaturation(-65);
                Player.main.posteffects.SetVignette(0.75f);
                break;
            case 3:
                Player.main.posteffects.SetSaturation(-50);
                Player.main.posteffects.SetVignette(0.5f);
                break;
            case 4:
                Player.main.posteffects.SetSaturation(-25);
                Player.main.posteffects.SetVignette(0.25f);
                break;
            default:
                Player.main.posteffects.SetSaturation(0);
                Player.main.posteffects.SetVignette(0.01f);
                break;
        }
    }
}
