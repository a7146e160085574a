/*
 * Draws one map cell: a shape sprite for the room's exits, plus an optional special icon that
 * blinks when a container's key is held. MapManager calls SetRoom, SetNearby or SetEmpty on each
 * cell. Every public method goes through Refresh first, so the child images are found even if
 * Awake has not run yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPort : MonoBehaviour
{
    public MapSprites mapSprites;

    Image shape;
    Image special;

    void Awake()
    {
        Refresh();
    }

    /// <summary>
    /// Looks up the "Shape" and "Special" children only while the cached images are still null.
    /// </summary>
    void Refresh()
    {
        if (shape == null)
        {
            shape = transform.Find("Shape").GetComponent<Image>();
        }
        if (special == null)
        {
            special = transform.Find("Special").GetComponent<Image>();
        }
    }

    public void SetRoom(MapManager.MapRoom room)
    {
        Refresh();

        shape.sprite = mapSprites.GetSprite(room.shape);
        if (room.special)
        {
            special.gameObject.SetActive(true);
            special.sprite = room.sprite;
            
            ImageBlinker blinker = special.GetComponent<ImageBlinker>();
            // Example: a sprite named "containerRed" gives "red". The blinker runs only when the
            // name starts with "container" and the player's keys contain that remainder.
            string sealStr = special.sprite.name.Replace("container", string.Empty).ToLower();
            if (blinker != null && special.sprite.name.StartsWith("container") && Player.main.keys.Contains(sealStr))
            {
                blinker.enabled = true;
            }
            else if (blinker != null)
            {
                blinker.enabled = false;
            }
        }
        else
        {
            HideSpecial();
        }
    }

    public void HideSpecial()
    {
        Refresh();
        special.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the empty-cell sprite and hides the special icon.
    /// </summary>
    public void SetEmpty()
    {
        HideSpecial();
        shape.sprite = mapSprites.empty;
    }

    /// <summary>
    /// Marks an unexplored cell beside explored ground and hides the special icon.
    /// </summary>
    public void SetNearby()
    {
        HideSpecial();
        shape.sprite = mapSprites.nearby;
    }
}
