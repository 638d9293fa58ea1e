/*
 * On start, builds a remapping menu for Rewired player 0. It picks one controller map from map
 * category 3, then creates one prefab button per user-assignable action in category 1 as a child
 * of this object. Each button is initialised with its action, that map, a pole and the pool panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace RG.Lanterix.Menu
{
    public class RewiredButtonRemapper : MonoBehaviour
    {
        public AssignableButtonPrefab buttonPrefab;
        public PoolButtonPanel poolButtonPanel;

        private void Start()
        {
            Player player = ReInput.players.GetPlayer(0);

            IEnumerable<ControllerMap> cMaps = player.controllers.maps.GetAllMapsInCategory(3);

            // Stays null if no map in the category is enabled. When several are enabled, the last
            // one enumerated wins.
            ControllerMap cMap = null;

            foreach (ControllerMap c in cMaps)
            {
                Debug.Log(c.id);
                if (c.enabled)
                {
                    cMap = c;
                }
            }

            // Button actions get a single positive-pole entry.
            IEnumerable<InputAction> actions = ReInput.mapping.UserAssignableActionsInCategory(1, true);

            foreach(InputAction action in actions)
            {
                if (action.type == InputActionType.Button)
                {
                    GameObject newButton = Instantiate(buttonPrefab.gameObject, transform, false);
                    AssignableButtonPrefab actionButton = newButton.GetComponent<AssignableButtonPrefab>();

                    actionButton.Init(action, cMap, Pole.Positive, poolButtonPanel);

                }
                else
                {
                    GameObject newButton = Instantiate(buttonPrefab.gameObject, transform, false);
                    AssignableButtonPrefab actionButton = newButton.GetComponent<AssignableButtonPrefab>();

                    actionButton.Init(action, cMap, Pole.Positive, poolButtonPanel);

                    newButton = Instantiate(buttonPrefab.gameObject, transform, false);
                    actionButton = newButton.GetComponent<AssignableButtonPrefab>();
                    actionButton.Init(action, cMap, Pole.Negative, poolButtonPanel);
                }
            }
        }
    }
}
