/*
 * Whirlpool that registers with the player on room entry. Update spins the sprite and measures the
 * horizontal distance to the player. TryPull turns that distance into a pull, then a fade to
 * black, then a movement lock, and finally loads scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Vortex : MonoBehaviour
{
	public float speed;
	public float pullForce;
	public float pullRange;
	public float fadeRange;
	public float playerDistance;
	private Transform sprite;
	private ParticleSystem particles;

	private void Awake()
	{
		sprite = transform.Find("Sprite");
		particles = transform.Find("Particles").GetComponent<ParticleSystem>();
	}

	private void OnRoomEnter()
	{
		Player.main.vortices.Add(this);
	}

	private void OnRoomExit()
	{
		Player.main.vortices.Remove(this);
		// Clearing the offset on exit stops the pull from lasting after the room is left.
		Player.main.velocityOffset = Vector3.zero;
	}

	private void Update()
	{
		sprite.Rotate(0f, 0f, -speed * Time.deltaTime, Space.Self);
		Vector3 playerPosition = Player.main.transform.position.WithY(0f);
		Vector3 vortexPosition = transform.position.WithY(0f);
		playerDistance = Vector3.Distance(playerPosition, vortexPosition);
	}

	public void TryPull()
	{
		if (playerDistance <= pullRange)
		{
			Vector3 playerPosition = Player.main.transform.position.WithY(0f);
			Vector3 vortexPosition = transform.position.WithY(0f);
			Vector3 direction = (vortexPosition - playerPosition).normalized;
			// The pull falls off quadratically. With pullRange 10 and distance 5, the factor is (1
			// - 0.5)^2 = 0.25 of pullForce; at the edge it is 0.
			Player.main.velocityOffset = direction * pullForce * Mathf.Pow(1f - playerDistance / pullRange, 2f);
			if (playerDistance <= fadeRange)
			{
				// Alpha is (0.25)^2 = 0.0625 at the fade edge and reaches 1 at a quarter of
				// fadeRange.
				Player.main.black.SetAlpha(Mathf.Pow(1f - playerDistance / fadeRange + 0.25f, 2f));
				if (!(playerDistance <= fadeRange / 2f))
				{
					Player.main.lockMove = false;
				}
				else
				{
					Player.main.lockMove = true;
					// This test runs only inside half the fade range, so the scene loads at
					// whichever is smaller: 2 units or fadeRange/2.
					if (playerDistance <= 2f)
					{
						SceneManager.LoadScene(1);
					}
				}
			}
			else
			{
				Player.main.black.SetAlpha(0f);
			}
		}
		else
		{
			Player.main.velocityOffset = Vector3.zero;
		}
	}
}
