/*
 * Makes a cube that, after Activate, drifts toward the player across the ground plane and raises a
 * glitch effect as it nears. Up close it also sinks and darkens the screen, and within 2 units it
 * loads scene index 1. Update does nothing during minigames, while paused, or when the player's
 * sector index is not 7. Otherwise the shadow is kept at 0.01 beneath the cube.
 */
using UnityEngine;

public class HowlingCube : MonoBehaviour {
    public float followSpeed = 5f;
    public float glitchRadius = 150f;
    public float lowerRadius = 12f;
    public float lowerHeight = 8f;
    public bool activated;
    public AudioClip activateSound;

    GameObject glitchCube;
    Transform shadow;
    float startHeight;
    void Awake() {
        glitchCube = transform.Find("Cube").gameObject;
        shadow = transform.Find("Shadow");
        startHeight = transform.position.y;
    }

    void Update() {
        if (GameManager.main.inMinigame || Player.main.paused || Player.main.currentRoom.sector.index != 7) return;
        if (activated) {
            Vector3 dir = (Player.main.transform.position.WithY(0f) - transform.position.WithY(0f)).normalized;
            transform.Translate(dir * followSpeed * Time.deltaTime, Space.World);
            float dist = Vector3.Distance(Player.main.transform.position.WithY(0f), transform.position.WithY(0f));
            if (dist <= glitchRadius) {
                // The glitch scales linearly with closeness, e.g. 75 units away within the default
                // 150 radius gives 0.5.
                Player.main.posteffects.SetGlitch(1f - dist / glitchRadius);
            } else {
                Player.main.posteffects.SetGlitch(0f);
            }
            if (dist <= lowerRadius) {
                float h = Mathf.Lerp(startHeight, lowerHeight, 1f - dist / lowerRadius);
                transform.position = transform.position.WithY(h);
                    // Alpha is (closeness + 0.25) squared, so it jumps to 0.0625 on entering
                    // lowerRadius and passes 1 once within a quarter of the radius, 3 units at the
                    // default 12.
                    Player.main.black.SetAlpha(Mathf.Pow((1f - dist / lowerRadius + 0.25f), 2f));
                    if (dist <= 2f) {
                        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
                    }
                } else {
                    Player.main.black.SetAlpha(0f);
                }
        }
        shadow.position = transform.position.WithY(0.01f);
    }

    public void Activate() {
        activated = true;
        Player.main.audio.PlayOneShot(activateSound);
        glitchCube.SetActive(true);
    }
}
