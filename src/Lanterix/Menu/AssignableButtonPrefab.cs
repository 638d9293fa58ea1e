/*
 * Shows one rebindable input action, or one direction of an axis action, as a localized name and
 * its current key, and rebinds it to a key captured by PoolButtonPanel. Init must be called before
 * anything else; until then RefreshDesc, Click and Set return at once. Click opens the shared
 * panel with this button as sender. The panel passes the pressed key to Set, which rewrites the
 * Rewired controller map, saves the user data store if one exists, and refreshes both labels.
 */
using UnityEngine;
using Rewired;
using TMPro;
using System.Linq;

namespace RG.Lanterix.Menu
{
public class AssignableButtonPrefab : MonoBehaviour {

    Rewired.InputAction action;
    ControllerMap map;
    Pole pole;
    /// <summary>
    /// Binding shown and edited by this button; RefreshDesc chooses it and Set replaces it.
    /// </summary>
    ActionElementMap aem;
    public TextMeshProUGUI actionName, actionButton;
    PoolButtonPanel poolButtonPanel;

	private bool initialized;
    public void Init(Rewired.InputAction action, ControllerMap map, Pole pole, PoolButtonPanel poolButtonPanel)
    {
        this.action = action;
        this.map = map;
        this.pole = pole;
        this.poolButtonPanel = poolButtonPanel;
		this.initialized = true;
        RefreshDesc();
    }

	void OnEnable(){
		RefreshDesc ();

	}

    void RefreshDesc()
    {
		if (!initialized)
			return;

        // Collects every element map in this controller map that is bound to the action, whatever
        // its pole.
        var actionMaps = map.ElementMapsWithAction(action.id);

		if (action.type == InputActionType.Button) {
			actionName.text = new I2.Loc.LocalizedString(action.descriptiveName);
			// Button actions take the first binding found.
			aem = actionMaps.First ();
		} else {
			// try to get the apropriate key
			foreach (var am in actionMaps) {
				// When several bindings share this pole, the loop keeps the last one.
				if (am.axisContribution == pole) {
					aem = am;
				}
			}

			if (pole == Pole.Positive)
				actionName.text = new I2.Loc.LocalizedString(action.positiveDescriptiveName);
			else
				actionName.text = new I2.Loc.LocalizedString(action.negativeDescriptiveName);
        }

        // Shows the literal KeyCode name, for example "Space", rather than a localized label.
        actionButton.text = aem != null ? aem.keyCode.ToString() : KeyCode.None.ToString();
    }

	public void Click()
	{
		if (!initialized)
			return;
		// Logs which action is about to be rebound.
		Debug.Log ("Pracujemy na " + action.name );
        poolButtonPanel.Show(this);
    }

    public void Set(KeyCode keycode)
    {
		if (!initialized)
			return;

        // Replaces the existing binding in place, keeping its element id, with no modifier keys;
        // a pole with no binding yet gets a new one.
        if (aem != null)
            map.ReplaceElementMap(aem.id, action.id, pole, keycode, ModifierKeyFlags.None);
        else
            map.CreateElementMap(action.id, pole, keycode, ModifierKeyFlags.None);

        Player player = ReInput.players.GetPlayer(0);

        if(ReInput.userDataStore != null)
        {
            ReInput.userDataStore.Save();
        }

		// Refreshes so the key label reads the new binding from the map.
		RefreshDesc ();
	}
}
}
