/*
 * Fills one goal row: the goal name, in bold for main goals, and a medal icon in the main or
 * secondary slot chosen by that same flag. The icon is faded to one-third opacity until the goal
 * is achieved.
 */
using RG.Lanterix.Survival;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionGoalController : MonoBehaviour
{
    #region Editable Fields
    [SerializeField]
    private Image _medalImageMain;
    [SerializeField]
    private Image _medalImageSecondary;
    [SerializeField]
    private GameObject _medalImageMainGameObject;
    [SerializeField]
    private GameObject _medalImageSecondaryGameObject;
    [SerializeField]
    private TextMeshProUGUI _goalName;
    #endregion

    #region Hidden Fields
    /// <summary>
    /// White with 0.33 alpha, so unachieved medals keep their colors but appear faded.
    /// </summary>
    private readonly Color TRANSPARENT_COLOR = new Color(1f, 1f, 1f, 0.33f);
    #endregion

    #region Other Methods
    /// <summary>
    /// Sets the goal.
    /// </summary>
    /// <param name="medalReward"></param>
    /// <param name="isAchieved"></param>
    public void SetGoal(MedalReward medalReward, bool isAchieved, I2.Loc.LocalizedString mainObjectiveTerm, I2.Loc.LocalizedString challangeObjectiveTerm)
    {
        _goalName.text = medalReward.Goal.Name;
        _goalName.fontStyle = medalReward.DisplayTextBold ? FontStyles.Bold : FontStyles.Normal;

        // The other image's sprite and color are left as they were, because its object is hidden
        // below.
        Image image = medalReward.DisplayTextBold ? _medalImageMain : _medalImageSecondary;

        image.sprite = medalReward.Medal.MenuIconNormal;
        image.color = isAchieved ? Color.white : TRANSPARENT_COLOR;

        // Only the chosen slot's GameObject stays active, so a reused row never shows both icons.
        if (medalReward.DisplayTextBold)
        {
            _medalImageSecondaryGameObject.SetActive(false);
            _medalImageMainGameObject.SetActive(true);
        }
        else
        {
            _medalImageMainGameObject.SetActive(false);
            _medalImageSecondaryGameObject.SetActive(true);
        }
    }
    #endregion
}
