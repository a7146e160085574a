/*
 * Turns a cannon sprite to face the player each frame. On OnPreShoot it plays its audio unless the
 * audio is already playing, so rapid shots don't restart the clip.
 */
using UnityEngine;

public class FireCannon : MonoBehaviour {
    public Sprite frontAngle;
    public Sprite sideAngle;

    SpriteRenderer renderer;
    Slider slider;
    AudioSource audio;

    void Awake() {
        renderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        slider = GetComponent<Slider>();
        audio = GetComponent<AudioSource>();
    }

    void Update() {
        if (Player.main.freeze) return;
        // Angle sprites based on player position
        Vector3 dir = transform.position - Player.main.transform.position;
        // Signed angles beyond ±135 or inside ±45 show the front sprite. The rest show the side
        // sprite, flipped when positive, e.g. 90 flips and -90 doesn't.
        int angle = Mathf.FloorToInt(Vector3.SignedAngle(dir, transform.right, transform.up));
        if (angle > 135 || angle < -135) {
            renderer.sprite = frontAngle;
        } else if (angle < 45 && angle > -45) {
            renderer.sprite = frontAngle;
        } else if (angle < 0) {
            renderer.sprite = sideAngle;
            renderer.flipX = false;
        } else {
            renderer.sprite = sideAngle;
            renderer.flipX = true;
        }
    }

    void OnPreShoot() {
        if (!audio.isPlaying) {
            audio.Play();
        }
    }
}
