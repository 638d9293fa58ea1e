/*
 * Asset holding the three localized terms for goal updates, achievements and failures; GoalManager
 * picks one of them for each message it passes to EventManager.DisplayGoalsUpdate.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(menuName = "60 Lanterix!/New Goals Update Localization")]
public class GoalsUpdateLocalization : ScriptableObject
{
    private const string GOAL_NAME_LOCALIZATION_VARIABLE = "GOAL_NAME";

    [SerializeField]
    private LocalizedString _goalAchievedTerm;
    [SerializeField]
    private LocalizedString _goalFailedTerm;
    [SerializeField]
    private LocalizedString _goalUpdateTerm;

    public LocalizedString GoalAchievedTerm
    {
        get { return _goalAchievedTerm; }
    }
    public LocalizedString GoalFailedTerm
    {
        get { return _goalFailedTerm; }
    }
    public LocalizedString GoalUpdateTerm
    {
        get { return _goalUpdateTerm; }
    }
}
