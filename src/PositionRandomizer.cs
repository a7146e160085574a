/*
 * Moves the object every interval seconds to a random point in the box spanned by a and b. The box
 * is placed relative either to where the object started or to its parent's current position. An
 * interval of 0 stops the timer, but RandomizePosition can still be called directly.
 */
using UnityEngine;

public class PositionRandomizer : MonoBehaviour
{
    public Vector3 a;
    public Vector3 b;
    public float interval;
    public bool useParentPos;

    [HideInInspector]
    public Vector3 startPos;

    float nextTime;

    void Start()
    {
        startPos = transform.position;
        nextTime = Time.time + interval;
    }

    void Update()
    {
        if(interval == 0)
            return;

        if(Time.time > nextTime)
        {
            RandomizePosition();
            nextTime = Time.time + interval;
        }
    }

    public void RandomizePosition()
    {
        Vector3 rand = new Vector3();

        // Each axis is drawn on its own, so the result is any point in the box rather than a point
        // on the line between a and b.
        rand.x = Random.Range(a.x, b.x);
        rand.y = Random.Range(a.y, b.y);
        rand.z = Random.Range(a.z, b.z);

        if(useParentPos)
            transform.position = transform.parent.position + rand;
        else
            transform.position = startPos + rand;
    }
}
