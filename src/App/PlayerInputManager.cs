/*
 * Wraps the Rewired player with id 0 and registers or unregisters input callbacks on it from lists
 * of InputActionSet records. The player is fetched in the constructor, so every method can use it
 * right away. Each set is bound with its callback, update loop and event type, plus its action
 * name when it has one. Removal must pass the same values as the add to match the registered
 * delegate.
 */
using System.Collections.Generic;
using Gameplay.Character.Player.Input;
using Rewired;
using UnityEngine;

namespace App {
    public class PlayerInputManager {
        private int playerId;
        public Player Player { get; private set; }

        public PlayerInputManager() {
            InitializePlayer();
        }

        /// <summary>
        ///     Add all the input actions.
        /// </summary>
        /// <param name="events"></param>
        public void AddEvents(List<InputActionSet> events) {
            foreach (InputActionSet input in events) {
                // A null ActionName comes from the InputActionSet constructor that takes no name;
                // such a set is registered without any action argument.
                if (input.ActionName != null) {
                    Player.AddInputEventDelegate(input.Callback, input.UpdateLoop, input.EventType, input.ActionName);
                    Debug.Log("Add event " + input.ActionName);
                }
                else {
                    Player.AddInputEventDelegate(input.Callback, input.UpdateLoop, input.EventType);
                }
            }
        }
        
        /// <summary>
        ///     Remove all the input actions.
        /// </summary>
        /// <param name="events"></param>
        public void RemoveEvents(List<InputActionSet> events) {
            // Mirrors AddEvents branch for branch, so passing the same list undoes that
            // registration.
            foreach (InputActionSet input in events) {
                if (input.ActionName != null) {
                    Player.RemoveInputEventDelegate(input.Callback, input.UpdateLoop, input.EventType, input.ActionName);
                    Debug.Log("Remove event " + input.ActionName);
                }
                else {
                    Player.RemoveInputEventDelegate(input.Callback, input.UpdateLoop, input.EventType);
                }
            }
        }
        

        /// <summary>
        ///     Clear all the input actions.
        /// </summary>
        public void ClearAllEvents() {
            // Removes every delegate registered on this player, including delegates that were not
            // added through AddEvents.
            Player.ClearInputEventDelegates();
        }

        /// <summary>
        ///     Initializes the player, using the playerId to identify the player.
        /// </summary>
        private void InitializePlayer() {
            // The id is fixed at 0, so this class only ever drives that single Rewired player.
            playerId = 0;
            Player = ReInput.players.GetPlayer(playerId);

            Debug.Log(string.Format("Initialized player with id: {0}", Player.id));
        }
    }
}
