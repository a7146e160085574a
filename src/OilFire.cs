/*
 * Spreads fire between oil tiles. Ignite starts this tile's particles and enables its FloorHazard.
 * It also raycasts from height 2 in eight directions, up to 8 units, and asks each OilFire it
 * finds to ignite after 0.2 to 0.4 seconds. DelayedIgnite arms a countdown that Update turns into
 * Ignite, so the fire moves outward in steps. OnDisable puts the fire out and cancels any pending
 * ignition.
 */
using System;
using UnityEngine;

public class OilFire : MonoBehaviour {
	private BoxCollider collider;
	private ParticleSystem particles;
	private FloorHazard floor;

	private float delayTimer = 0.0f;
	private bool delayIgnite = false;

	private void Awake ()
	{
		collider = GetComponentInParent<BoxCollider>();
		particles = GetComponent<ParticleSystem>();
		floor = GetComponentInParent<FloorHazard>();
	}

	public void Ignite ()
	{
		delayIgnite = false;
		// A burning tile returns here, so when a neighbour's rays hit this tile again the chain
		// stops instead of bouncing back and forth.
		if (particles.isPlaying) return;

		// The collider is switched off during the raycasts so that the rays don't stop on this
		// tile itself.
		collider.enabled = false;

		RaycastHit hit;

		if (Physics.Raycast(transform.position.WithY(2.0f), transform.right, out hit, 8)) TryIgnite(hit.collider.GetComponentInChildren<OilFire>());
		if (Physics.Raycast(transform.position.WithY(2.0f), -transform.right, out hit, 8)) TryIgnite(hit.collider.GetComponentInChildren<OilFire>());
		if (Physics.Raycast(transform.position.WithY(2.0f), transform.up, out hit, 8)) TryIgnite(hit.collider.GetComponentInChildren<OilFire>());
		if (Physics.Raycast(transform.position.WithY(2.0f), -transform.up, out hit, 8)) TryIgnite(hit.collider.GetComponentInChildren<OilFire>());

		if (Physics.Raycast(transform.position.WithY(2.0f), transform.up+transform.right, out hit, 8)) TryIgnite(hit.collider.GetComponentInChildren<OilFire>());
		if (Physics.Raycast(transform.position.WithY(2.0f), transform.up-transform.right, out hit, 8)) TryIgnite(hit.collider.GetComponentInChildren<OilFire>());
		if (Physics.Raycast(transform.position.WithY(2.0f), -transform.up+transform.right, out hit, 8)) TryIgnite(hit.collider.GetComponentInChildren<OilFire>());
		if (Physics.Raycast(transform.position.WithY(2.0f), -transform.up-transform.right, out hit, 8)) TryIgnite(hit.collider.GetComponentInChildren<OilFire>());

		collider.enabled = true;

		var main = particles.main;
		// Each fire burns for a random duration between 5 and 10 seconds.
		main.duration = UnityEngine.Random.Range(5.0f, 10.0f);


		particles.Play();

		floor.enabled = true;
	}

	private void OnDisable ()
	{
		particles.Stop();
		floor.enabled = false;

		delayIgnite = false;
	}

	private void TryIgnite(OilFire fire)
	{
		if (fire == null) return;
		fire.DelayedIgnite(0.2f + UnityEngine.Random.Range(0.0f, 0.2f));
	}

	private void Update ()
	{
		if (delayIgnite)
		{
			delayTimer -= Time.deltaTime;
			if (delayTimer < 0) Ignite();
		}
	}

	public void DelayedIgnite (float time)
	{
		// Only the first request counts; later calls can't shorten or extend an armed countdown.
		if (delayIgnite) return;
		delayTimer = time;
		delayIgnite = true;
	}
}
