/*
 * Runs conversation boxes: each script piece shows a speaker portrait and name, then a coroutine
 * types its text word by word with a voice blip and places button icons over placeholder dashes.
 * Meanwhile playScript waits for the player to hurry or advance. Only one conversation coroutine
 * (co) and one typing coroutine (typeCo) run at a time, since starting either stops the previous
 * one. Show and Hide toggle every child and, when a player is set, lock or free its movement. The
 * icon set is picked once per conversation from the last active controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class DialogueSystem : MonoBehaviour {
    [Serializable]
    public struct Character {
        /// <summary>
        /// Compared with the speaker name lowercased, so entries need lowercase names.
        /// </summary>
        public string name;
        public string displayName;
        public Sprite[] frames;
        public float pitch;
    }

    [Serializable]
    public struct Icon {
        /// <summary>
        /// Compared, after upper-casing, with the text inside [[...]] tags.
        /// </summary>
        public string name;
        public Sprite keyboardSprite;
        public Sprite gamepadSprite;
    }

    /// <summary>
    /// Words per second; each typed word waits 1/rate seconds.
    /// </summary>
    public float rate = 1;
    public DialogueCall call;
    public bool isPlaying;
    public List<Icon> icons = new List<Icon>();
    public List<Character> characters = new List<Character>();
    public Player player;
    private Text text;
    private Image left;
    private Image right;
    private AudioSource audio;
    private bool skip;
    private bool isKeyboardMouse;
    public DialogueScript debugScript;
    private DialogueScript lastDebugScript;
    private GameObject iconTemplate;
    private RectTransform moreText;
    private Text nameText;
    Coroutine typeCo;
    Coroutine co;

    private void Update() {
        // The callback clears debugScript, so an inspector-set script plays once instead of
        // restarting after each Hide.
        if (debugScript != null && !isPlaying) {
            PlayScript(debugScript, delegate() {
                debugScript = null;
            });
        }
    }

    void Awake() {
        iconTemplate = transform.Find("Icon").gameObject;
        nameText = transform.Find("Name").GetComponent<Text>();
        text = transform.Find("Text").GetComponent<Text>();
        audio = GetComponent<AudioSource>();
        left = transform.Find("Left").GetComponent<Image>();
        right = transform.Find("Right").GetComponent<Image>();
        left.enabled = false;
        right.enabled = false;
        moreText = transform.Find("More").GetComponent<RectTransform>();
    }

    void Show() {
        GetComponent<Image>().enabled = true;
        foreach (Transform t in transform) {
            t.gameObject.SetActive(true);
        }
        isPlaying = true;
        text.text = string.Empty;

        if (player != null) {
            player.lockMove = true;
        }

        // Any last controller other than a joystick, including none, selects keyboard icons and
        // wording.
        Rewired.Controller controls = ReInput.players.GetPlayer(0).controllers.GetLastActiveController();
        if (controls != null && controls.type == ControllerType.Joystick) {
            isKeyboardMouse = false;
        } else {
            isKeyboardMouse = true;
        }

        moreText.gameObject.SetActive (true);
    }

    void Hide() {
        GetComponent<Image>().enabled = false;
        foreach (Transform t in transform) {
            t.gameObject.SetActive(false);
        }
        isPlaying = false;
        if (player != null) {
            player.lockMove = false;
        }
    }

    /// <summary>
    /// Each enable starts with the box and all children hidden.
    /// </summary>
    void OnEnable() {
        Hide();
    }

    public void Play() {
        // The running conversation is stopped before call is checked, so Play with no call still
        // ends it.
        if (co != null) {
            StopCoroutine (co);
        }

        if (call == null) {
			return;
		}
        co = StartCoroutine(playCall());
    }

    public void PlayScript(DialogueScript script, Finished cb = null) {
        if (co != null) {
            StopCoroutine (co);
        }
        co = StartCoroutine(playScript(script, cb));
    }

    public void PlayScript(string name, string text, Finished cb = null) {
        // Wraps a single line into a one-piece script so it takes the same path as a full script.
        DialogueScript script = new DialogueScript();
        DialogueScript.Piece piece = new DialogueScript.Piece();
        piece.name = name;
        piece.text = text;
        script.pieces.Add(piece);
        if (co != null) {
            StopCoroutine (co);
        }
        co = StartCoroutine(playScript(script, cb));
    }

    Vector3 getCharPos(string t, int idx) {
        if (idx >= t.Length) {
            return Vector3.zero;
        }

        // Lays the text out with the Text component's own rect and generation settings, so vertex
        // positions match what it draws.
        TextGenerator tgen = new TextGenerator(t.Length);
        Vector2 extents = text.gameObject.GetComponent<RectTransform>().rect.size;
        tgen.Populate(t, text.GetGenerationSettings(extents));

        // Each character produces 4 vertices, and their average is the glyph centre. Spaces and
        // newlines produce no quad, so only the other characters before idx are counted.
        int vertidx = t.Substring(0, idx).Replace(" ", "").Replace("\n", "").Length * 4;
        if (vertidx < tgen.vertexCount) {
            return (tgen.verts[vertidx].position + tgen.verts[vertidx+1].position + tgen.verts[vertidx+2].position + tgen.verts[vertidx+3].position) / 4f;
        }

        return Vector3.zero;
    }

    void clearIcons() {
        // Icons are spawned as children of the text object, so this removes those left from the
        // previous line.
        foreach (Transform child in text.transform) {
            Destroy(child.gameObject);
        }
    }

    IEnumerator typeLine(string line, float delay, float basePitch, ImageAnimator animator) {
        clearIcons();

        text.enabled = true;
        text.text = string.Empty;
        // A space before a newline is removed first so that newlines split cleanly into separate
        // tokens; every part around a newline is kept, and empty parts stand for blank lines.
        string[] prewords = line.Replace(" \n", "\n").Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
        List<string> words = new List<string>();
        foreach (string word in prewords) {
            int newlineIdx = word.IndexOf("\n");
            if (newlineIdx == -1) {
                words.Add(word);
                continue;
            }
            // E.g. "ICON.\nGO" yields "ICON.", "\n", "GO", and "A\n\nB" yields "A", "\n", "\n",
            // "B".
            string[] splt = word.Split(new string[] { "\n" }, StringSplitOptions.None);
            for (int j = 0; j < splt.Length; j++) {
                if (j > 0) words.Add("\n");
                if (splt[j].Length > 0) words.Add(splt[j]);
            }
        }

        bool newline = true;
        foreach (string fullWord in words) {
            if (fullWord == "\n") {
                newline = true;
                text.text += "\n";
                continue;
            }
            // Trailing periods, commas and exclamation marks are stripped only for matching; plain
            // words are output from fullWord with them kept.
            string word = fullWord.TrimEnd(new char[] { '.', ',', '!' });
            string textBuf = string.Empty;
            // A space goes before every word except the first one after a newline.
            if (!newline) {
                textBuf += " ";
            }
            newline = false;
            if (word.StartsWith("[[")) {
                // Takes what lies between [[ and the last two characters: [[JUMP]]. trims to
                // [[JUMP]] and gives JUMP.
                string subject = word.Substring(2, word.Length - 4);
                bool match = false;
                foreach (Icon icon in icons) {
                    if (icon.name.ToUpper() == subject) {
                        Sprite sprite = icon.gamepadSprite;
                        if (isKeyboardMouse) {
                            sprite = icon.keyboardSprite;
                        }
                        // The keyboard ANSWER icon is wider (24×12), so it reserves three dashes
                        // of space instead of one.
                        if (isKeyboardMouse && subject == "ANSWER") {
                            textBuf += "---";
                        } else {
                            textBuf += "-";
                        }
                        GameObject icn = Instantiate(iconTemplate, text.transform);
                        icn.GetComponent<Image>().enabled = true;
                        icn.GetComponent<Image>().sprite = sprite;
                        RectTransform r = icn.GetComponent<RectTransform>();
                        if (isKeyboardMouse && subject == "ANSWER") {
                            r.sizeDelta = new Vector2(24, 12);
                            // The index points at the middle of the three dashes: buffer " ---"
                            // gives an offset of 2 past the old text. The one-dash case points at
                            // the dash itself.
                            r.anchoredPosition = getCharPos(text.text + textBuf + " ", text.text.Length + textBuf.Length - 2);
                        } else {
                            r.anchoredPosition = getCharPos(text.text + textBuf + " ", text.text.Length + textBuf.Length - 1);
                        }
                        match = true;
                        break;
                    }
                }
                // An unknown icon name leaves out the whole word, punctuation included.
                if (!match) {
                    continue;
                }
            } else if (word == "BUTTON" || word == "BUTTONS") {
                // Keyboard players read KEY/KEYS instead of BUTTON/BUTTONS, with punctuation kept.
                if (isKeyboardMouse) {
                    if (word == "BUTTONS") {
                        textBuf += fullWord.Replace("BUTTONS", "KEYS");
                    } else {
                        textBuf += fullWord.Replace("BUTTON", "KEY");
                    }
                } else {
                    textBuf += fullWord;
                }
            } else {
                textBuf += fullWord;
            }
            text.text += textBuf;

            if (audio != null && audio.clip != null && !skip) {
                audio.pitch = basePitch + UnityEngine.Random.Range(0f, 0.5f);
                audio.Play();
            }
            // Once skip is set, the remaining words are appended without waiting, so the line
            // finishes within the same frame.
            if (!skip) {
                yield return new WaitForSeconds(1 / rate);
            }
        }
        // Pausing the portrait animation marks the line as fully typed; playScript reads
        // animator.isPaused to decide whether a press advances.
        animator.Pause (true);

        yield return null;
    }

    int countStringOccurrences(string text, string pattern) {
        int count = 0;
        int i = 0;
        // Counts non-overlapping matches by resuming the search after each hit.
        while ((i = text.IndexOf(pattern, i)) != -1) {
            i += pattern.Length;
            count++;
        }
        return count;
    }

    Character lookupCharacter (string name) {
        foreach (Character c in characters) {
            if (c.name == name) {
                return c;
            }
        }

        // No match gives a default Character: null names and frames, pitch 0.
        return new Character ();
    }

    IEnumerator playCall() {
        yield return new WaitForSeconds (0.25f);
        // The call's script runs inside this coroutine, so Finish and the hang-up wait until its
        // last piece is dismissed.
        yield return playScript(call.script);
        call.Finish ();

        if (player != null) {
            player.freeze = false;
            player.HangupCell ();
        }
    }

    IEnumerator playScript(DialogueScript script, Finished cb = null) {
        Show();
        // A skip left from the last conversation is cleared, so this one types anew.
        skip = false;
        Rewired.Player input = ReInput.players.GetPlayer(0);
        RectTransform textRect = text.GetComponent<RectTransform>();
        for (int i = 0; i < script.pieces.Count; i++) {
            DialogueScript.Piece piece = script.pieces[i];
            // The "more" marker is hidden for the final piece, since nothing follows it.
            if (i == script.pieces.Count - 1) {
                moreText.gameObject.SetActive (false);
            }
            // This upper-casing is what lets [[...]] names and BUTTON match in typeLine.
            piece.text = piece.text.Replace("\\n", "\n").ToUpper();
            Vector2 pos = textRect.anchoredPosition;
            int newlines = countStringOccurrences(piece.text, "\n");
            // Text moves up as lines are added: 0 newlines puts it at y -3, 1 at -2, 2 at 0, three
            // or more at 1.
            switch (newlines) {
                case 0:
                    pos.y = -3;
                    break;
                case 1:
                    pos.y = -2;
                    break;
                case 2:
                    pos.y = 0;
                    break;
                default:
                    pos.y = 1;
                    break;
            }
            Vector2 morePos = moreText.anchoredPosition;
            ImageAnimator animator;
            // Only the exact name YOU uses the right portrait with no name label; every other
            // speaker uses the left one.
            if (piece.name == "YOU") {
                pos.x = -15;
                morePos.x = -37;
                left.enabled = false;
                right.enabled = true;
                nameText.enabled = false;
                animator = right.GetComponent<ImageAnimator>();
            } else {
                pos.x = 10;
                morePos.x = -5;
                left.enabled = true;
                right.enabled = false;
                nameText.enabled = true;
                animator = left.GetComponent<ImageAnimator>();
            }
            Character character = lookupCharacter (piece.name.ToLower ());
            if (String.IsNullOrEmpty(character.displayName)) {
                nameText.text = character.name;
            } else {
                nameText.text = character.displayName;
            }
            animator.frames = character.frames;
            animator.Play(0);
            textRect.anchoredPosition = pos;
            moreText.anchoredPosition = morePos;
            if (typeCo != null) {
                StopCoroutine(typeCo);
            }
            typeCo = StartCoroutine(typeLine(piece.text, 0.2f, character.pitch, animator));
            while (true) {
                yield return new WaitForEndOfFrame();
                // A long press sets skip, waits 0.25 s and moves to the next piece. That piece
                // then types at once because skip is still set, and the press after it clears
                // skip.
                if (input.GetButtonLongPress("AnswerCall")) {
                    skip = true;
                    yield return new WaitForSeconds(0.25f);
                    break;
                }
                if (input.GetButtonDown("UISubmit") || input.GetButtonDown("AnswerCall")) {
                    // The first press during typing only sets skip to finish the line; a press
                    // once skip is set or typing has ended advances.
                    if (skip || animator.isPaused) {
                        skip = false;
                        break;
                    }
                    skip = true;
                    continue;
                }
            }
        }
        Hide();
        
        if (cb != null) {
            cb();
        }
    }
}
