/*
 * A toggle that stands for one keyboard map name. On enable it switches itself on when the saved
 * keyboard map equals that name, and it plays menu sounds only while it is on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RG.Lanterix.Menu
{
public class KeyboardSchema : MonoBehaviour {

	[HideInInspector]
	public Toggle toggle;
    public string map;
    public SettingsSO settings;

    public MenuManager menuManager;
    // Use this for initialization
    void Awake () {
        toggle = GetComponent<Toggle>();
    }

    void OnEnable()
    {
        // Only turns the toggle on here; it never turns it off.
        if (settings.runtimeData.keyboardMap.Equals(map))
            toggle.isOn = true;
        
    }

    public void PlayAudo(string sound)
    {
		if (!toggle.isOn)
			return;
		menuManager.PlayAudio (sound);

		
	}
}
}
