/*
 * Moves a handed-over object to the child named Spawner and activates it, so BeltExit can loop
 * objects back.
 */
using UnityEngine;

public class BeltEntrance : MonoBehaviour
{
    private Transform spawner;

    void Awake()
    {
        spawner = transform.Find("Spawner");
    }

    public void Enter(GameObject obj)
    {
        obj.transform.position = spawner.position;
        obj.SetActive(true);
    }
}
