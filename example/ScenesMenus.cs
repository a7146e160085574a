// The options menu as its scene would hold it, built in code: three settings, a Reset button and its confirm dialog.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Items Sound and Music (volumes on the mixer), InvertY (a toggle) and Reset, listed top to bottom, which
    /// opens the dialog "Reset" (Yes resets every setting, No cancels). Each item's EventTrigger tells the menu on Select.
    /// Built inactive and then shown, as a loaded scene wakes.</summary>
    public static MenuScreen Options(AudioMixer mixer)
    {
        if (EventSystem.current == null) Add<EventSystem>(Obj("EventSystem"));
        var go = Obj("Options");
        go.SetActive(false);
        var items = Obj("Items", go.transform).transform;
        var menu = Add<MenuScreen>(go, m =>
        {
            m.items = items;
            m.dialogs = Obj("Dialogs", go.transform).transform;
            m.changeSound = Add<AudioSource>(go, a => { a.clip = Sound("change", 0.1f); a.playOnAwake = false; });
            m.tooltip = Child<Text>("Tooltip", go.transform);
        });
        Button Item(string name)
        {
            var item = Obj(name, items, new Vector3(0, -40 * items.childCount, 0));
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.Select };
            entry.callback.AddListener(_ => { menu.OnSelect(); menu.SetLastSelected(item); });
            Add<EventTrigger>(item).triggers.Add(entry);
            return Add<Button>(item);
        }
        OptionSetting Setting(string name, string key, string tip, string byDefault, string exposed)
        {
            var item = Item(name).gameObject;
            if (exposed != null) Add<MixerSetting>(item, m => { m.mixer = mixer; m.exposedFloat = exposed; });
            return Add<OptionSetting>(item, o =>
            {
                o.key = key; o.tooltip = tip; o.defaultValue = byDefault; o.toggle = exposed == null;
                o.valueText = Child<Text>("Value", item.transform);
            });
        }
        menu.firstSelected = Setting("Sound", "Options.Sound", "Sound effects volume", "100", "VolumeSounds").gameObject;
        Setting("Music", "Options.Music", "Music volume", "100", "VolumeMusic");
        Setting("InvertY", "Options.InvertYAxis", "Invert Y axis", "off", null);
        Item("Reset").onClick.AddListener(() => menu.ShowDialog("Reset"));

        var dialog = Obj("Reset", menu.dialogs);
        Child<Text>("Question", dialog.transform).text = "Reset all settings?";
        Child<Button>("Yes", dialog.transform).onClick.AddListener(() => { menu.ResetSettings(); menu.DialogYes(); });
        Add<Button>(Obj("No", dialog.transform, new Vector3(0, -40, 0))).onClick.AddListener(menu.DialogNo);
        dialog.SetActive(false);
        go.SetActive(true);
        return menu;
    }
}
