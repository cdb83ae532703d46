// Stand-in for Rewired (an input device layer): player 0 with input event delegates per action or for all, and
// rule sets: only the applied rule sets' actions are delivered. The host presses buttons and moves axes; the
// input map (which actions each rule set allows) is the host's data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public enum InputActionEventType
    {
        ButtonJustPressed,
        ButtonJustReleased,
        /// <summary>The release that ends a press.</summary>
        ButtonNotPressed,
        AxisActiveOrJustInactive
    }

    public enum UpdateLoopType
    {
        Update
    }

    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }

    public struct InputActionEventData
    {
        public delegate void InputActionEventDelegate(InputActionEventData data);

        public Player player { get; internal set; }

        /// <summary>
        /// This stub compares with the last source any action of the player came from, set by
        /// SetButton or SetAxis, whereas Rewired answers for the input that produced this action.
        /// </summary>
        public bool IsCurrentInputSource(ControllerType controllerType) => player.LastInputSource == controllerType;
    }

    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();

        static ReInput()
        {
            Engine.EarlyUpdate += () => players.All.ForEach(p => p.Tick());
            Engine.Resetting += () => players.All.ForEach(p => p.Clear());
        }

        public sealed class PlayerHelper
        {
            internal readonly List<Player> All = new List<Player> { new Player(0) };
            public Player GetPlayer(int playerId) => All.First(p => p.id == playerId);
        }

        public sealed class MappingHelper
        {
            private readonly Dictionary<string, HashSet<string>> ruleSets = new Dictionary<string, HashSet<string>>();

            /// <summary>The host's input map: the actions a rule set lets through.</summary>
            public void DefineRuleSet(string name, params string[] actions) => ruleSets[name] = new HashSet<string>(actions);

            /// <summary>
            /// An unknown name gives an empty rule set that lets no action through, where Rewired
            /// returns null.
            /// </summary>
            public MapEnablerRuleSet GetMapEnablerRuleSetInstance(string name) =>
                new MapEnablerRuleSet(name, ruleSets.TryGetValue(name, out HashSet<string> actions) ? actions : new HashSet<string>());
        }
    }

    public sealed class MapEnablerRuleSet
    {
        public string name { get; }
        internal readonly HashSet<string> actions;

        internal MapEnablerRuleSet(string name, HashSet<string> actions)
        {
            this.name = name;
            this.actions = actions;
        }
    }

    public sealed class Player
    {
        public sealed class ControllerHelper
        {
            public MapHelper maps { get; } = new MapHelper();
        }

        public sealed class MapHelper
        {
            public MapEnabler mapEnabler { get; } = new MapEnabler();
        }

        /// <summary>Apply makes the listed rule sets the ones obeyed; before any Apply every action passes.</summary>
        public sealed class MapEnabler
        {
            public List<MapEnablerRuleSet> ruleSets { get; } = new List<MapEnablerRuleSet>();
            internal List<MapEnablerRuleSet> applied;

            public void Apply() => applied = ruleSets.ToList();
        }

        private sealed class Registration
        {
            public InputActionEventData.InputActionEventDelegate Callback;
            public UpdateLoopType UpdateLoop;
            public InputActionEventType EventType;
            public string ActionName;

            public bool Matches(InputActionEventData.InputActionEventDelegate callback, UpdateLoopType updateLoop,
                InputActionEventType eventType, string actionName) =>
                Callback == callback && UpdateLoop == updateLoop && EventType == eventType && ActionName == actionName;
        }

        private readonly List<Registration> registrations = new List<Registration>();
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();
        private readonly Dictionary<string, float> previous = new Dictionary<string, float>();
        private readonly HashSet<string> axes = new HashSet<string>();

        internal Player(int id) => this.id = id;

        public int id { get; }
        public ControllerHelper controllers { get; private set; } = new ControllerHelper();
        public ControllerType LastInputSource { get; private set; } = ControllerType.Keyboard;

        /// <summary>The applied rule sets' names, for the host to print.</summary>
        public IEnumerable<string> AppliedRuleSets => controllers.maps.mapEnabler.applied?.Select(r => r.name) ?? Enumerable.Empty<string>();

        public void AddInputEventDelegate(InputActionEventData.InputActionEventDelegate callback, UpdateLoopType updateLoop,
            InputActionEventType eventType, string actionName) =>
            registrations.Add(new Registration { Callback = callback, UpdateLoop = updateLoop, EventType = eventType, ActionName = actionName });

        public void AddInputEventDelegate(InputActionEventData.InputActionEventDelegate callback, UpdateLoopType updateLoop,
            InputActionEventType eventType) => AddInputEventDelegate(callback, updateLoop, eventType, null);

        /// <summary>Only a delegate added with the same callback, loop, event type and action is removed.</summary>
        public void RemoveInputEventDelegate(InputActionEventData.InputActionEventDelegate callback, UpdateLoopType updateLoop,
            InputActionEventType eventType, string actionName)
        {
            Registration match = registrations.FirstOrDefault(r => r.Matches(callback, updateLoop, eventType, actionName));
            if (match != null)
            {
                registrations.Remove(match);
            }
        }

        public void RemoveInputEventDelegate(InputActionEventData.InputActionEventDelegate callback, UpdateLoopType updateLoop,
            InputActionEventType eventType) => RemoveInputEventDelegate(callback, updateLoop, eventType, null);

        public void ClearInputEventDelegates() => registrations.Clear();

        /// <summary>
        /// This stub reads the value even for actions the applied rule sets block, while in Rewired
        /// actions of disabled maps read as zero.
        /// </summary>
        public float GetAxis(string actionName) => values.TryGetValue(actionName, out float value) ? value : 0f;
        public Vector2 GetAxis2D(string xAction, string yAction) => new Vector2(GetAxis(xAction), GetAxis(yAction));

        /// <summary>The host's device: a button held down or let go.</summary>
        public void SetButton(string actionName, bool down)
        {
            values[actionName] = down ? 1f : 0f;
            LastInputSource = ControllerType.Keyboard;
        }

        /// <summary>The host's device: a stick or the mouse moved along an axis action.</summary>
        public void SetAxis(string actionName, float value, ControllerType source)
        {
            axes.Add(actionName);
            values[actionName] = value;
            LastInputSource = source;
        }

        internal void Tick()
        {
            HashSet<string> allowed = controllers.maps.mapEnabler.applied == null
                ? null
                : new HashSet<string>(controllers.maps.mapEnabler.applied.SelectMany(r => r.actions));
            foreach (KeyValuePair<string, float> input in values.ToList())
            {
                float before = previous.TryGetValue(input.Key, out float value) ? value : 0f;
                previous[input.Key] = input.Value;
                if (allowed != null && !allowed.Contains(input.Key))
                {
                    continue;
                }
                if (axes.Contains(input.Key))
                {
                    if (input.Value != 0f || before != 0f)
                    {
                        Deliver(input.Key, InputActionEventType.AxisActiveOrJustInactive);
                    }
                }
                else if (input.Value != 0f && before == 0f)
                {
                    Deliver(input.Key, InputActionEventType.ButtonJustPressed);
                }
                else if (input.Value == 0f && before != 0f)
                {
                    Deliver(input.Key, InputActionEventType.ButtonJustReleased);
                    // This stub delivers ButtonNotPressed once, together with the release, while
                    // Rewired raises it every frame the button is up.
                    Deliver(input.Key, InputActionEventType.ButtonNotPressed);
                }
            }
        }

        private void Deliver(string actionName, InputActionEventType eventType)
        {
            InputActionEventData data = new InputActionEventData { player = this };
            foreach (Registration registration in registrations.ToList())
            {
                if (registration.UpdateLoop == UpdateLoopType.Update && registration.EventType == eventType
                    && (registration.ActionName == null || registration.ActionName == actionName))
                {
                    Engine.Call(() => registration.Callback(data));
                }
            }
        }

        internal void Clear()
        {
            registrations.Clear();
            values.Clear();
            previous.Clear();
            axes.Clear();
            controllers = new ControllerHelper();
        }
    }
}

namespace Rewired.Interfaces
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdAttribute : Attribute
    {
        public ActionIdAttribute(string id) { }
    }
}

namespace Rewired.Utils.Interfaces
{
    /// <summary>A controller template (only the marker the template interfaces need).</summary>
    public interface IControllerTemplate { }
}

namespace Rewired.Data.Mapping
{
    /// <summary>An axis element of a controller template.</summary>
    public interface IControllerTemplateAxis { }
}
