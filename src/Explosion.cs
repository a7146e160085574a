/*
 * Each explosion takes the player's current room, adds itself to a shared count, fires its blast
 * sphere and tears itself down after 0.4 seconds. While it lives, its trigger damages the player
 * and enemies. It also sets off exploders, crates and oil fires, staggered by a random delay
 * unless delayPropagation is off. Teardown stops controller vibration and restores the room's
 * darkness once no explosions remain.
 */
using UnityEngine;
using Rewired;

public class Explosion : MonoBehaviour
{

    public Room room;
    public float damage;
    public float playerDamage;
    public bool delayPropagation = true;
    /// <summary>
    /// Cleanup can run from both OnDisable and OnDestroy, so this flag stops activeCount from being
    /// decremented twice for one explosion.
    /// </summary>
    private bool cleanedUp;
    private BlastSphere blast;

    void OnDestroy()
	{
        Cleanup();
	}

    void Cleanup()
    {
        if (cleanedUp)
        {
            return;
        }

        cleanedUp = true;
        // activeCount is shared by every explosion, so vibration stops, and a dark room darkens
        // again, only when the last one ends.
        activeCount--;
        if (activeCount == 0)
        {
            Rewired.Player player = ReInput.players.GetPlayer(0);
            player.StopVibration();
        }

        if (Player.main == null)
        {
            return;
        }

        if (activeCount == 0 && room != null && room.dark && Player.main.currentRoom == room)
        {
            Player.main.SetDarkness(true);
        }
    }

    static int activeCount = 0;

    // Start is called before the first frame update
    void Start()
    {
        if (Player.main != null)
        {
            // When a player exists, any room assigned before Start is replaced by the player's
            // current room. Otherwise the earlier value stays and may be null.
            room = Player.main.currentRoom;
        }

        activeCount++;

        // Calling OnDisable by name after 0.4 s runs Cleanup and destroys the object, which sets
        // the explosion's lifetime.
        Invoke("OnDisable", 0.4f);
        blast.Blast();
    }

    void Awake()
	{
        // Requires a child named Blast. Awake finds it so that Start can fire it.
        blast = transform.Find("Blast").GetComponent<BlastSphere>();
	}

    private void OnTriggerEnter(Collider col)
	{
        Player player = col.gameObject.GetComponent<Player>();
        if (player != null && playerDamage > 0)
        {
            player.OnDamage(playerDamage);
        }

        Exploder exploder = col.gameObject.GetComponent<Exploder>();
        if (exploder != null)
        {
            if (delayPropagation)
            {
                // 0.1 plus Random.Range(0, 0.2) gives a delay between 0.1 and 0.3 s, so chained
                // blasts go off one after another rather than in the same frame.
                exploder.DelayedExplosion(0.1f + UnityEngine.Random.Range(0f, 0.2f));
            }
            else
            {
                exploder.OnExplode();
            }
        }

        Crate crate = col.gameObject.GetComponent<Crate>();
        if (crate != null)
        {
            if (delayPropagation)
            {
                crate.DelayedBreak(0.1f + UnityEngine.Random.Range(0f, 0.2f));
            }
            else
            {
                crate.OnBreak();
            }
        }

        BaseEnemy enemy = col.gameObject.GetComponent<BaseEnemy>();
        if (enemy != null && damage > 0)
        {
            // Enemies take damage through a message sent with the default options, which expect a
            // receiver.
            col.gameObject.SendMessage("OnDamage", damage);
        }

        HitProxy proxy = col.gameObject.GetComponent<HitProxy>();
        if (proxy != null && damage > 0)
        {
            proxy.SendMessage("OnHit", damage, SendMessageOptions.DontRequireReceiver);
        }

        // Oil fire is searched for in children, unlike the other components here.
        OilFire oilFire = col.gameObject.GetComponentInChildren<OilFire>();
        if (oilFire != null)
        {
            if (delayPropagation)
            {
                oilFire.DelayedIgnite(0.1f + UnityEngine.Random.Range(0f, 0.2f));
            }
            else
            {
                oilFire.Ignite();
            }
        }

        Fat fat = col.gameObject.GetComponent<Fat>();
        if (fat != null)
		{
            fat.OnBulletHit();
		}

        // Every collider touched gets OnExplosionHit, and no handler is required.
        col.gameObject.SendMessage("OnExplosionHit", SendMessageOptions.DontRequireReceiver);
    }

    void OnDisable()
	{
        Cleanup();
        Destroy(gameObject);
    }
}
