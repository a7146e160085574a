/*
 * Plays the attached AudioSource when an object on the Bullets or EnemyBullets layer hits it;
 * collisions from other layers are ignored.
 */
using UnityEngine;

public class InvisibleWall : MonoBehaviour {
    void OnCollisionEnter(Collision col) {
        if (col.gameObject.layer != LayerMask.NameToLayer("Bullets") && col.gameObject.layer != LayerMask.NameToLayer("EnemyBullets"))
            return;
        GetComponent<AudioSource>().Play();
    }
}
