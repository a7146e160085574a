/*
 * Blows up on any collision, on a direct call, or after a delay. It spawns the explosion prefab at
 * height 3 under the same parent and hands it this object's room before destroying itself.
 */
using UnityEngine;

public class Exploder : MonoBehaviour
{
    public GameObject brokenPrefab, explodePrefab;
    private float delayTimer;
    private bool delayExplosion;

    private void OnCollisionEnter(Collision col)
    {
        OnExplode();
    }

    public void OnExplode()
    {
        Room room = GetComponent<RoomEntity>().room;
        // The new explosion keeps this object's rotation and parent. Adding it to the room's
        // entity list ties it to the room this object belonged to.
        GameObject go = Instantiate(explodePrefab, transform.position.WithY(3), transform.rotation, transform.parent);
        RoomEntity newEntity = go.GetComponent<RoomEntity>();
        newEntity.room = room;
        room.entities.Add(newEntity);
        Destroy(gameObject);
        // Darkness is lifted while the blast lights the room. Explosion's cleanup turns it back on
        // once the last blast ends.
        if (room.dark && Player.main.currentRoom == room)
            {
                Player.main.SetDarkness(false);
            }
    }

    private void Update()
    {
        if (delayExplosion)
        {
            delayTimer -= Time.deltaTime;
            if (delayTimer < 0)
            {
                OnExplode();
            }
        }
    }

    public void DelayedExplosion(float time)
	{
        // A second request while one is pending is ignored, so repeated blasts cannot push the
        // timer back.
        if (!delayExplosion)
        {
            delayTimer = time;
            delayExplosion = true;
        }
	}
}
