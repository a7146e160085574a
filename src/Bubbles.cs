/*
 * Spawns count copies of prefab as children at this position, waiting a random whole 0 to 4
 * seconds before each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bubbles : MonoBehaviour
{
    public GameObject prefab;
    public int count;

    IEnumerator Start()
    {
        for (int i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(Random.Range(0, 5));
            GameObject.Instantiate(prefab, transform.position, Quaternion.identity, transform);
        }
    }
}
