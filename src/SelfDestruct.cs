/*
 * Runs a self-destruct countdown. Begin plays dialogue and music, sets the map signal and starts a
 * coroutine that shows minutes and seconds once per second, then damages the player when time runs
 * out. The active flag lets Begin run only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelfDestruct : MonoBehaviour
{
    public Text timer;
    public float timeLeft;
    public bool active;
    public AudioClip music;
    public bool start;

    // Update is called once per frame
    void Update()
    {
        // Setting start lets the inspector trigger Begin on the next frame.
        if (start && !active)
        {
            Begin();
            start = false;
        }
    }

    public void Begin()
    {
        if (active)
        {
            return;
        }
        Player.main.dialogue.PlayScript(Player.main.selfDestructCall);
        Player.main.music.PlayOverride(music);
        Player.main.Alarm(10000, null);
        Player.main.map.signal = new Room.Location(8, 6);
        active = true;
        StartCoroutine(countdown());
    }

    string timeLeftText()
    {
        // For example, 125 seconds gives 2 minutes and 5 seconds, shown as "2:05".
        int minutes = Mathf.FloorToInt(timeLeft / 60);
        int seconds = Mathf.FloorToInt(timeLeft - minutes * 60);
        return string.Format("{0}:{1:D2}", minutes, seconds);
    }

    IEnumerator countdown()
    {
        // Loops while timeLeft is zero or more, so 3 seconds shows four ticks before the damage.
        while (active && timeLeft >= 0f)
        {
            timer.text = timeLeftText();
            timer.gameObject.SetActive(true);

            yield return new WaitForSeconds(1);
            timeLeft -= 1;
        }
        Player.main.OnDamage(100);
    }
}
