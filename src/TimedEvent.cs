/*
 * Invokes target repeatedly, with a random offset drawn once and added to every interval.
 */
using UnityEngine;
using UnityEngine.Events;

public class TimedEvent : MonoBehaviour 
{
	private float next;
	private float offset;
	
	public float interval = 1.0f;
	public float offsetRange = 1.0f;
	public float intervalRange;
	public UnityEvent target;
	
	private void Start() {
		offset = Random.Range(0.0f, offsetRange);
		ScheduleNext();
	}
	private void Update() {
		if (gameObject.activeInHierarchy && Time.time > next) {
			target.Invoke();
			ScheduleNext();
		}
	}
	private void ScheduleNext() {
		// For example, interval 1, offset 0.4 and range 0.5 give the next call 1.4 to 1.9 seconds
		// from now.
		next = Time.time + interval + offset + Random.Range(0.0f, intervalRange);
	}
}
