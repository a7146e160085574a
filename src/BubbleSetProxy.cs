/*
 * Forwards this particle system's stop message to the parent's BubbleSet.
 */
using UnityEngine;

public class BubbleSetProxy : MonoBehaviour
{
    void OnParticleSystemStopped()
    {
        transform.parent.SendMessage("OnParticleSystemStopped");
    }
}
