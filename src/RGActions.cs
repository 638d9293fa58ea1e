/// <summary>
/// Names the Rewired actions the game reads by their use; the values are the action ids of
/// RewiredConsts.Action, so they follow the input data.
/// </summary>
public static class RGActions {
    public static class GameActions {
        /// <summary>
        /// Opens and closes the pause menu during gameplay.
        /// </summary>
        public const int IngameMenu = RewiredConsts.Action.PauseMenu;
    }
}
