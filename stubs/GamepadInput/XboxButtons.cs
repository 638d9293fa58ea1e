// Stand-in for the GamepadInput package's XboxButtons: the game casts these to Rewired action ids, so
// each button's value is the id of the action bound to it (RewiredConsts.Action).
namespace GamepadInput
{
    public enum XboxButtons
    {
        B = 9,
        LB = 20,
        RB = 21,
        LT = 22,
        RT = 23,
    }
}
