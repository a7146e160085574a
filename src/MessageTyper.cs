/*
 * Types text into the attached Text one character at a time and plays a sound for each character.
 * DisplayMessage types at 0.05 s per character, keeps the text visible for two seconds and then
 * hides it. After that it releases the optional movement lock and calls the callback. The ending
 * delegate holds this cleanup so that a restarted message can run it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageTyper : MonoBehaviour
{
	private Text message;
	private Coroutine co;
	private Finished ending;

	public bool typeExistingText;

	private void Awake()
	{
		message = GetComponent<Text>();
	}

	private void OnEnable()
	{
		if(typeExistingText)
			TypeMessage(message.text, 0.025f);
	}

	public void DisplayMessage(string text, Finished cb = null, bool lockMove = false)
	{
		// Restarting stops the previous message, so its ending (lockMove released, callback) runs now.
		if (ending != null) ending();
		if (co != null) StopCoroutine(co);
		co = StartCoroutine(displayMessage(text, cb, lockMove));
	}

	public void TypeMessage(string text, float delay)
	{
		// TypeMessage does not run ending, so calling it during DisplayMessage leaves any movement
		// lock and callback pending.
		if (co != null) StopCoroutine(co);
		co = StartCoroutine(typeMessage(text, delay));
	}

	private IEnumerator typeMessage(string text, float delay)
	{
		// Escaped \n sequences become real line breaks before uppercasing, so hi\nyou types as HI,
		// then a line break, then YOU.
		text = text.Replace("\\n", "\n").ToUpper();
		message.enabled = true;
		message.text = string.Empty;

		int cursor = 0;
		while (cursor < text.Length)
		{
			message.text = text.Substring(0, cursor + 1);
			Player.main.PlaySound("type");
			cursor++;
			yield return new WaitForSeconds(delay);
		}
	}

	private IEnumerator displayMessage(string text, Finished cb, bool lockMove = false)
	{
		if (lockMove)
		{
			Player.main.lockMove = true;
		}
		ending = delegate { ending = null; if (lockMove) Player.main.lockMove = false; if (cb != null) cb(); };

		yield return typeMessage(text, 0.05f);

		yield return new WaitForSeconds(2);
		message.enabled = false;
		ending = null;

		if (lockMove)
		{
			Player.main.lockMove = false;
		}

		if (cb != null) cb();
	}
}
