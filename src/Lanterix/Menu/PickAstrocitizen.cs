/*
 * Holds the game mode chosen in a menu. SetGameMode takes an integer, casts it to EGameModes and
 * shows the matching localized title. StartGame then fires the UnityEvent for that mode.
 */
using RG.Lanterix.Common;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace RG.Lanterix.Menu
{
public class PickAstrocitizen : MonoBehaviour {

    public I2.Loc.LocalizedString normal;
    public I2.Loc.LocalizedString survival;
    public I2.Loc.LocalizedString tutorial;
    public UnityEvent onStartSurvival, onStartNewGame;

    EGameModes _mode;
    public TextMeshProUGUI title;

    public void SetGameMode(int mode)
    {
        // The cast is stored even for values that do not name a mode.
        _mode = (EGameModes)mode;

        switch (_mode)
        {
            case EGameModes.Classic:
                title.text = normal;
                break;
            case EGameModes.Survival:
                title.text = survival;
                break;
            case EGameModes.Tutorial:
                title.text = tutorial;
                break;
            default:
                // An unknown value logs an error and leaves the title unchanged.
                Debug.LogError("Wrong game mode selected");
                break;
        }
    }

    public void StartGame()
    {
        // Only Classic and Survival have events; Tutorial and any other value log an error.
        switch (_mode)
        {
            case EGameModes.Classic:
                onStartNewGame.Invoke();
                break;
            case EGameModes.Survival:
                onStartSurvival.Invoke();
                break;
            default:
                Debug.LogError("Wrong game mode selected");
                break;
        }

    }
}
}
