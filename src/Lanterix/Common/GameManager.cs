/*
 * Runs a Singleton-derived game manager that reaches the loading, storage and content components
 * on its own GameObject and sends every scene change through LoadingManager. Each scene-start
 * method pairs a target scene name with the ContentManager coroutines that load and unload that
 * scene's atlases, and LoadingManager receives both. End-of-game results travel between scenes in
 * the public EndInfo field.
 */
#region Using Directives

using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using RG.Lanterix.Survival;

#endregion // Using Directives

namespace RG.Lanterix.Common
{
  /// <summary>
  /// Outcome data read by the end scene.
  /// </summary>
  public class EndGameInfo
  {
    public GameResult Result;
    public float LeftFood;
    public float LeftFuel;
    public int SurvivedDays;
  }

  public class GameManager : Singleton<GameManager>
  {
    /// <summary>
    /// Replaced only by EndScavengeGame. EndSurvivalGame leaves whatever value is already set.
    /// </summary>
    public EndGameInfo EndInfo;

    public LoadingManager LoadingManager { get; private set; }
    public StorageManager StorageManager { get; private set; }
    public ContentManager ContentManager { get; private set; }
    public RaycastCatcher RaycastCatcher { get; private set; }

    public bool IsLoadingObscurerVisible
    {
      get
      {
        return LoadingManager.ObscurerController.IsObscurerVisible;
      }
    }

    public bool FirstMenuEnter { get; set; }

    [SerializeField]
    private HandCursor _cursor;
    [SerializeField]
    private string _survivalSceneName = "Survival";
    [SerializeField]
    private string _endSceneName = "EndScene";
    [SerializeField]
    private string _scavangeSceneName = "Scavenge_start";
    [SerializeField]
    private string _menuSceneName = "Menu";
    [SerializeField]
    private string _developerMenuSceneName = "DeveloperMenu";

    public string ScavangeSceneName { get => _scavangeSceneName; set => _scavangeSceneName = value; }

    /// <summary>
    /// GetComponent returns null for any manager missing from this GameObject, leaving that
    /// property null. RaycastCatcher is also searched in children.
    /// </summary>
    private void Awake()
    {
      base.Awake(); // Singleton

      LoadingManager = GetComponent<LoadingManager>();
      StorageManager = GetComponent<StorageManager>();
      ContentManager = GetComponent<ContentManager>();

      RaycastCatcher = GetComponentInChildren<RaycastCatcher>();
    }

    /// <summary>
    /// Passes no content coroutines, so no atlases are loaded or unloaded for the end scene by this
    /// call.
    /// </summary>
    public void EndSurvivalGame()
    {
      LoadingManager.LoadScene(_endSceneName);
    }

    public void EndScavengeGame(GameResult result)
    {
      // Scavenge results carry only the outcome. Food, fuel and days are zeroed.
      EndInfo = new EndGameInfo();
      EndInfo.Result = result;
      EndInfo.LeftFood = 0;
      EndInfo.LeftFuel = 0;
      EndInfo.SurvivedDays = 0;
      LoadingManager.LoadScene(_endSceneName);
    }

    /// <summary>
    /// The survival overloads all pass the same survival load and unload coroutines. They differ
    /// only in adding a save event name or a list of scenes to unload.
    /// </summary>
    public void StartSurvival()
    {
      LoadingManager.LoadScene(_survivalSceneName, ContentManager.LoadSurvivalAssetBundles, ContentManager.UnloadSurvivalAssetBundles);
    }

    public void StartSurvival(string saveEventToLoad)
    {
      LoadingManager.LoadScene(_survivalSceneName, saveEventToLoad, ContentManager.LoadSurvivalAssetBundles, ContentManager.UnloadSurvivalAssetBundles);
    }

    public void StartSurvival(List<Scene> scenesToUnload)
    {
      LoadingManager.LoadScene(_survivalSceneName, scenesToUnload, null, ContentManager.LoadSurvivalAssetBundles, ContentManager.UnloadSurvivalAssetBundles);
    }

    /// <summary>
    /// Only the survival asset coroutines are supplied, and LoadingManager handles the rest of
    /// loading the save.
    /// </summary>
    public void LoadSave()
    {
      LoadingManager.LoadSave(ContentManager.LoadSurvivalAssetBundles, ContentManager.UnloadSurvivalAssetBundles);
    }

    public void StartScavenge()
    {
      // Pairs the configurable scavenge scene name with the scavenge atlas coroutines.
      LoadingManager.LoadScene(_scavangeSceneName, ContentManager.LoadScavangeAssets, ContentManager.UnloadScavangeAssetBundles);
    }

    public void StartScavenge(List<Scene> scenesToUnload)
    {
      LoadingManager.LoadScene(_scavangeSceneName, scenesToUnload, null, ContentManager.LoadScavangeAssets, ContentManager.UnloadScavangeAssetBundles);
    }

    /// <summary>
    /// Resetting the game is the same as loading the menu.
    /// </summary>
    public void ResetGame()
    {
      LoadMenu();
    }

    public void LoadMenu()
    {
      LoadingManager.LoadScene(_menuSceneName, ContentManager.LoadMenuAssets, ContentManager.UnloadMenuAssetBundles);
    }

    public void LoadMenuWithOpening()
    {
      // The extra "Opening" argument is passed through to LoadingManager unchanged.
      LoadingManager.LoadScene(_menuSceneName, ContentManager.LoadMenuAssets, ContentManager.UnloadMenuAssetBundles, "Opening");
    }

    public void LoadMenu(List<Scene> scenesToUnload)
    {
      LoadingManager.LoadScene(_menuSceneName, scenesToUnload, null, ContentManager.LoadMenuAssets, ContentManager.UnloadMenuAssetBundles);
    }

    /// <summary>
    /// Passes no content coroutines, so the developer menu gets no atlases from this call.
    /// </summary>
    public void LoadDeveloperMenu()
    {
      LoadingManager.LoadScene(_developerMenuSceneName);
    }

    public void CloseGame()
    {
      Application.Quit();
    }

    /// <summary>
    /// Runs the given coroutine on this component, so it stops if this manager is disabled or
    /// destroyed.
    /// </summary>
    public void PlaySoundInvoke(IEnumerator soundPlayer)
    {
      StartCoroutine(soundPlayer);
    }
  }
}
