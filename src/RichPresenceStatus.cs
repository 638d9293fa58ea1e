/// <summary>
/// Ids of the rich presence texts: each RichPresence entry gives the default and localized text of
/// one of them, the place in the game the player is at.
/// </summary>
public enum RichPresenceStatus {
    MainMenu,
    Scavenge,
    Survival
}
