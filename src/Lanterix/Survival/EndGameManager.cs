using RG.Core.Base;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Menu;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RG.Lanterix.Survival {
  /// <inheritdoc />
  /// <summary>
  /// Like all SERVICES in 60 Lanterix!, this manages the behaviour of the End Game process,
  /// and scene changes in accordance with that, across the entire game.
  /// </summary>
  public class EndGameManager : RGMonoBehaviour {
    #region <!-- [SINGLETON] -->
    /// <summary>
    /// Only one instance is expected. Later copies remove their own component in CustomAwake.
    /// </summary>
    private static EndGameManager _instance;

    public static EndGameManager Instance {
      get {
        // The instance is found lazily, so access before CustomAwake still works. It stays null,
        // with a logged error, when no manager is in the scene.
        if ( _instance == null )
          FindInstanceInScene ();
        return _instance;
      }
    }

    private static void FindInstanceInScene () {
      _instance = FindObjectOfType<EndGameManager> ();
      if ( _instance == null )
        Debug.LogError ( "No EndGameManager in scene!" );
    }
    #endregion
    /// <summary>
    /// These scene names must match scenes in the build. They are loaded additively on top of the
    /// current scene.
    /// </summary>
    [SerializeField]
    private string _endOfGameSceneName = "EndOfGame";
    [SerializeField]
    private string _challengeConclusionSceneName = "ChallengeConclusion";
    [SerializeField]
    private ExpeditionData _expeditionData;

    /// <summary>
    /// When this is true, the custom function below is never checked, because it sits in the else
    /// branch.
    /// </summary>
    [SerializeField]
    private bool _checkCaptainStatusForEndgameCondition = true;
    [SerializeField]
    private bool _checkCustomFunctionForEndgameCondition;

    /// <summary>
    /// Whether we should stop survival SFXs, such as rationing tick, before we proceed to the ending,
    /// or whether we should let the SFXs stay active while loading the scene.
    /// </summary>
    [SerializeField]
    private bool _stopSurvivalSFXWhileLoadingEndOfGame;

    /// <summary>
    /// Rather than unconditionally loading the end of game scene, this decides whether we want to
    /// load a @c ChallengeConclusion scene for End Game @c Challenges only.
    /// </summary>
    [SerializeField]
    private bool _checkIfChallenge;
    [SerializeField]
    private GlobalBoolVariable _isSurvivalChallenge;
    [SerializeField]
    private NodeFunction _functionCheckingEndgameCondition;

    [SerializeField]
    private EndGameData _endGameData;
    [SerializeField]
    private CharacterList _characterList;
    [SerializeField]
    private EndOfDayListenerList _endOfDayListenerList;
    /// <summary>
    /// All Game Ending screens have a title that can customised using @c NodeFunctions.
    /// </summary>
    [SerializeField]
    private I2.Loc.LocalizedString _theEndDayTitle;

    /// <summary>
    /// Music manager may need to turn off some game music while loading the ending.
    /// </summary>
    [SerializeField]
    private MusicManager _musicManager;

    /// <summary>
    /// Destroy(this) removes only this component, not its GameObject.
    /// </summary>
    protected override void CustomAwake () {
      if ( _instance == null )
        _instance = this;
      else if ( _instance != this ) {

        Debug.LogWarning ( "Duplicate instance of EndGameManager detected! Removing " + gameObject.name );
        Destroy ( this );
        return;
      }
      // Registered in the "Goals" group with order 4. The call passes an extra false, whose
      // meaning is defined by RegisterOnEndOfDay.
      _endOfDayListenerList.RegisterOnEndOfDay ( OnEndDayVisual, "Goals", 4, this, false );

      // Clears end-game data left in the scriptable object from an earlier session.
      _endGameData.Reset ();
    }

    protected override void CustomOnDestroy () {
      // The group name must match the registration in CustomAwake.
      _endOfDayListenerList.UnregisterOnEndOfDay ( OnEndDayVisual, "Goals" );
    }

    private void OnEndDayVisual () {
      if ( _checkCaptainStatusForEndgameCondition ) {
        Character captain = _characterList.GetCaptain ();
        // The ShouldEndGame guard makes this run once. Later days do not count "DeadInSpace"
        // again.
        if (captain.RuntimeData.HasEndGameStatus() && !_endGameData.RuntimeData.ShouldEndGame) {
          // If we are not attached to expedition deck, we are in space
          if ( _expeditionData.RuntimeData.CurrentPlanetDeck == null ) {
            // A null planet deck is treated as being in space.
            StatsManager.Instance.AddGlobalData ( "DeadInSpace", 1 );
          }
          _endGameData.RuntimeData.ShouldEndGame = true;
          _endGameData.RuntimeData.IsGameWon = false;
          // Replaces the day title with the ending title for this day-end screen.
          EndOfDayManager.Instance.DayTitle = _theEndDayTitle;
        }
      } else if ( _checkCustomFunctionForEndgameCondition ) {
        _functionCheckingEndgameCondition.Execute ( null );
      }
    }

    /// <summary>
    /// Gets the end game data.
    /// </summary>
    /// <returns>The end game data.</returns>
    public EndGameData GetEndGameData () {
      return _endGameData;
    }

    /// <summary>
    /// Entry point for endings raised by other systems. It sets the same flags and title as the
    /// captain check, but lets the caller pick win or loss.
    /// </summary>
    internal void EndGame ( bool result ) {
			// respond to results from generic invocation of game endings
			_endGameData.RuntimeData.ShouldEndGame = true;
      _endGameData.RuntimeData.IsGameWon = result;
      EndOfDayManager.Instance.DayTitle = _theEndDayTitle;
    }

    #region <!--- Loading ending scenes --->
    /// <summary>
    /// Loads the end game scene.
    /// </summary>
    public void LoadEndGameScene () {

      // Input is blocked here. It is only released at the end of the loading coroutine.
      GameManager.Instance.RaycastCatcher.SetCatchingRaycasts(true);

      // Set state to menu to avoid OpenPauseMenu
      if (BasePauseMenu.Instance != null) {
        // Setting the Menu state keeps the pause menu from opening during the transition.
        BasePauseMenu.Instance.currentGameState = BasePauseMenu.EGameState.Menu;
      }

      // The challenge conclusion scene loads only when the challenge check is on, the flag exists
      // and is true, and the game was won. Every other case gets the normal ending scene.
      if (_checkIfChallenge && _isSurvivalChallenge != null && _isSurvivalChallenge.Value) {
        if (_endGameData.RuntimeData.IsGameWon) {
          StartCoroutine ( LoadChallengeConclusionSceneCoroutine () );
          return;
        }
      }
      StartCoroutine ( LoadEndGameSceneCoroutine () );
    }

    IEnumerator LoadEndGameSceneCoroutine () {
      // The obscurer is fully shown before the audio stops and the scene loads, so the swap stays
      // hidden.
      yield return GameManager.Instance.LoadingManager.ObscurerController.ShowObscurer();
      AudioManager.Instance.StopPlayingMusicFadeOut ();
      if ( _stopSurvivalSFXWhileLoadingEndOfGame ) {
        AudioManager.Instance.StopPlayingSfxFadeOut ();
      }
      if ( _musicManager != null ) {
        _musicManager.StopMusic ();
      }
      // The load is additive, so the current scene stays loaded underneath.
      yield return SceneManager.LoadSceneAsync ( _endOfGameSceneName, LoadSceneMode.Additive );
      yield return GameManager.Instance.LoadingManager.ObscurerController.HideObscurer ();
      // Input is only released after the obscurer is hidden.
      GameManager.Instance.RaycastCatcher.SetCatchingRaycasts(false);
    }

    /// <summary>
    /// Similar @c LoadEndGameSceneCoroutine, this coroutine will only be chosen for success
    /// challenges.
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadChallengeConclusionSceneCoroutine () {
      // Same steps as LoadEndGameSceneCoroutine, but with the challenge conclusion scene.
      yield return GameManager.Instance.LoadingManager.ObscurerController.ShowObscurer ();
      AudioManager.Instance.StopPlayingMusicFadeOut ();
      if ( _stopSurvivalSFXWhileLoadingEndOfGame ) {
        AudioManager.Instance.StopPlayingSfxFadeOut ();
      }
      if ( _musicManager != null ) {
        _musicManager.StopMusic ();
      }
      yield return SceneManager.LoadSceneAsync ( _challengeConclusionSceneName, LoadSceneMode.Additive );
      yield return GameManager.Instance.LoadingManager.ObscurerController.HideObscurer ();
      GameManager.Instance.RaycastCatcher.SetCatchingRaycasts(false);
    }

    #endregion
  }

}
