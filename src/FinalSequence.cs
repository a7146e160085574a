/*
 * Runs the scripted final fight when the space game is in ending mode. Start plays intro music and
 * turns off the camera filters. Fifteen seconds later it switches to fight music, lowers the skull
 * into view, plays the first dialogue script and starts Loop. Loop makes bullet-mode sweeps, then
 * switches the skull to freeze mode. PhubansSequence later plays scripts 2 to 6, fires two beams,
 * moves the ship, turns the camera and fades out to the Ending scene. Each step starts from the
 * completion callback of the one before, so scripts must hold at least seven entries. Update keeps
 * the distant object moving and swings the muzzle pitch while freeze mode is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinalSequence : MonoBehaviour {
	public AudioClip introMusic;
	public AudioClip fightMusic;
	public AudioClip phubansMusic;
	public AudioClip chargeSound;
	public AudioClip phuBeamSound;
	public GameObject phuBeamBullet;
	public UnityEngine.UI.Image black;
	public DialogueSystem dialogue;
	public List<DialogueScript> scripts = new List<DialogueScript>();
	Transform distantObject;
	GameObject camera;
	SpaceGame spaceGame;
	AudioSource music;
	AudioSource sound;
	Transform skull;
	Transform skullMuzzle;
	int loopCount = 0;
	Transform ship;
	Transform phubans;
	GameObject bulletMode;
	GameObject freezeMode;

	void Awake() {
		sound = GetComponent<AudioSource>();
		spaceGame = GetComponent<SpaceGame>();
		ship = transform.Find("Common/Ship");
		camera = transform.Find("Common/Camera").gameObject;
		skull = transform.Find("Final/Skull");
		phubans = transform.Find("Final/Phubans");
		skullMuzzle = transform.Find("Final/Skull/Muzzle");
		bulletMode = transform.Find("Final/Skull/Bullets").gameObject;
		freezeMode = transform.Find("Final/Skull/Freeze").gameObject;
		transform.Find("Final").gameObject.SetActive(true);
		distantObject = transform.Find("Final/DistantObject");
		music = transform.Find("/System").GetComponent<AudioSource>();
	}
	// Use this for initialization
	void Start () {
		if (spaceGame.endingMode) {
			distantObject.gameObject.SetActive(true);
			music.clip = introMusic;
			music.Play();
			camera.GetComponent<JetFistGames.RetroTVFX.CRTEffect>().enabled = false;
			camera.GetComponent<CameraFilterPack_Color_Chromatic_Plus>().enabled = false;
			camera.GetComponent<CameraFilterPack_TV_Chromatical>().enabled = false;
			camera.GetComponent<AlpacaSound.RetroPixelPro.RetroPixelPro>().enabled = false;
			LeanTween.delayedCall(15, ()=> {
				music.clip = fightMusic;
				music.Play();
				skull.position = skull.position.WithY(0);
				skull.gameObject.SetActive(true);
				// The value runs from 100 to 0, so the skull's y falls from 1100 to 1000 over four
				// seconds.
				LeanTween.value(gameObject, (val)=> {
					skull.position = skull.position.WithY(val + 1000); // yikes
				}, 100, 0, 4).setOnComplete(()=> {
					dialogue.PlayScript(scripts[0], ()=> {
						bulletMode.SetActive(true);
						Loop();
					});
				});
			});
		}
	}

	/// <summary>
	/// One pass moves the skull right to x 40, left to x -40, then back to centre: 2 seconds in
	/// all. Five passes run before the skull switches modes.
	/// </summary>
	void Loop() {
		var z = skull.position.z;
		LeanTween.move(skull.gameObject, new Vector3(40,1012,z), 0.5f).setOnComplete(()=>{
			LeanTween.move(skull.gameObject, new Vector3(-40,1012,z), 1).setOnComplete(()=>{
				LeanTween.move(skull.gameObject, new Vector3(0,1000,z), 0.5f).setOnComplete(()=>{
					loopCount ++;
					if (loopCount < 5) {
						Loop();
					} else {
						// Bullets stop, and after a 2 second pause and script 1 the skull moves to
						// x 30 and enters freeze mode. Its muzzle yaw then sweeps from -5 to 12
						// degrees over 3 seconds.
						bulletMode.SetActive(false);
						LeanTween.delayedCall(2, ()=> {
							dialogue.PlayScript(scripts[1], ()=> {
								LeanTween.move(skull.gameObject, new Vector3(30,1012,z), 1).setOnComplete(()=>{
									freezeMode.SetActive(true);
									LeanTween.value(skull.gameObject, (val)=>{
										var e = skullMuzzle.localEulerAngles;
										e.y = val;
										skullMuzzle.localEulerAngles = e;
									}, -5, 12, 3);
								});
							});
						});
					}
				});
			});
		});
	}

	/// <summary>
	/// Stops the music and freeze mode before script 2; the charge sound plays, and the first beam
	/// fires 3 seconds later.
	/// </summary>
	public void PhubansSequence() {
		music.Stop();
		freezeMode.SetActive(false);
		
		dialogue.PlayScript(scripts[2], ()=>{
			sound.PlayOneShot(chargeSound);

			LeanTween.delayedCall(3, ()=> {
				// shoot beam
				sound.PlayOneShot(phuBeamSound);
				var phubeam = Instantiate(phuBeamBullet, phubans.position, Quaternion.identity);
				phubeam.transform.LookAt(skull, Vector3.up);
				var bullet = phubeam.GetComponent<Bullet>();
				bullet.Fire();
				// enable
				phubans.gameObject.SetActive(true);
				LeanTween.delayedCall(2, ()=>{
					dialogue.PlayScript(scripts[3], ()=>{
						music.clip = phubansMusic;
						music.loop = false;
						music.Play();
						// Phubans glides 10 units along its own forward axis over 3 seconds before
						// script 4.
						LeanTween.move(phubans.gameObject, phubans.transform.position + phubans.transform.forward * 10, 3).setOnComplete(()=>{
							dialogue.PlayScript(scripts[4], ()=>{
								var phubeam2 = Instantiate(phuBeamBullet, phubans.position, Quaternion.identity);
								phubeam2.transform.LookAt(skull, Vector3.up);
								var bullet2 = phubeam2.GetComponent<Bullet>();
								bullet2.Fire();
								LeanTween.delayedCall(2, ()=>{
									dialogue.PlayScript(scripts[5], ()=>{
										ship.eulerAngles = Vector3.zero;
										// The ship's rotation is zeroed first so it flies straight
										// to z 100, easing in over 5 seconds.
										LeanTween.move(ship.gameObject, ship.position.WithZ(100), 5).setEaseInCubic().setOnComplete(()=>{
											// turn the camera toward skullmind's face
											var startRot = camera.transform.rotation;
											// The start rotation is captured once, but the target
											// is recomputed every frame, so the turn keeps
											// tracking the skull's current position.
											LeanTween.value(camera, (float t)=>{
												var dir = skull.position - camera.transform.position;
												var targetRot = Quaternion.LookRotation(dir);
												camera.transform.rotation = Quaternion.Lerp(startRot, targetRot, t);
											}, 0, 1, 2).setOnComplete(()=>{
												dialogue.PlayScript(scripts[6], ()=>{
													// self destruct
													LeanTween.move(phubans.gameObject, phubans.transform.position + phubans.transform.forward * 20, 8);
													// The fade takes 6 seconds, so the Ending scene
													// loads before Phubans' 8 second move finishes.
													LeanTween.value(camera, (v)=>{
														var c = black.color;
														c.a = v;
														black.color = c;
													}, 0, 1, 6).setOnComplete(()=>{
														SceneManager.LoadScene("Ending");
													});
												});
											});
										});
									});
								});
							});
						});
					});
				});
			});
		});
	}
	void Update() {
		if (spaceGame.endingMode) {
			// skull is at 0,1000,40
			if (distantObject.transform.position.z > 50) { // back up
				// Moves at 40 units per second along its local y axis, and stops once world z is
				// 50 or less.
				distantObject.transform.Translate(0, 40 * Time.deltaTime, 0);
			}
		}
		if (freezeMode.activeInHierarchy) {
			// PingPong climbs from 0 to 1 and back every 0.4 seconds, mapping to pitch 15, then 0
			// at 0.5, then -15 at 1.
			var pitch = Mathf.PingPong(Time.time * 5, 1) * -30 + 15;
			var euler = skullMuzzle.localEulerAngles;
			euler.x = pitch;
			skullMuzzle.localEulerAngles = euler;
		}
	}
}
