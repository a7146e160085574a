/*
 * Runs a menu screen driven by a Rewired controller. Left, right and submit presses become
 * OnChange messages for the selected OptionSetting, and that setting's tooltip is shown. Select
 * stores its target and applies it through a delayed Invoke of InternalSelect, which also
 * refreshes the tooltip. ShowDialog opens one named child of dialogs and disables the item
 * buttons, and CancelDialog hides every dialog, re-enables the buttons and restores lastSelected.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuScreen : MonoBehaviour
{
	public GameObject firstSelected;

	public GameObject lastSelected;

	public Transform items;

	public Transform dialogs;

	public AudioSource changeSound;

	public Text tooltip;

	public bool trackAnalytics;

	private GameObject toSelect;

	private EventSystem eventSystem;

	private bool started;

	private void Awake()
	{
		eventSystem = FindObjectOfType<EventSystem>();
	}

	// Start is called before the first frame update
	private void Start()
	{
		if (!Application.isEditor)
		{
			Cursor.lockState = CursorLockMode.None;
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}
	}

	private void ScreenVisit()
	{
		if (trackAnalytics)
		{
			AnalyticsEvent.ScreenVisit(gameObject.name, null);
		}
	}

	public void OnEnable()
	{
		if (lastSelected != null)
		{
			Select(lastSelected);
		}
		else
		{
			Select(firstSelected);
		}
	}

	public void Update()
	{
		if (!ReInput.isReady)
		{
			return;
		}

		var player = ReInput.players.GetPlayer(0);

		if (player.GetButtonDown("UIMoveRight"))
		{
			ChangeSetting("right");
		}

		if (player.GetButtonDown("UIMoveLeft"))
		{
			ChangeSetting("left");
		}

		// Submit acts like a right press, so it advances the selected setting in the same way.
		if (player.GetButtonDown("UISubmit"))
		{
			ChangeSetting("right");
		}
	}

	private void ChangeSetting(string dir)
	{
		if (eventSystem.currentSelectedGameObject == null)
		{
			return;
		}

		OptionSetting setting = eventSystem.currentSelectedGameObject.GetComponent<OptionSetting>();

		if (setting == null)
		{
			return;
		}

		// OnChange is sent by name with the string "left" or "right", and SendMessage reaches
		// every component on that object that defines it, not only OptionSetting.
		setting.SendMessage("OnChange", dir);
		changeSound.Play();
	}

	public void SetLastSelected(GameObject obj)
	{
		lastSelected = obj;
	}

	public void Select(GameObject obj)
	{
		toSelect = obj;
		// The selection is applied after a tiny delay. If Select is called twice before then, both
		// scheduled calls use the last object stored in toSelect.
		Invoke("InternalSelect", 0.001f);
	}

	public void OnSelect()
	{
		if (tooltip == null) return;
		if (eventSystem.currentSelectedGameObject == null)
		{
			tooltip.text = string.Empty;
			return;
		}
		OptionSetting setting = eventSystem.currentSelectedGameObject.GetComponent<OptionSetting>();
		if (setting != null)
		{
			// For example, a tooltip of "master volume" with a default of "80" shows MASTER VOLUME
			// on one line and DEFAULT 80 below it.
			tooltip.text = setting.tooltip.ToUpper() + "\nDEFAULT " + setting.defaultValue.ToUpper();

		}
		else
		{
			tooltip.text = string.Empty;
		}
	}

	public void InternalSelect()
	{
		eventSystem.SetSelectedGameObject(toSelect);
		OnSelect();
	}

	public void Print(string text)
	{
		Debug.Log(text);
	}

	public void ResetSettings()
	{
		foreach (Transform child in items)
		{
			var setting = child.GetComponent<OptionSetting>();
			if (setting != null)
			{
				setting.SetDefaultValue();
			}
		}
	}

	public void ShowDialog(string name)
	{
		Transform dialog = null;
		foreach (Transform child in dialogs)
		{
			if (child.name == name)
			{
				child.gameObject.SetActive(true);
				dialog = child;
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}

		// Focus goes to the first child of the dialog that has a Button. If no dialog has that
		// name, every dialog stays hidden, but the item buttons are still disabled below.
		if (dialog != null)
		{
			foreach (Transform child in dialog)
			{
				var button = child.GetComponent<Button>();
				if (button != null)
				{
					Select(button.gameObject);
					break;
				}
			}
		}

		foreach (Transform child in items)
		{
			var button = child.GetComponent<Button>();
			if (button != null)
			{
				button.interactable = false;
			}
		}
	}

	public void CancelDialog()
	{
		foreach (Transform child in dialogs)
		{
			child.gameObject.SetActive(false);
		}

		foreach (Transform child in items)
		{
			var button = child.GetComponent<Button>();
			if (button != null)
			{
				button.interactable = true;
			}
		}

		Select(lastSelected);
	}

	public void DialogYes()
	{
		CancelDialog();
	}

	public void DialogNo()
	{
		CancelDialog();
	}
}
