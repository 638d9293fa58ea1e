/*
 * Scavenge manager milestones, from loading through intro, exploration, hunt and outro to won or
 * lost, then summary and tutorial restart.
 */
namespace RG.Lanterix.Scavenge
{
    public enum ScavengeManagerEvents
    {
        StartedLoading,
        FinishedLoading,
        StartedIntro,
        StartedExploration,
        StartedvHunt,
        StartedOutro,
        StartedOutroWon,
        StartedOutroLost,
        Won,
        Lost,
        Summary,
        TutorialRestart
    }
}
