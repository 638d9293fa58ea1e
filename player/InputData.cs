/*
 * Configures Rewired at run time through ReInput. It sets each action's type and pole names and
 * marks some actions as not assignable by the user. It then loads two keyboard maps of the
 * movement category for player 0 and binds their keys. StartupScene.Build calls Build before it
 * adds any component.
 */
using Rewired;
using UnityEngine;
using Action = RewiredConsts.Action;

namespace LanterixPlayer
{
    /// <summary>
    /// What the Rewired input manager's editor data holds beyond RewiredConsts: the action types with their pole
    /// names, the mouse actions not assignable by the user, and player 0's keyboard maps of the "movement" category, the "default" layout enabled and the "azerty"
    /// one not.
    /// </summary>
    public static class InputData
    {
        /// <summary>
        /// Each tuple makes its action an axis and names its positive and negative poles.
        /// Horizontal-style actions use Right/Left, vertical-style ones Up/Down.
        /// </summary>
        static readonly (int id, string positive, string negative)[] Axes =
        {
            (Action.Horizontal, "Right", "Left"), (Action.Vertical, "Up", "Down"), (Action.MouseHorizontal, "Right", "Left"),
            (Action.MouseVertical, "Up", "Down"), (Action.UIHorizontal, "Right", "Left"), (Action.UIVertical, "Up", "Down"),
            (Action.MouseX, "Right", "Left"), (Action.MouseY, "Up", "Down"),
        };

        public static void Build()
        {
            // These twelve actions become buttons.
            foreach (int id in new[] { Action.InitPlayer, Action.DeveloperMenu, Action.PauseMenu, Action.PickUp, Action.MauseControllerStartPoint,
                Action.UISubmit, Action.UICancel, Action.GamepadMouseClick, Action.LB, Action.RB, Action.LT, Action.RT })
                ReInput.mapping.GetAction(id).type = InputActionType.Button;
            foreach (var (id, positive, negative) in Axes)
            {
                InputAction action = ReInput.mapping.GetAction(id);
                action.type = InputActionType.Axis;
                action.positiveDescriptiveName = positive;
                action.negativeDescriptiveName = negative;
            }
            // MauseControllerStartPoint is both a button above and locked here, along with the two
            // mouse axes.
            foreach (int id in new[] { Action.MouseHorizontal, Action.MouseVertical, Action.MauseControllerStartPoint })
                ReInput.mapping.GetAction(id).userAssignable = false;

            var maps = ReInput.players.GetPlayer(RewiredConsts.Player.Player0).controllers.maps;
            // The default layout is enabled and moves up with W and left with A. The azerty layout
            // is loaded disabled and uses Z and Q. S, D and E are the same in both.
            Keyboard(maps, RewiredConsts.Layout.Keyboard.Default, true, KeyCode.W, KeyCode.A);
            Keyboard(maps, RewiredConsts.Layout.Keyboard.azerty, false, KeyCode.Z, KeyCode.Q);
        }

        static void Keyboard(Rewired.Player.ControllerHelper.MapHelper maps, int layout, bool enabled, KeyCode up, KeyCode left)
        {
            // Loads the map for keyboard 0 in the given layout and enabled state, then binds keys
            // to it.
            ControllerMap map = maps.LoadMap(ControllerType.Keyboard, 0, RewiredConsts.Category.movement, layout, enabled);
            // The up key drives Vertical's positive pole and the left key drives Horizontal's
            // negative pole. Only these two keys differ between layouts.
            map.CreateElementMap(Action.Vertical, Pole.Positive, up, ModifierKeyFlags.None);
            map.CreateElementMap(Action.Vertical, Pole.Negative, KeyCode.S, ModifierKeyFlags.None);
            map.CreateElementMap(Action.Horizontal, Pole.Positive, KeyCode.D, ModifierKeyFlags.None);
            map.CreateElementMap(Action.Horizontal, Pole.Negative, left, ModifierKeyFlags.None);
            map.CreateElementMap(Action.PickUp, Pole.Positive, KeyCode.E, ModifierKeyFlags.None);
        }
    }
}
