/*
 * Key-capture popup for rebinding. Show activates it and remembers the sending button, OnGUI
 * passes the first non-function key pressed to that button's Set, and Update hides the panel once
 * currentTime exceeds timeout seconds.
 */
using UnityEngine;
using Rewired;

namespace RG.Lanterix.Menu
{
public class PoolButtonPanel : MonoBehaviour {

    AssignableButtonPrefab assignableButton;
    float currentTime = 0;
    public float timeout = 5;

    public void Show(AssignableButtonPrefab sender)
    {
        this.gameObject.SetActive(true);
        assignableButton = sender;

        Player player = ReInput.players.GetPlayer(0);
      
        
    }

    void Update()
    {
        currentTime += Time.deltaTime;

        // currentTime is reset only when the panel hides, so each Show starts counting from 0.
        if (timeout < currentTime) {
            currentTime = 0;
            this.gameObject.SetActive(false);
        }
        
    }

	void OnGUI() {
		Event e = Event.current;
		if(e.isKey) {
			// Ignore if the key is FunctionKey such as F1, F2 ...and if user was pressing a key
			if(!e.functionKey && e.keyCode != KeyCode.None) {
				Debug.Log ("Detected key code: " + e.keyCode);
                assignableButton.Set(e.keyCode);
                // Setting the counter to timeout makes the next Update push it past the limit and
                // close the panel.
                currentTime = timeout;
            }
		}
	}
}
}
