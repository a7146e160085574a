/*
 * When OnAttracted arrives it adds one gem to the SpaceGame, plays its clip on the Player-tagged
 * object's AudioSource, and removes itself.
 */
using UnityEngine;

public class SpaceGem : MonoBehaviour
{
	public AudioClip clip;

	private AudioSource sound;
	private SpaceGame game;

	private void Awake()
	{
		sound = GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>();
		game = GameObject.FindObjectOfType<SpaceGame>();
	}

	void OnAttracted()
	{
		game.gemsCollected += 1;
		sound.PlayOneShot(clip);
		Destroy(gameObject);
	}
}
