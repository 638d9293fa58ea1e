/*
 * On Awake, creates the pause menu, storage manager and game manager from prefabs, each only if no
 * instance exists yet, so reloading the scene adds no duplicates.
 */
using UnityEngine;
using RG.Lanterix.Common;
using RG.Core.SaveSystem;

namespace RG.Lanterix.Menu
{
public class ManagerSpawners : MonoBehaviour
{
    public GameObject PauseMenuPrefab;
    public GameObject StorageManagerPrefab;
    public GameObject NewGameManager;

		private void Awake() {
			if (BasePauseMenu.Instance == null) {
				Instantiate(PauseMenuPrefab);
			}
			if (StorageDataManager.TheInstance == null) {
				Instantiate(StorageManagerPrefab);
			}
			if (Singleton<GameManager>.Instance == null) {
				Instantiate(NewGameManager);
			}
		}
	}
}
