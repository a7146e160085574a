/*
 * A chest that Appear can show once. A bullet opens it when no key is needed or the player holds
 * its key. Touching it while lacking the key starts the dialogue call. Opening happens only once:
 * it spawns item at its position, disables its collider, animates the sides, sends Tombstone, and
 * hides the top and sides 0.2 seconds later.
 */
using UnityEngine;
using UnityEngine.Events;

public class Container : MonoBehaviour
{
    public GameObject item;
    public string key;
    public AudioClip clinkSound;
    public Material normalMaterial;

    public DialogueCall call;
    public UnityEvent OnTouch;

    private Transform top;
    private Transform sides;
    private bool used;

    void Awake()
    {
        top = transform.Find("Top");
        sides = transform.Find("Sides");
    }

    public void Appear()
    {
        // A container that is already active or already used is left alone, so the secret sound
        // plays only once.
        if (!gameObject.activeInHierarchy && !used)
        {
            gameObject.SetActive(true);
            Player.main.PlaySound("secret");
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            OnTouch.Invoke();

            if (key != string.Empty && !Player.main.keys.Contains(key))
                if (call != null)
                    call.Call();
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Non-bullet collisions and hits after opening do nothing.
        if (col.gameObject.layer != LayerMask.NameToLayer("Bullets") || used)
            return;

        if (key != string.Empty && !Player.main.keys.Contains(key))
        {
            GetComponent<AudioSource>().PlayOneShot(clinkSound);
        }
        else
        {
            used = true;
            var spawnedItem = GameObject.Instantiate(item, transform.position, Quaternion.identity, transform.parent);
            spawnedItem.SetActive(true);
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<AudioSource>().Play();

            foreach (Transform side in sides)
            {
                side.GetComponent<SpriteAnimator>().enabled = true;
            }

            SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);

            LeanTween.delayedCall(.2f, delegate ()
            {
                top.gameObject.SetActive(false);
                sides.gameObject.SetActive(false);
            });
        }
    }

    void OnRoomEnter()
    {
        // Only containers that need a key reset their side materials on room entry.
        if (key != string.Empty)
        {
            foreach (Transform side in sides)
            {
                side.GetComponent<SpriteRenderer>().sharedMaterial = normalMaterial;
            }
        }
    }
}
