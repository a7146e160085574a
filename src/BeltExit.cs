/*
 * When a BeltMovable enters this trigger, it is sent to the loopTo entrance, or destroyed if no
 * entrance is set.
 */
using UnityEngine;

public class BeltExit : MonoBehaviour
{
    public BeltEntrance loopTo;

    void OnTriggerEnter(Collider col)
    {
        if (!col.GetComponent<BeltMovable>())
            return;

        if (loopTo != null)
        {
            loopTo.Enter(col.gameObject);
        }
        else
        {
            GameObject.Destroy(col.gameObject);
        }
    }
}
