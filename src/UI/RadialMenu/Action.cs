/*
 * Names the radial menu's two input actions, for horizontal and vertical movement.
 */
using UnityEngine;
using Rewired;
using Rewired.Integration.UnityUI;
using UI;
using UI.Common;
using SaveSystem.Manager;

namespace UI.RadialMenu
{
    public enum Action
    {
        MenuHorizontal,
        MenuVertical,
    }
}
