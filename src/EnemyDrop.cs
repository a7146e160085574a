/*
 * Spawner that drops an enemy from above. Drop waits delay seconds, then shows the falling sprite
 * and its shadow and plays a sound. Update moves the sprite down at speed until it reaches y <= 0.
 * It then creates the enemy at the spawner's position, adds it to the same room, and destroys the
 * spawner. A drop can start on Awake or on room entry.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class EnemyDrop : MonoBehaviour 
{
    public GameObject enemy;
    public Sprite sprite;
    public float speed;
    public float delay;
    public bool dropOnEnter;
    public bool dropOnAwake;

    bool isDropping;
    Transform dropObj;
    GameObject shadow;

	void Awake() 
	{
        shadow = transform.Find("Shadow").gameObject;
        dropObj = transform.Find("Enemy");
        dropObj.GetComponentInChildren<SpriteRenderer>().sprite = sprite;
        shadow.SetActive(false);
        dropObj.gameObject.SetActive(false);

        if (dropOnAwake)
            Drop();
	}

    void Update()
    {
        if (isDropping)
        {
            dropObj.Translate(0f, -speed * Time.deltaTime, 0f);

            // speed must be positive, or the falling object never reaches y = 0 and no enemy
            // spawns.
            if (dropObj.position.y <= 0f)
            {
                isDropping = false;
                dropObj.gameObject.SetActive(false);
                shadow.SetActive(false);
                var enemyObj = Instantiate(enemy, transform.position, Quaternion.identity, transform.parent);
                enemyObj.SetActive(true);
                var entity = enemyObj.GetComponent<RoomEntity>();
                entity.room = GetComponent<RoomEntity>().room;
                entity.room.entities.Add(entity);
                Destroy(gameObject);
            }
        }
    }

    void OnRoomEnter()
    {
        if (dropOnEnter)
            Drop();
    }

    public void Drop()
    {
        if (isDropping)
            return;

        // Invoke finds the lowercase private drop method by its name and calls it after delay
        // seconds.
        Invoke("drop", delay);
    }

    void drop()
    {
        shadow.SetActive(true);
        dropObj.gameObject.SetActive(true);
        GetComponent<AudioSource>().Play();
        isDropping = true;
    }
}
