/*
 * When a collider tagged Enemy enters, plays this object's particles if they are idle and spawns
 * one sandBurst at height zero, unless the previous burst still exists.
 */
using UnityEngine;

public class SplashTrigger : MonoBehaviour
{
    /** Splash real quick! **/

    public GameObject sandBurst;
    GameObject currBurst;

    new ParticleSystem particles;

    void Awake()
    {
        particles = GetComponent<ParticleSystem>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag != "Enemy") {
            return;
        }
        if (!particles.isPlaying) {
            particles.Play();
        }
        if (currBurst == null) {
            currBurst = Instantiate(sandBurst, transform.position.WithY(0), Quaternion.identity, transform.parent);
        }
    }
}
