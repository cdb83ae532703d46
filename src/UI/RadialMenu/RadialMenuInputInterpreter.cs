/*
 * Turns the stick direction, or the mouse offset from the screen center, into an angle and picks
 * the radial entry whose slice holds that angle. The chosen index goes to
 * RadialMenuController.SetSelectedIndex. Both menu axes register the same handler in the Update
 * loop.
 */
using Gameplay.Character.Player.Input;
using Rewired;
using Rewired.Interfaces;
using UnityEngine;

namespace UI.RadialMenu
{
    /// <summary>
    /// Reads the input related to the Radial menu and checks what should be highlighted on the UI.
    /// </summary>
    public class RadialMenuInputInterpreter : InputInterpreterBase
    {
        [SerializeField] 
        private RadialMenuController radialMenuController = null;
        
        private enum Action
        {
            [ActionIdAttribute("MENU_HORIZONTAL")]
            MenuHorizontal = 0,
            
            [ActionIdAttribute("MENU_VERTICAL")]
            MenuVertical = 1
        }

        protected override void InitializeEvents()
        {
            InputEvents.Add(new InputActionSet(OnDirectionChanged, InputActionEventType.AxisActiveOrJustInactive, $"{Action.MenuHorizontal}", UpdateLoopType.Update));
            InputEvents.Add(new InputActionSet(OnDirectionChanged, InputActionEventType.AxisActiveOrJustInactive, $"{Action.MenuVertical}", UpdateLoopType.Update));
            base.InitializeEvents();
        }

        private void OnEnable()
        {
            // Calls the base version directly, so the two axis sets added by the override are not
            // appended again on each enable.
            base.InitializeEvents();
        }

        private void OnDisable()
        {
            RemoveEvents();
        }

        /// <summary>
        /// Gets invoked when the thumb's stick is facing a different direction.
        /// </summary>
        private void OnDirectionChanged(InputActionEventData data)
        {
            // With no entries the slice size would divide by zero, so nothing is selected.
            if (radialMenuController.ElementCount == 0)
            {
                return;
            }

            Vector2 direction;
            
            if (data.IsCurrentInputSource(ControllerType.Joystick))
            {
                direction = data.player.GetAxis2D($"{Action.MenuHorizontal}", $"{Action.MenuVertical}");
            }
            else
            {
                Vector2 mousePosition = Input.mousePosition;
                direction = new Vector2(mousePosition.x - Screen.width / 2f, mousePosition.y - Screen.height / 2f);
            }

            // Atan2(x, y) measures degrees clockwise from straight up, the same way the entries
            // are laid out. Adding 360 and taking the remainder maps -180..180 to 0..360. Example
            // with 4 entries: direction (-1, 0) gives -90, then 270, and 270 / 90 picks index 3.
            float angle = Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
            angle = (angle + 360f) % 360f;
            // Min caps the index at ElementCount - 1.
            int selectedIndex = Mathf.Min((int) (angle / (360f / radialMenuController.ElementCount)), radialMenuController.ElementCount - 1);
            
            radialMenuController.SetSelectedIndex(selectedIndex);
        }
    }
}
