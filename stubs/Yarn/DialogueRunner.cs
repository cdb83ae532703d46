// Stand-in for Yarn Spinner for Unity: DialogueRunner, which runs the nodes of a YarnProject through its dialogue views as a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace Yarn.Unity
{
    /// <summary>
    /// Runs a plain subset of Yarn: lines, option groups with indented bodies and <c>&lt;&lt;if $var&gt;&gt;</c>
    /// conditions, and <c>&lt;&lt;command ObjectName&gt;&gt;</c> calling a [YarnCommand] method on that object.
    /// </summary>
    public class DialogueRunner : MonoBehaviour
    {
        [SerializeField]
        private YarnProject yarnProject;

        /// <summary>The views lines and options are presented through; the host fills it.</summary>
        [SerializeField]
        public DialogueViewBase[] dialogueViews = new DialogueViewBase[0];

        /// <summary>Invoked after every view got DialogueComplete.</summary>
        public UnityEvent onDialogueComplete = new UnityEvent();

        public bool IsDialogueRunning { get; private set; }

        public void SetProject(YarnProject project)
        {
            yarnProject = project;
        }

        /// <summary>Starts at the node titled <paramref name="nodeName"/>; an unknown node is logged and ignored.</summary>
        public void StartDialogue(string nodeName)
        {
            if (IsDialogueRunning)
            {
                Debug.LogError($"DialogueRunner: cannot start '{nodeName}' while a dialogue is running.");
                return;
            }
            if (yarnProject == null)
            {
                Debug.LogError($"DialogueRunner: cannot start '{nodeName}': no Yarn project is set.");
                return;
            }
            if (!yarnProject.TryGetNode(nodeName, out var node))
            {
                Debug.LogError($"DialogueRunner: no node named '{nodeName}' in project '{yarnProject.name}'.");
                return;
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"DialogueRunner: cannot start '{nodeName}' on the inactive object '{name}'.");
                return;
            }

            IsDialogueRunning = true;
            StartCoroutine(Run(node));
        }

        /// <summary>The engine stops the coroutine of a disabled runner, so that dialogue is over.</summary>
        private void OnDisable()
        {
            IsDialogueRunning = false;
        }

        private sealed class Frame
        {
            public readonly List<YarnStatement> Block;
            public int Next;

            public Frame(List<YarnStatement> block)
            {
                Block = block;
            }
        }

        private IEnumerator Run(YarnNode start)
        {
            // Blocks being run, innermost (an option body) on top.
            var frames = new Stack<Frame>();
            frames.Push(new Frame(start.Body));
            while (frames.Count > 0)
            {
                var frame = frames.Peek();
                if (frame.Next >= frame.Block.Count)
                {
                    frames.Pop();
                    continue;
                }

                var statement = frame.Block[frame.Next++];
                if (statement is YarnLine line)
                {
                    var localized = line.ToLocalizedLine();
                    var views = ActiveViews();
                    var finished = new bool[views.Length];
                    var interrupted = false;
                    foreach (var view in views)
                    {
                        view.requestInterrupt = () => interrupted = true;
                    }
                    for (var i = 0; i < views.Length; i++)
                    {
                        var index = i;
                        views[i].RunLine(localized, () => finished[index] = true);
                    }
                    // A view that is destroyed or deactivated while the line shows stops holding it.
                    while (!interrupted && Enumerable.Range(0, views.Length).Any(i => !finished[i] && IsActive(views[i])))
                    {
                        yield return null;
                    }
                }
                else if (statement is YarnOptionGroup group)
                {
                    var options = group.Options
                        .Select((option, i) => new DialogueOption
                        {
                            Line = option.Line.ToLocalizedLine(),
                            IsAvailable = Evaluate(option.Condition),
                            DialogueOptionID = i,
                        })
                        .ToArray();
                    var views = ActiveViews();
                    if (views.Length == 0)
                    {
                        Debug.LogError("DialogueRunner: no active view can show the options; the dialogue ends.");
                        break;
                    }

                    var chosen = -1;
                    Action<int> onSelected = id =>
                    {
                        if (chosen >= 0)
                        {
                            return;
                        }
                        if (id < 0 || id >= options.Length || !options[id].IsAvailable)
                        {
                            Debug.LogWarning($"DialogueRunner: option {id} is not available and is ignored.");
                            return;
                        }
                        chosen = id;
                    };
                    foreach (var view in views)
                    {
                        view.RunOptions(options, onSelected);
                    }
                    while (chosen < 0)
                    {
                        yield return null;
                    }
                    frames.Push(new Frame(group.Options[chosen].Body));
                }
                else if (statement is YarnCommand command)
                {
                    Dispatch(command.Tokens);
                }
            }

            IsDialogueRunning = false;
            foreach (var view in dialogueViews ?? new DialogueViewBase[0])
            {
                if (view != null)
                {
                    view.DialogueComplete();
                }
            }
            onDialogueComplete?.Invoke();
        }

        /// <summary>
        /// Only views whose GameObject is active in the hierarchy take part in lines and options,
        /// so an inactive view never holds a line or misses a selection it cannot show.
        /// </summary>
        private DialogueViewBase[] ActiveViews()
        {
            return (dialogueViews ?? new DialogueViewBase[0]).Where(IsActive).ToArray();
        }

        private static bool IsActive(DialogueViewBase view)
        {
            return view != null && view.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Evaluates $var, which is false since nothing sets a variable; no condition means true.
        /// </summary>
        private static bool Evaluate(string condition)
        {
            if (condition == null)
            {
                return true;
            }
            if (!condition.Trim().StartsWith("$"))
            {
                Debug.LogError($"DialogueRunner: cannot evaluate '{condition}'; the option is unavailable.");
            }
            return false;
        }

        /// <summary>
        /// Calls the [YarnCommand(tokens[0])] method of a component on the active GameObject named
        /// tokens[1].
        /// </summary>
        private static void Dispatch(string[] tokens)
        {
            var text = $"<<{string.Join(" ", tokens)}>>";
            var target = tokens.Length < 2 ? null : GameObject.Find(tokens[1]);
            if (target == null)
            {
                Debug.LogError($"DialogueRunner: {text} names no active object; skipped.");
                return;
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var component in target.GetComponents<MonoBehaviour>())
            {
                var method = component.GetType().GetMethods(flags)
                    .FirstOrDefault(m => m.GetCustomAttribute<YarnCommandAttribute>()?.Name == tokens[0]);
                if (method != null)
                {
                    Engine.Call(() => method.Invoke(component, null));
                    return;
                }
            }

            Debug.LogError($"DialogueRunner: {text}: no component on '{tokens[1]}' has the command '{tokens[0]}'; skipped.");
        }
    }
}
