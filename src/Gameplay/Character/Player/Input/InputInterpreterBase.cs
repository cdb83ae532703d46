using System.Collections.Generic;
using App;
using UnityEngine;
using Utility;

namespace Gameplay.Character.Player.Input
{
    /// <summary>
    /// Base for components that turn input actions into calls; subclasses add their sets to
    /// InputEvents and then call InitializeEvents of the base.
    /// </summary>
    public class InputInterpreterBase : MonoBehaviour
    {
        protected List<InputActionSet> InputEvents = new List<InputActionSet>();

        private void Start()
        {
            InitializeEvents();
        }

        /// <summary>
        /// Registers InputEvents with the PlayerInputManager.
        /// </summary>
        protected virtual void InitializeEvents()
        {
            MonoBehaviourSingleton<GameStateManager>.Instance.PlayerInputManager.AddEvents(InputEvents);
        }

        protected void RemoveEvents()
        {
            MonoBehaviourSingleton<GameStateManager>.Instance.PlayerInputManager.RemoveEvents(InputEvents);
        }
    }
}
