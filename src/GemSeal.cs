/*
 * Takes gems from a player who stands facing the same way as the seal, and shows how many are
 * still needed. Gems go in batches of up to three, at a rate that speeds up after two seconds, and
 * the total is saved under the seal's uuid. When the total is reached, or on room entry in god
 * mode, it beeps four times, explodes, clears its minimap mark and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GemSeal : MonoBehaviour
{
    public int gemsNeeded;
    public int gemsTaken;
    public GameObject explosionPrefab;
    public UnityEvent onInteract, onDetonate;
    public TextMesh counter;
    private SpriteAnimator animator;
    private AudioSource audio;
    private float nextTakeTime, startTakeTime;
    public float slowGPS = 2f, fastGPS = 4f;
    private string uuid;

    void Awake()
	{
        Transform childTransform = transform.GetChild(0);
        animator = childTransform.GetComponent<SpriteAnimator>();
        audio = childTransform.GetComponent<AudioSource>();
	}

    // Start is called before the first frame update
    void Start()
    {
        uuid = GetComponent<RoomEntity>().uuid;
        counter.text = (gemsNeeded - gemsTaken).ToString();
    }

    void OnRoomEnter()
	{
        counter.text = (gemsNeeded - gemsTaken).ToString();

        // Adds "gem" to the player's seals only once.
        if (!Player.main.seals.Contains("gem"))
		{
            Player.main.seals.Add("gem");
        }

        if (Player.main.godMode)
		{
            StartCoroutine(detonate());
        }
    }

    void OnTriggerEnter(Collider col)
	{
        if (col.gameObject != Player.main.gameObject)
        {
            return;
        }

        // The player must face within 45 degrees of the seal's forward direction, so approaching
        // from the other side does nothing.
        if (Vector3.Angle(Player.main.transform.forward, transform.forward) > 45f)
        {
            return;
        }

        onInteract.Invoke();

        if (Player.main.gems == 0)
		{
            Player.main.typer.DisplayMessage("INSUFFICIENT GEMS");
		} else
		{
            Player.main.typer.DisplayMessage("DEPOSITING GEMS...");
            startTakeTime = Time.time;
            // With nextTakeTime set to now, the first batch is taken on a later stay check, since
            // that check needs time to be strictly greater. startTakeTime marks when the faster
            // rate begins.
            nextTakeTime = Time.time;
        }
    }

    void OnTriggerStay(Collider col)
	{
        if (col.gameObject != Player.main.gameObject)
        {
            return;
        }
        if (Vector3.Angle(Player.main.transform.forward, transform.forward) > 45f)
        {
            return;
        }
        if (Time.time > nextTakeTime)
		{
            if (Player.main.gems > 0)
			{
                // With 7 gems, successive ticks take 3, 3, then 1.
                int take = 3;
                if (Player.main.gems < take)
                {
                    take = Player.main.gems;
                }
                for (int i = take; i > 0; i--)
                {
                    Player.main.gems--;
                    gemsTaken++;
                }

                // Progress is saved under this seal's uuid after every batch.
                GameManager.main.gemSeals[uuid] = gemsTaken;
                Player.main.PlaySound("coin");
                counter.text = (gemsNeeded - gemsTaken).ToString();
                // Up to three are taken whatever remains, so gemsTaken can pass gemsNeeded, and >=
                // still detonates.
                if (gemsTaken >= gemsNeeded)
                {
                    StartCoroutine(detonate());
                } else if (Player.main.gems == 0)
                {
                    Player.main.typer.DisplayMessage("INSUFFICIENT GEMS");
                } else
                {
                    // With the defaults, the next batch comes 0.5 s later. Once 2 s have passed
                    // since the player entered, it comes every 0.25 s.
                    float gps = (Time.time > startTakeTime + 2f) ? fastGPS : slowGPS;
                    nextTakeTime = Time.time + 1f / gps;
                }
			}
		}
	}

    IEnumerator detonate()
	{
        onDetonate.Invoke();
        // Disabling the collider stops trigger calls, so no more gems are taken during the
        // one-second countdown.
        GetComponent<BoxCollider>().enabled = false;
        animator.fps = 24;
        audio.Play();
        yield return new WaitForSeconds(0.25f);
        audio.Play();
        yield return new WaitForSeconds(0.25f);
        audio.Play();
        yield return new WaitForSeconds(0.25f);
        audio.Play();
        yield return new WaitForSeconds(0.25f);
        // After four beeps 0.25 s apart, the explosion spawns at height 6 under the same parent.
        Instantiate(explosionPrefab, transform.position.WithY(6), transform.rotation, transform.parent);
        Room room = GetComponent<RoomEntity>().room;
        room.minimapSpecial = null;
        Player.main.map.UpdateRoom(room);
        Player.main.UpdateMinimap();
        // Any component on this object that handles Tombstone gets it before the seal is
        // destroyed.
        SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
	}
}
