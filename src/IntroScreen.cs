/*
 * Shows the controls screen with the keyboard or gamepad diagram, whichever matches the device
 * last used on Rewired player 0. It then hands over to a dialogue script. OnEnable picks the first
 * diagram, and Update swaps diagrams as the player changes device. A UISubmit press on the
 * matching diagram fades to black and, a second later, PlayScript hides the screens and plays the
 * dialogue, invoking onFinished when it ends.
 */
using UnityEngine;
using UnityEngine.Events;
using Rewired;

public class IntroScreen : MonoBehaviour
{
    public DialogueScript script;
    public GameObject controlScreen;
    public GameObject keyboardDiagram;
    public GameObject gamepadDiagram;
    /// <summary>
    /// Set once confirmation starts, so later presses during the one-second fade are ignored.
    /// </summary>
    bool controlsDone = false;
    public UnityEvent onFinished;
    /// <summary>
    /// The child named "Black"; Awake requires it to exist.
    /// </summary>
    ImageFader black;
    /// <summary>
    /// The child named "Dialogue"; Awake requires it to exist.
    /// </summary>
    DialogueSystem dialogue;

    void Awake()
    {
        black = transform.Find("Black").GetComponent<ImageFader>();
        dialogue = transform.Find("Dialogue").GetComponent<DialogueSystem>();
    }

    void PlayScript ()
    {
        // Hides the controls screen only now, after the black fade-in has run.
        if (controlScreen != null)
        {
            controlScreen.SetActive(false);
        }
        black.gameObject.SetActive(false);
        if (dialogue != null && script != null)
        {
            dialogue.PlayScript(script, delegate {
                onFinished.Invoke();
            });
        }
    }

    void OnEnable()
    {
        Rewired.Player player = ReInput.players.GetPlayer(0);
        ControllerType type;
        // With no device used yet, the keyboard diagram is shown.
        Controller controller = player.controllers.GetLastActiveController();
        if (controller != null)
        {
            type = controller.type;
        }
        else
        {
            type = ControllerType.Keyboard;
        }
        if (type == ControllerType.Joystick)
        {
            gamepadDiagram.SetActive(true);
            keyboardDiagram.SetActive(false);
        }
        else
        {
            keyboardDiagram.SetActive(true);
            gamepadDiagram.SetActive(false);
        }
    }

    void Update()
    {
        // Skips input until Rewired has finished initialising.
        if (!ReInput.isReady)
        {
            return;
        }

        if (controlScreen != null && !controlsDone)
        {
            Rewired.Player player = ReInput.players.GetPlayer(0);
            bool keyboard = false;
            ControllerType type;
            Controller controller = player.controllers.GetLastActiveController();
            if (controller != null)
            {
                type = controller.type;
            }
            else
            {
                type = ControllerType.Keyboard;
            }
            if (type == ControllerType.Joystick)
            {
                keyboard = false;
            }
            else
            {
                keyboard = true;
            }

            if (player.GetAnyButtonDown()) {
                if (player.GetButtonDown("UISubmit")) {
                    // Submit counts only if the shown diagram matches the device just used. A
                    // first press from a newly used device only switches the diagram, so a second
                    // submit is needed.
                    if (keyboard && keyboardDiagram.activeInHierarchy || !keyboard && gamepadDiagram.activeInHierarchy)
                    {
                        controlsDone = true;
                        black.FadeIn(1f);
                        // Delayed to match the one-second fade, so the screens switch under full
                        // black.
                        Invoke("PlayScript", 1f);
                        return;
                    }
                }
                if (keyboard)
                {
                    keyboardDiagram.SetActive(true);
                    gamepadDiagram.SetActive(false);
                }
                else
                {
                    keyboardDiagram.SetActive(false);
                    gamepadDiagram.SetActive(true);
                }
            }
        }
    }
}
