/*
 * Marks every listed Selectable interactable, then delegates to the MenuManager.
 */
using RG.Lanterix.Menu;
using UnityEngine;
using UnityEngine.UI;

public class MenuManagerInteractableRefresher : MonoBehaviour, IRefreshInteractable {
    [SerializeField]
    private MenuManager Menu;

    [SerializeField]
    private Selectable[] Selectables;

    /// <summary>
    /// All Selectables are set to true before Menu.RefreshInteractable runs.
    /// </summary>
    public void RefreshInteractable() {
        for (int i = 0; i < Selectables.Length; i++) {
            var selectable = Selectables[i];
            selectable.interactable = true;
        }
        Menu.RefreshInteractable();
    }
}
