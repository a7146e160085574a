/*
 * Docking point that only works while the player's self-destruct is active: TryOpen reveals its
 * tip and sprite, and entering the trigger saves the position and begins the ending transition.
 */
using UnityEngine;
using BayatGames.SaveGameFree;
using UnityEngine.SceneManagement;

public class Dock : MonoBehaviour {
	public SpriteAnimator dockSprite;
	public GameObject hereTip;
	public void TryOpen() {
		SelfDestruct selfDestruct = Player.main.GetComponent<SelfDestruct>();
		if (selfDestruct.active) {
			hereTip.SetActive(true);
			dockSprite.enabled = true;
		}
	}
	void OnTriggerEnter(Collider col)
	{
		SelfDestruct selfDestruct = Player.main.GetComponent<SelfDestruct>();
		if (!selfDestruct.active) {
			return;
		}
		SaveManager.Save(transform.position);
		Player.main.lockMove = true;
		// The player sinks to height zero over three seconds while the screen fades; only then is
		// the ending flag saved and the scene switched.
		LeanTween.value(Player.main.gameObject, (v) => {
			Player.main.height = v;
		}, Player.main.height, 0, 3).setOnComplete(()=>{
			SaveGame.Save("Game.Ending", true);
			SceneManager.LoadScene("Minigame");
		});
		Player.main.black.FadeIn(2);
	}
}
