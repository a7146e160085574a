using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Runs the gem-collecting flight minigame: it counts gems, shows the counter on the HUD, and ends
/// the round through Win (enough gems) or Lose (called from the Ship). Awake gathers the child
/// sectors that carry a TerrainManager. SetSector leaves only the named one active and takes its
/// "Spawners" child as spawnerGroup, which Lose, Win and ResetGame then switch off or on. After a
/// loss, a continue screen counts down and reads Rewired input to restart or to report failure to
/// the GameManager. Ending mode, loaded from saved data, skips the HUD setup in Start.
/// </summary>
public class SpaceGame : MonoBehaviour
{
	public int gemsRequired = 100;
	public int gemsCollected;
	public bool finished;

	public bool endingMode;
	public AudioClip loseSound;
	public AudioClip winSound;

	public GameObject winDisk;

	public AudioMixer mixer;
	public GameManager manager;
	public Transform spawnerGroup;

	public UnityEngine.UI.Text text;
	public GameObject goal;
	private string textTemplate;
	public GameObject gameOverSplash;
	public Text gameOverConfirm;
	public Text gameOverCountdown;
	public bool gameOver;
	private float gameOverTime;
	private bool continueChoice = true;

	private AudioSource sound;
	private Ship ship;
	private List<GameObject> sectors = new List<GameObject>();

	private void Awake()
	{
		sound = GetComponent<AudioSource>();
		ship = GameObject.FindObjectOfType<Ship>();

		foreach (Transform child in transform)
		{
			if(child.GetComponent<TerrainManager>() != null)
			{
				sectors.Add(child.gameObject);
			}

		}

		text.gameObject.SetActive(false);
		goal.GetComponent<Text>().text = string.Format("Get {0} gems!", gemsRequired);
		if(hudEnabled)
		{
			goal.SetActive(true);
		}

		if(!endingMode)
		{
			if (BayatGames.SaveGameFree.SaveGame.Exists("Game.Ending"))
			{
				endingMode = BayatGames.SaveGameFree.SaveGame.Load<bool>("Game.Ending");
			}
		}
		// The saved flag is used up: every Awake writes it false, so ending mode from save data
		// lasts one load unless it is set in the inspector.
		BayatGames.SaveGameFree.SaveGame.Save<bool>("Game.Ending", false);
	}

	bool hudEnabled
	{
		get
		{
			return Player.main != null && Player.main.ui.GetComponent<Canvas>().enabled;
		}
	}

	void Start()
	{
		if(!endingMode)
		{
			mixer.SetFloat("Highpass", 0f);
			// In ending mode textTemplate stays null, which stops Update from writing the counter.
			textTemplate = text.text;
			LeanTween.delayedCall(3f, () => {
				goal.SetActive(false);
				if (hudEnabled)
				{
					text.gameObject.SetActive(true);
				}
			});
		}
	}

	public void SetSector(string name)
	{
		bool found = false;
		foreach (GameObject sector in sectors)
		{	
			if(sector.name == name)
			{
				found = true;
				sector.SetActive(true);
				spawnerGroup = sector.transform.Find("Spawners");
			}
			else
			{
				sector.SetActive(false);
			}
		}
		if(!found)
		{
			print("Minigame sector not found: " + name);
			// With no match every sector was switched off, so the first one is turned back on;
			// spawnerGroup keeps whatever value it had before.
			sectors[0].SetActive(true);
		}
	}

	public void Lose()
	{
		// Later hits after the first loss return here, so the sound and the delayed game-over
		// screen are not repeated.
		if(finished)
		{
			return;
		}

		finished = true;
		text.text = "Access Denied";
		sound.PlayOneShot(loseSound);
		ship.gameObject.SetActive(false);
		foreach (Transform child in spawnerGroup)
		{
			child.gameObject.SetActive(false);
		}
		LeanTween.delayedCall(3f, () => {
			mixer.SetFloat("Highpass", -80f);

			gameOver = true;
			// The countdown drops 0.75 per second, so 9.9 lasts about 13.2 seconds and shows 9
			// down to 0 because the display floors it.
			gameOverTime = 9.9f;
			gameOverSplash.SetActive(true);

		});
	}

	public void Win()
	{
		finished = true;
		text.text = "Access Granted";
		sound.PlayOneShot(winSound);
		foreach (Transform child in spawnerGroup)
		{
			child.gameObject.SetActive(false);
		}
		winDisk.SetActive(true);
		LeanTween.moveZ(winDisk, 20f, 3f)
			.setOnComplete(() => {
				LeanTween.delayedCall(3f, () => {
					mixer.SetFloat("Highpass", -80f);
					if (manager != null)
					{
						manager.FinishMinigame(true);
					}
				});
			});
	}

	void Update()
	{
		if(!finished && textTemplate != null)
		{
			// Every "X" in the template is replaced by the count. The clamp runs after the
			// display, so a negative count can show for one frame.
			text.text = textTemplate.Replace("X", gemsCollected.ToString());
			gemsCollected = Mathf.Max(gemsCollected, 0);
		}

		// Win does not check finished itself, so the !finished test here stops it from running
		// again every frame.
		if(gemsCollected >= gemsRequired && !finished)
		{
			Win();
		}

		if(gameOver)
		{
			//update gameover screen
			gameOverCountdown.text = "CONTINUE? " + Mathf.FloorToInt(gameOverTime).ToString();
			gameOverConfirm.text = (continueChoice ? "-Y-  N " : " Y  -N-");

			if(gameOverTime > 0)
			{
				gameOverTime -= Time.deltaTime * 0.75f;
			}

			if (!Rewired.ReInput.isReady)
			{
				return;
			}
			Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);

			if (input.GetButtonDown("Fire"))
			{
				if(continueChoice)
				{
					//reset game
					ResetGame();
				}
				else
				{
					//return to story
					if (manager != null)
					{
						manager.FinishMinigame(false);
					}
				}
			}

			// Pushing left selects Y (continue), pushing right selects N; with no input the choice
			// stays as it was.
			if(input.GetAxis("MoveX") != 0f)
			{
				if(input.GetAxis("MoveX") < 0f)
				{
					continueChoice = true;
				}
				else
				{
					continueChoice = false;
				}
			}

			// Running out of time has the same result as choosing N.
			if(gameOverTime <= 0f)
			{
				if (manager != null)
				{
					manager.FinishMinigame(false);
				}
			}
		}
	}

	void ResetGame()
	{
		gemsCollected = 0;
		finished = false;
		gameOver = false;
		gameOverSplash.SetActive(false);
		ship.gameObject.SetActive(true);
		mixer.SetFloat("Highpass", 0f);
		foreach (Transform child in spawnerGroup)
		{
			child.gameObject.SetActive(true);
			// Spawners are reactivated first and then told to ScheduleNext so that spawning starts
			// again.
			child.SendMessage("ScheduleNext");
		}
	}
}
