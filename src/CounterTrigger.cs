/*
 * Counts Incr calls and raises OnTrigger on every call from the one that reaches trigger onward.
 */
using UnityEngine;
using UnityEngine.Events;

public class CounterTrigger : MonoBehaviour
{
    public int counter;
    public int trigger;

    public UnityEvent OnTrigger;

    public void Incr() {
        counter++;
        if (counter >= trigger) {
            OnTrigger.Invoke();
        }
    }
}
