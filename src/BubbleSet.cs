/*
 * Anchors the PositionRandomizer at the parent's position, then at start and on each
 * particle-stopped message moves to a new random spot and replays every child particle system.
 */
using UnityEngine;

public class BubbleSet : MonoBehaviour
{
    void Start()
    {
        GetComponent<PositionRandomizer>().startPos = transform.parent.position;
        Bubble();
    }

    void OnParticleSystemStopped()
    {
        Bubble();
    }

    public void Bubble()
    {
        GetComponent<PositionRandomizer>().RandomizePosition();

        foreach (Transform sub in transform)
        {
            sub.GetComponent<ParticleSystem>().Play();
        }
    }
}
