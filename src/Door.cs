/*
 * Animated door. It plays its frames forward to close and backward to open, at fps frames per
 * second, with the collider on while closed. Open and Close each stop any running animation first,
 * so only one coroutine drives the sprite. A door that starts open is hidden and not blocking from
 * Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Door : MonoBehaviour
{
    public Sprite[] frames;
    public int fps = 8;
    public bool destroyOnOpen = false;
    public bool open = true;
    public bool openOnRoomUnlock = true;
    public AudioClip openSound;
    public AudioClip closeSound;

    private SpriteRenderer renderer;
    private BoxCollider collider;

    Coroutine co;

    void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        collider = GetComponent<BoxCollider>();

        if (open)
        {
            renderer.enabled = false;
            collider.enabled = false;
        }
        
    }

    public void Open()
    {
        if (co != null)
            StopCoroutine(co);

        // A coroutine cannot start on an inactive object, so Open only stops the current animation
        // there.
        if (!gameObject.activeInHierarchy)
            return;

        co = StartCoroutine(PlayOpen());
    }

    public void Close()
    {
        if (co != null)
            StopCoroutine(co);

        co = StartCoroutine(PlayClose());
    }

    IEnumerator PlayClose()
    {
        int frame = 0;
        renderer.enabled = true;
        collider.enabled = true;
        if (closeSound != null)
            GetComponent<AudioSource>().PlayOneShot(closeSound);

        while (true)
        {
            renderer.sprite = frames[frame];
            // The index wraps to 0 after the last sprite, which marks the end. With 4 frames,
            // sprites 0 to 3 are shown and open turns false right after sprite 3, with no wait.
            frame = (frame + 1) % frames.Length;

            if (frame == 0)
            {
                open = false;
                break;
            }

            yield return new WaitForSeconds(1f / fps);
        }
    }

    IEnumerator PlayOpen()
    {
        int frame = 0;
        renderer.enabled = true;
        if (openSound != null)
            GetComponent<AudioSource>().PlayOneShot(openSound);

        while (true)
        {
            renderer.sprite = frames[frames.Length - 1 - frame];
            frame = (frame + 1) % frames.Length;

            if (frame == 0)
            {
                // The collider is turned off first, and the last sprite stays visible for one more
                // frame time before it is hidden.
                collider.enabled = false;
                yield return new WaitForSeconds(1f / fps);
                renderer.enabled = false;
                open = true;

                if (destroyOnOpen)
                {
                    SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
                    Destroy(gameObject, 1f);
                }
                break;
            }

            yield return new WaitForSeconds(1f / fps);
        }
    }
}
