/*
 * Before each fire, re-aims the sibling Muzzle at random. A coin flip picks a yaw of 160–199 or
 * 135–224 (integer Range excludes its max), and the pitch is -15 to 14.
 */
using System;
using UnityEngine;

public class FinalBossBullets : MonoBehaviour {
    Transform muzzle;

    void Awake() {
        muzzle = transform.parent.Find("Muzzle");
    }

    void OnPreFire() {
        var euler = muzzle.eulerAngles;
        if (UnityEngine.Random.Range(0, 2) == 0) {
            euler.y = 180 + UnityEngine.Random.Range(-20, 20);
        } else {
            euler.y = 180 + UnityEngine.Random.Range(-45, 45);
        }
        euler.x = UnityEngine.Random.Range(-15, 15);
        muzzle.eulerAngles = euler;
    }
}
