/*
 * Drives the main menu. On Start, InitComplete sets up audio, resets saved game state, picks which
 * entry gets first focus, fires the tutorial or normal-menu event and starts the menu theme. The
 * start methods stop the music, set the mission and hand control to the game manager. The cursor
 * and obscurer helpers forward to the hand cursor and loading singletons when these exist.
 */
using RG.Core.SaveSystem;
using RG.Lanterix.Common;
using RG.Lanterix.EventEditor;
using RG.Lanterix.Survival;
using UnityEngine;
using UnityEngine.Events;

namespace RG.Lanterix.Menu
{
public class MenuManager : MonoBehaviour
{
    #region Editable Fields
    public GlobalBoolVariable itsTutorial;
    public GlobalBoolVariable tutorialCompleted;
    public GlobalBoolVariable continueAvailable;
    public GlobalBoolVariable onlySurvival;
    public GameObject[] computerScreens;
	public SaveEvent gameSaveEvent;
    public UnityEvent onComplete;

    public UnityEvent startTutorial;
    public UnityEvent normalMenu;

    public IconManager continueIconManager;
    public IconManager newGameIconManager;

    public OptionsManager optionsManager;
    #endregion

    #region Hidden Fields
    [SerializeField]
    private CharacterList _characterList;
    public string MainMenuTheme
    {
        get
        {
            return mainMenuTheme;
        }
    }

    protected CharacterList CharacterList
    {
        get
        {
            return _characterList;
        }
    }

    [SerializeField]
    private Mission _survivalMission;

    public GlobalBoolVariable menuFirstTime;


    [FMODUnity.EventRef]
    [SerializeField]
    private string mainMenuTheme = "event:/Menu/MainTheme";
    [SerializeField]
    private string MASTER_BUS = "bus:/Master";
    

    protected Mission SurvivalMission
    {
        get
        {
            return _survivalMission;
        }
    }


    #endregion

    #region Methods Unity
    private void Start()
    {
        InitComplete();
    }
    #endregion

    #region Other Methods
    /// <summary>
    /// A public re-check for when the continue flag may have changed after InitComplete; it can
    /// only disable the entry, never re-enable it.
    /// </summary>
    public void RefreshInteractable() {
	    if(!continueAvailable.Value)
	        continueIconManager.SetNotInteractable();
    }

    public virtual void InitComplete()
    {
	    // The bus is initialized before volumes are applied, and both happen before the theme
	    // starts at the end of this method.
	    optionsManager.InitializeFmodBus();
	    optionsManager.SetVolumes();

	    if(!continueAvailable.Value)
	        continueIconManager.SetNotInteractable();
        
        // Runs on every menu entry and resets the game save event and the tutorial and
        // survival-only flags.
        ResetData();
        SetMouseCursorVisible(true);
        // In non-pointer mode the hand sprite is hidden and focus starts on Continue when it is
        // available, otherwise on New Game.
        if(!Singleton<HandCursor>.Instance.isPointerMode) {
            Singleton<HandCursor>.Instance.HandSpriteVisible = false;
            if(continueAvailable.Value) {
                continueIconManager.Select();
			} else {
                newGameIconManager.Select();
			}
		}
        RefreshRaptainCursor();

        onComplete.Invoke();

        // Exactly one of the two events fires, chosen by the tutorial-completed flag.
        if (!tutorialCompleted.Value) {
	        startTutorial.Invoke();
        } else {
	        normalMenu.Invoke();
        }
        if (menuFirstTime.Value) {
            menuFirstTime.Value = false;
        }

        AudioManager.Instance.PlayMusicFadeOut(mainMenuTheme, 1f, 1f, 0.5f);
    }

    public virtual void ResetData() {
        gameSaveEvent.ResetGame();
        itsTutorial.ResetData();
        onlySurvival.ResetData();
    }

    public void LoadTutorial() {
        StopMusic();
        // Takes the same path as StartNewGame, but raises the tutorial flag first.
        itsTutorial.Value = true;
	    MissionManager.Instance.SetActualMission(_survivalMission);
        Singleton<GameManager>.Instance.StartScavenge();
    }

    public virtual void StartNewGame()
    {
        StopMusic();
        MissionManager.Instance.SetActualMission(_survivalMission);
        Singleton<GameManager>.Instance.StartScavenge();
    }
    
    public virtual void StartSurvival()
    {
        StopMusic();
        // For a survival-only run, the character set's captain is added to the character list
        // before the mission is set and survival starts.
        onlySurvival.Value = true;
        var captain = _characterList.GetCharacterSet.GetCaptain();
        _characterList.AddCharToList(captain);
        MissionManager.Instance.SetActualMission(_survivalMission);
        Singleton<GameManager>.Instance.StartSurvival();
    }

    public void ContinueGame() {
        StopMusic();
        // Resumes from the save event's data tag instead of starting fresh.
        Singleton<GameManager>.Instance.StartSurvival(gameSaveEvent.DataTag);
    }

    public void SaveSettings() {
        // Saves under the "settings" key; the callback only logs.
        StorageDataManager.TheInstance.Save("settings", () => {
            Debug.Log("done");
        }, null);
    }

    public void ShowComputerScreen(int id) {
        // Activates the screen at id and deactivates the rest; an id out of range hides all of
        // them.
        for (int i = 0; i < computerScreens.Length; i++) {
            if (i == id) {
                computerScreens[i].SetActive(true);
            } else {
                computerScreens[i].SetActive(false);
            }
        }
    }

    public void ExitGame() {
        Application.Quit();
    }

    protected void StopMusic() {
        AudioManager.Instance.StopPlayingMusicFadeOut();
    }

    public void PlayAudio(string MusicSoundPath) {
        AudioManager.PlaySound(MusicSoundPath, 1f, 1f);
    }

    public void SetMouseCursorVisible(bool visible) {
	    if(Singleton<HandCursor>.Instance != null)
			Singleton<HandCursor>.Instance.MouseCursorVisible = visible;
    }

    public void RefreshRaptainCursor() {
        if (Singleton<HandCursor>.Instance != null) {
	        Singleton<HandCursor>.Instance.RefreshCaptainCursor();
        }
    }

    #region Cozy Scene
    public void InstantlyHideObscurer() {
        // Each obscurer helper does nothing when no GameManager exists.
        if (Singleton<GameManager>.Instance == null) {
            return;
        }

        Singleton<GameManager>.Instance.LoadingManager.ObscurerController.InstantlyHideObscurer();
    }

    public void HideObscurer() {
        if (Singleton<GameManager>.Instance == null) {
            return;
        }

        // HideObscurer returns an enumerator, so it runs as a coroutine on this component.
        StartCoroutine(Singleton<GameManager>.Instance.LoadingManager.ObscurerController.HideObscurer());
    }

    public void InstantlyShowObscurer() {
        if (Singleton<GameManager>.Instance == null) {
            return;
        }

        Singleton<GameManager>.Instance.LoadingManager.ObscurerController.InstantlyShowObscurer();
    }

    #endregion
    #endregion
}
}
