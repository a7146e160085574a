/*
 * Forwards this particle system's stopped callback to the target object.
 */
using UnityEngine;

public class ParticleStopProxy : MonoBehaviour
{
    public GameObject target;

    void OnParticleSystemStopped()
    {
        target.SendMessage("OnParticleSystemStopped");
    }
}
