using RG.Core.Base;
using RG.Lanterix.EndGameEditor;
using UnityEngine;

namespace RG.Lanterix.Survival {
  /// <summary>
  /// The scriptable object that holds all data relevant to the ending of the game.
  /// Only one instance of this is possible based on the @c GameEndCondition currently active in the scene,
  /// and only one that is not disabled and initializes successfully.
  /// </summary>
  [CreateAssetMenu(menuName = "60 Lanterix!/End Game/End Game Data")]
  public class EndGameData : RGScriptableObject {
    /// <summary>
    /// Read and written through EndGameManager during play. That manager resets this data in its
    /// CustomAwake.
    /// </summary>
    [SerializeField]
    private EndGameRuntimeData _runtimeData;
    
    public EndGameRuntimeData RuntimeData {
      get {
        return _runtimeData;
      }
    }

    /// <summary>
    /// Resets the Runtime data.
    /// </summary>
    public void Reset () {
      // Clears the flags and the slides, so nothing carries over from a previous run.
      RuntimeData.Reset();
    }
  }

  /// <summary>
  /// Holds the end-game flags and the slides chosen for the ending.
  /// </summary>
  [System.Serializable]
  public class EndGameRuntimeData {
    /// <summary>
    /// Set once an end condition triggers. The captain check in EndGameManager skips when this is
    /// already true.
    /// </summary>
    [SerializeField]
    [Tooltip("Should Game End?")]
    private bool _shouldEndGame;
    
    [SerializeField]
    [Tooltip("Does the game have an ending with slides?")]
    private bool _isGameWon;
    
    [SerializeField]
    [Tooltip("The EndGameCanvas/slide that will describe how the player dealt with the main plot problem.")]
    private EndGameCanvas _mainQuestSummary;

    /// <summary>
    /// If this is null, the slide set on the captain Character is used instead.
    /// </summary>
    [SerializeField]
    [Tooltip("The EndGameCanvas/slide that will describe the fate of the captain. If left null, the one set in the Character will be used.")]
    private EndGameCanvas _captainsFate;

    [SerializeField]
    [Tooltip("The EndGameCanvas/slide that will describe a general overview of the finished game that is influenced by playstyle and miscellaneous stats.")]
    private EndGameCanvas _sessionSummary;

    /// <summary>
    /// Sets both flags to false and all slide references to null.
    /// </summary>
    public void Reset () {
      _shouldEndGame = false;
      _isGameWon = false;
      _mainQuestSummary = null;
      _captainsFate = null;
      _sessionSummary = null;
    }

    /// <summary>
    /// Gets the main quest summary.
    /// </summary>
    /// <value>The main quest summary.</value>
    public EndGameCanvas MainQuestSummary {
      get {
        return _mainQuestSummary;
      }
      set {
        _mainQuestSummary = value;
      }
    }
    /// <summary>
    /// Gets or sets the captains fate.
    /// </summary>
    /// <value>The captains fate.</value>
    public EndGameCanvas CaptainsFate {
      get {
        return _captainsFate;
      }
      set {
        _captainsFate = value;
      }
    }
    /// <summary>
    /// Gets or sets the session summary.
    /// </summary>
    /// <value>The session summary.</value>
    public EndGameCanvas SessionSummary {
      get {
        return _sessionSummary;
      }
      set {
        _sessionSummary = value;
      }
    }
    /// <summary>
    /// Gets whether the end game screens (if any) should be shown and
    /// and whether the credits should roll or the game reload.
    /// </summary>
    /// <value><c>true</c> if should end game; otherwise, <c>false</c>.</value>
    public bool ShouldEndGame {
      get {
        return _shouldEndGame;
      }
      set {
        _shouldEndGame = value;
      }
    }
    /// <summary>
    /// Gets or sets if the game had been won and not lost.
    /// </summary>
    /// <value><c>true</c> if is game won; otherwise, <c>false</c>.</value>
    public bool IsGameWon {
      get {
        return _isGameWon;
      }

      set {
        _isGameWon = value;
      }
    }
  }

}
