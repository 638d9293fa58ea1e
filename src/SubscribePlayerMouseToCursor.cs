/*
 * On Start, passes the assigned PlayerMouse to the HandCursor singleton. If no HandCursor instance
 * exists yet, it does nothing.
 */
using Rewired.Components;
using RG.Lanterix.Survival;
using UnityEngine;

public class SubscribePlayerMouseToCursor : MonoBehaviour
{
    [SerializeField]
    private PlayerMouse PlayerMouse = null;

    public void Start()
    {
        if (HandCursor.Instance != null)
        {
            HandCursor.Instance.SubscribePlayerMouse(PlayerMouse);
        }
    }
}
