/*
 * Shared enemy base that holds health, applies damage with knockback and a frozen bonus, and
 * handles death by notifying the room and the object itself. It also deals contact damage to the
 * player on a cooldown and spawns loot. Subclasses override Start and OnDeath. The frozen and room
 * lookups cache their components on first use. Drop places pickups at the offset of the Sprite
 * child recorded in Awake.
 */
using UnityEngine;

public class BaseEnemy : MonoBehaviour
{
    public int hitPoints = 1;
    public float health;
    public bool alive = true;
    public float knockback;
    public bool lockMove;
    public bool lockAttack;
    public GameObject heartPrefab;
    public GameObject gemPrefab;
    public GameObject energyPrefab;
    public int gemCount = 1;
    public int energyCount = 1;
    public int attackPoints = 1;

    public bool skipRoomKill;

    public Respawner respawner;

    protected RoomEntity roomEntity;

    private FreezableEnemy _freezableEnemy;
    /// <summary>
    /// Time of the last hit dealt to the player, shared by both Attack overloads for the
    /// half-second cooldown.
    /// </summary>
    private float lastAttack;

    public SpriteMaterialFlasher flasher;
    public MeshMaterialFlasher meshFlasher;

    public AudioSource audio;

    /// <summary>
    /// Searches this object and its ancestors for FreezableEnemy, so a freeze component on an
    /// enclosing object also counts.
    /// </summary>
    private bool frozen
    {
        get
        {
            if (_freezableEnemy == null)
            {
                _freezableEnemy = GetComponentInParent<FreezableEnemy>();
            }
            if (_freezableEnemy != null)
            {
                return _freezableEnemy.isFrozen;
            }
            return false;
        }
    }

    protected Room room
    {
        get
        {
            if (roomEntity == null)
            {
                roomEntity = GetComponent<RoomEntity>();
            }
            if (roomEntity != null)
            {
                return roomEntity.room;
            }
            return null;
        }
    }

    protected Vector3 spriteOffset;

    void Awake()
    {
        spriteOffset = Vector3.zero;
        var sprite = transform.Find("Sprite");
        if (sprite != null)
        {
            // Kept so Drop spawns pickups where the sprite sits rather than at the root pivot.
            spriteOffset = sprite.localPosition;
        }
    }

    public void ConstrainToRoom()
    {
        if (room == null)
        {
            return;
        }

        if (!room.bounds.Contains(transform.position))
        {
            // Snaps an escaped enemy to the nearest point on the room bounds; positions already
            // inside are left alone.
            transform.position = room.bounds.ClosestPoint(transform.position);
        }
    }

    public Collider collider
    {
        get
        {
            // A BoxCollider wins over a CharacterController when both are present; null when
            // neither exists.
            BoxCollider boxCollider = GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                return boxCollider;
            }

            CharacterController controller = GetComponent<CharacterController>();
            if (controller != null)
            {
                return controller;
            }

            return null;
        }
    }

    public virtual void Start()
    {
        // Zero means unset, so health starts from hitPoints; a nonzero preset health is kept.
        if (health == 0)
        {
            health = hitPoints;
        }

        flasher = GetComponent<SpriteMaterialFlasher>();
        meshFlasher = GetComponent<MeshMaterialFlasher>();
        roomEntity = GetComponent<RoomEntity>();
    }

    public void Knockback()
    {
        CharacterController controller = GetComponent<CharacterController>();
        // Checked against health before this hit is subtracted, so an enemy at 1 or less is not
        // pushed. The direction is flattened after normalizing, so a height gap shortens the push.
        if (health > 1 && controller != null)
        {
            var dir = Vector3.Normalize(Player.main.transform.position - transform.position).WithY(0);
            controller.Move(-dir * knockback);
        }
    }

    public virtual void OnDamage(float amount)
    {
        if (!alive)
        {
            return;
        }

        Knockback();
        if (frozen)
        {
            // Frozen enemies take double damage, at least 1: a 0.3 hit becomes 1 and a 3 hit
            // becomes 6.
            amount *= 2;
            amount = Mathf.Max(1, amount);
        }
        health -= amount;
        // Zero or negative amounts still change health but never flash or kill.
        if (amount > 0)
        {
            if (flasher != null)
            {
                flasher.Flash(0, 0.08f);
            }
            if (meshFlasher != null)
            {
                meshFlasher.Flash(0, 0.08f);
            }

            if (health <= 0)
            {
                OnDeath();
            }
        }
    }

    public virtual void OnDeath()
    {
        alive = false;
        // Records the kill on the respawner.
        if (respawner != null)
        {
            respawner.killed = true;
        }
        if (!skipRoomKill)
        {
            if (room != null)
            {
                room.SendMessage("EnemyKilled", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                // Without a room of its own, the kill is credited to the room the player is in.
                Player.main.currentRoom.SendMessage("EnemyKilled", SendMessageOptions.DontRequireReceiver);
            }
        }
        gameObject.SendMessage("Tombstone", SendMessageOptions.DontRequireReceiver);
    }

    public void Attack(int amount, bool knockback = true)
    {
        // Calls within 0.5 s of the last landed hit, or while attacks are locked, do nothing and
        // leave the timer unchanged.
        if (Time.time < lastAttack + 0.5f || lockAttack)
        {
            return;
        }

        // The push direction is opposite the player's facing, scaled by 300, not away from this
        // enemy.
        var hitDir = -Player.main.transform.forward * 300;
        if (knockback)
        {
            Player.main.OnDamage(amount, hitDir);
        }
        else
        {
            Player.main.OnDamage(amount, Vector3.zero);
        }
        lastAttack = Time.time;
    }

    public void Attack()
    {
        Attack(attackPoints, true);
    }

    private void SetRespawner(Respawner r)
    {
        respawner = r;
    }

    private void OnFreeze()
    {
        lockMove = true;
    }

    private void OnUnfreeze()
    {
        lockMove = false;
    }

    public void Drop()
    {
        var owner = GetComponent<RoomEntity>();
        Room room;
        if (owner == null)
        {
            // Enemies without their own RoomEntity take the room of their parent's RoomEntity.
            room = transform.parent.GetComponent<RoomEntity>().room;
        }
        else
        {
            room = owner.room;
        }

        float heartChance = 0;
        if (Player.main.health > 4)
        {
            heartChance = 0.1f;
        }
        else
        {
            heartChance = 0.2f;
        }

        // On a room flagged lastBoss the chance is five times higher: 0.2 becomes 1.0, a certain
        // heart.
        if (room.lastBoss)
        {
            heartChance *= 5;
        }

        Vector3 spawnPos = transform.position + spriteOffset + transform.forward * 2;

        // A heart can drop only when the player is at least 4 below max. With hitPoints 8 and
        // health 3, 3 <= 4 passes and the 0.2 chance applies. Otherwise gems and energy drop
        // instead, never a heart and gems together.
        if (heartPrefab != null && Player.main.health <= Player.main.hitPoints - 4 && UnityEngine.Random.value <= heartChance)
        {
            GameObject heart = Instantiate(heartPrefab, spawnPos, transform.rotation, transform.parent);
            RoomEntity entity = heart.GetComponent<RoomEntity>();
            entity.room = room;
            room.entities.Add(entity);
        }
        else
        {
            if (gemPrefab != null)
            {
                for (int i = 0; i < gemCount; i++)
                {
                    var gem = Instantiate(gemPrefab, spawnPos, transform.rotation, transform.parent);
                    RoomEntity entity = gem.GetComponent<RoomEntity>();
                    // Each pickup is registered in the room's entity list.
                    entity.room = room;
                    room.entities.Add(entity);
                }
            }
            if (energyPrefab != null)
            {
                for (int i = 0; i < energyCount; i++)
                {
                    // While the player's ult is active, each energy slot yields a gem instead;
                    // nothing spawns in this loop when energyPrefab is unset.
                    var pickup = Instantiate(Player.main.ultAttack.isUlting() ? gemPrefab : energyPrefab, spawnPos, transform.rotation, transform.parent);
                    RoomEntity entity = pickup.GetComponent<RoomEntity>();
                    entity.room = room;
                    room.entities.Add(entity);
                }
            }
        }
    }
}
